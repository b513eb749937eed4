// Stand-in for Unity's Time and Screen: a fixed frame time the host advances (game time scaled by timeScale), and a phone-sized screen.
using System;

namespace UnityEngine
{
    public class Time
    {
        internal static double timeD, unscaledTimeD, realtimeSinceStartupD;
        static float scale = 1f;

        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedUnscaledDeltaTime { get { return fixedDeltaTime; } }
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float time { get { return (float)timeD; } }
        public static double timeAsDouble { get { return timeD; } }
        public static float unscaledTime { get { return (float)unscaledTimeD; } }
        public static float fixedTime { get { return (float)timeD; } }
        public static float timeSinceLevelLoad { get { return (float)(timeD - levelLoadTime); } }
        public static float realtimeSinceStartup { get { return (float)realtimeSinceStartupD; } }
        public static int frameCount { get; private set; }
        public static float timeScale { get { return scale; } set { scale = Math.Max(0f, value); } }
        internal static double levelLoadTime;

        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = EngineHost.FrameTime;
            deltaTime = EngineHost.FrameTime * scale;
            timeD += deltaTime;
            unscaledTimeD += EngineHost.FrameTime;
            realtimeSinceStartupD += EngineHost.FrameTime;
        }

        internal static void Reset()
        {
            timeD = unscaledTimeD = realtimeSinceStartupD = levelLoadTime = 0;
            deltaTime = unscaledDeltaTime = 0f;
            frameCount = 0;
            scale = 1f;
        }
    }

    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
    }

    public sealed class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static float dpi { get; set; } = 480f;
        public static bool fullScreen { get; set; } = true;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
        public static Rect safeArea { get { return new Rect(0f, 0f, width, height); } }
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
