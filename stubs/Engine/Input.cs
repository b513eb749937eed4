// Stand-in for Unity's Input: the pointer (mouse button 0 and touch 0) and key presses that the host feeds for each frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get { return position; } }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Home = 278, End = 279,
        F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, Menu = 319,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    public sealed class Input
    {
        static Vector3 nextPointer, pointer, lastPointer;
        static bool nextPressed, pressed, wasPressed;
        static readonly HashSet<KeyCode> nextKeys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static bool multiTouchEnabled { get; set; } = true;
        public static bool touchSupported { get { return true; } }
        public static bool mousePresent { get { return false; } }
        public static Vector3 mousePosition { get { return pointer; } }
        public static Vector2 mouseScrollDelta { get { return Vector2.zero; } }

        internal static void SetPointer(Vector3 pos, bool down) { nextPointer = pos; nextPressed = down; }
        internal static void PressKey(KeyCode key) { lock (nextKeys) nextKeys.Add(key); }

        internal static void BeginFrame()
        {
            lastPointer = pointer;
            wasPressed = pressed;
            pointer = nextPointer;
            pressed = nextPressed;
            keysDown.Clear();
            lock (nextKeys) { keysDown.UnionWith(nextKeys); nextKeys.Clear(); }
        }

        internal static void Reset()
        {
            nextPointer = pointer = lastPointer = Vector3.zero;
            nextPressed = pressed = wasPressed = false;
            keysDown.Clear(); nextKeys.Clear();
        }

        public static bool GetMouseButton(int button) { return button == 0 && pressed; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && pressed && !wasPressed; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !pressed && wasPressed; }

        public static int touchCount { get { return pressed || wasPressed ? 1 : 0; } }
        public static Touch[] touches { get { return touchCount == 0 ? new Touch[0] : new[] { GetTouch(0) }; } }
        public static Touch GetTouch(int index)
        {
            if (index != 0 || touchCount == 0) throw new ArgumentException("Index out of bounds.");
            Vector2 delta = pressed && wasPressed ? (Vector2)(pointer - lastPointer) : Vector2.zero;
            TouchPhase phase = pressed && !wasPressed ? TouchPhase.Began
                : !pressed ? TouchPhase.Ended
                : delta.sqrMagnitude > 0f ? TouchPhase.Moved : TouchPhase.Stationary;
            return new Touch { fingerId = 0, position = pointer, deltaPosition = delta, deltaTime = Time.deltaTime, tapCount = 1, phase = phase };
        }

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key) || (key == KeyCode.Mouse0 && GetMouseButtonDown(0)); }
        public static bool GetKey(KeyCode key) { return keysDown.Contains(key) || (key == KeyCode.Mouse0 && pressed); }
        public static bool GetKeyUp(KeyCode key) { return false; }
        public static bool GetKeyDown(string name) { return Enum.TryParse(name, true, out KeyCode k) && GetKeyDown(k); }
        public static bool anyKeyDown { get { return keysDown.Count > 0 || GetMouseButtonDown(0); } }
        public static bool anyKey { get { return keysDown.Count > 0 || pressed; } }
        public static bool GetButtonDown(string name) { return name == "Cancel" ? GetKeyDown(KeyCode.Escape) : name == "Submit" ? GetKeyDown(KeyCode.Return) : false; }
        public static float GetAxis(string name) { return 0f; }
    }
}
