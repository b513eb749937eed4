// Stand-in for Unity's Input: the pointer (mouse button 0 and touch 0) and key presses that the host feeds for each frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27
    }

    public sealed class Input
    {
        static Vector3 nextPointer, pointer;
        static bool nextPressed, pressed, wasPressed;
        static readonly HashSet<KeyCode> nextKeys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get { return pointer; } }

        internal static void SetPointer(Vector3 pos, bool down) { nextPointer = pos; nextPressed = down; }
        internal static void PressKey(KeyCode key) { lock (nextKeys) nextKeys.Add(key); }

        internal static void BeginFrame()
        {
            wasPressed = pressed;
            pointer = nextPointer;
            pressed = nextPressed;
            keysDown.Clear();
            lock (nextKeys) { keysDown.UnionWith(nextKeys); nextKeys.Clear(); }
        }

        internal static void Reset()
        {
            nextPointer = pointer = Vector3.zero;
            nextPressed = pressed = wasPressed = false;
            keysDown.Clear(); nextKeys.Clear();
        }

        /// <summary>
        /// Only button 0 is ever reported as held. Unity also reports the right and middle mouse
        /// buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && pressed; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && pressed && !wasPressed; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !pressed && wasPressed; }

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
    }
}
