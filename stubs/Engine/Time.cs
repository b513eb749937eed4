// Stand-in for Unity's Time and Screen: a fixed frame time the host advances (game time scaled by timeScale), and a phone-sized screen.
using System;

namespace UnityEngine
{
    public class Time
    {
        internal static double timeD, unscaledTimeD;
        static float scale = 1f;

        public static float deltaTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get { return scale; } set { scale = Math.Max(0f, value); } }

        internal static void Advance()
        {
            frameCount++;
            deltaTime = EngineHost.FrameTime * scale;
            timeD += deltaTime;
            unscaledTimeD += EngineHost.FrameTime;
        }

        internal static void Reset()
        {
            timeD = unscaledTimeD = 0;
            deltaTime = 0f;
            frameCount = 0;
            scale = 1f;
        }
    }

    public sealed class Screen
    {
        public static int width { get; } = 1080;
        public static int height { get; } = 1920;
        public static float dpi { get; } = 480f;
        public static bool fullScreen { get; set; } = true;
    }
}
