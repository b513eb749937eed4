// Stand-in for Unity's Application, SystemInfo and QualitySettings: a 1.0.0 build whose language comes from GAME_LANGUAGE; Quit is logged.
using System;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        Arabic = 1, Chinese = 6, English = 10, French = 14, German = 15, Japanese = 22, Korean = 23,
        Portuguese = 28, Russian = 30, Spanish = 34, ChineseSimplified = 40, ChineseTraditional = 41
    }

    public class Application
    {
        public static string version { get { return "1.0.0"; } }

        public static SystemLanguage systemLanguage
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("GAME_LANGUAGE");
                return !string.IsNullOrEmpty(env) && Enum.TryParse(env, true, out SystemLanguage l) ? l : SystemLanguage.English;
            }
        }

        public static event Action<string, string, LogType> logMessageReceived;
        internal static void RaiseLog(string message, string stack, LogType type) { logMessageReceived?.Invoke(message, stack, type); }

        public static void Quit()
        {
            // Nothing exits here, unlike a Unity player, and OnApplicationQuit is sent only on the
            // first call.
            Debug.Log("[Application] Quit");
            if (!EngineHost.quitRequested)
            {
                EngineHost.quitRequested = true;
                Loop.SendToAll("OnApplicationQuit");
            }
        }

        internal static void Reset() { logMessageReceived = null; }
    }

    public sealed class SystemInfo
    {
        /// <summary>
        /// This is a fixed text, whereas Unity reports the real device's model.
        /// </summary>
        public static string deviceModel { get { return "Stand-in device"; } }
    }

    public sealed class QualitySettings
    {
        static int level = 2, aa;
        public static void SetQualityLevel(int index)
        {
            if (level != index) Debug.Log("[QualitySettings] level " + index);
            level = index;
        }
        public static int antiAliasing
        {
            get { return aa; }
            set { if (aa != value) Debug.Log("[QualitySettings] antiAliasing " + value); aa = value; }
        }
        internal static void Reset() { level = 2; aa = 0; }
    }
}
