// Stand-in for Unity's Application, SystemInfo and QualitySettings: a 1.0.0 Android build whose data path is EngineHost.DataFolder; Quit and OpenURL are logged.
using System;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7, Danish = 8, Dutch = 9,
        English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15, Greek = 16, Hebrew = 17, Icelandic = 19,
        Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27,
        Portuguese = 28, Romanian = 29, Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35,
        Thai = 36, Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42, Hungarian = 18
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
    public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }

    public class Application
    {
        public static string version { get { return "1.0.0"; } }
        public static string identifier { get; set; } = "com.standin.game";
        public static string productName { get { return "Game"; } }
        public static string companyName { get { return "Stand-in"; } }
        public static string unityVersion { get { return "2018.4.0f1"; } }
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return true; } }
        public static bool isPlaying { get { return true; } }
        public static bool isFocused { get; internal set; } = true;
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string persistentDataPath { get { return EngineHost.DataFolder; } }
        public static string dataPath { get { return EngineHost.DataFolder; } }
        public static string temporaryCachePath { get { return EngineHost.DataFolder; } }
        public static string streamingAssetsPath { get { return EngineHost.DataFolder; } }
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }

        public static SystemLanguage systemLanguage
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("GAME_LANGUAGE");
                return !string.IsNullOrEmpty(env) && Enum.TryParse(env, true, out SystemLanguage l) ? l : SystemLanguage.English;
            }
        }

        public static event Action quitting;
        public static event Action<string, string, LogType> logMessageReceived;
        internal static void RaiseLog(string message, string stack, LogType type) { logMessageReceived?.Invoke(message, stack, type); }

        public static void Quit()
        {
            Debug.Log("[Application] Quit");
            if (!EngineHost.quitRequested)
            {
                EngineHost.quitRequested = true;
                Loop.SendToAll("OnApplicationQuit");
                quitting?.Invoke();
            }
        }
        public static void Quit(int exitCode) { Quit(); }
        public static void OpenURL(string url) { Debug.Log("[Application] OpenURL " + url); }

        internal static void Reset() { quitting = null; logMessageReceived = null; isFocused = true; }
    }

    public sealed class SystemInfo
    {
        public static string deviceModel { get { return "Stand-in device"; } }
        public static string deviceName { get { return "Stand-in"; } }
        public static DeviceType deviceType { get { return DeviceType.Handheld; } }
        public static string operatingSystem { get { return "Android OS 9 / API-28"; } }
        public static int systemMemorySize { get { return 4096; } }
        public static int graphicsMemorySize { get { return 1024; } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static string graphicsDeviceName { get { return "Stand-in GPU"; } }
        public static bool supportsVibration { get { return true; } }
        public static string deviceUniqueIdentifier
        {
            get
            {
                const string key = "__deviceUniqueIdentifier";
                string id = PlayerPrefs.GetString(key, "");
                if (id.Length == 0) { id = Guid.NewGuid().ToString("N"); PlayerPrefs.SetString(key, id); }
                return id;
            }
        }
    }

    public sealed class QualitySettings
    {
        static int level = 2, aa;
        public static string[] names { get { return new[] { "Low", "Medium", "High" }; } }
        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            if (level != index) Debug.Log("[QualitySettings] level " + index);
            level = index;
        }
        public static int antiAliasing
        {
            get { return aa; }
            set { if (aa != value) Debug.Log("[QualitySettings] antiAliasing " + value); aa = value; }
        }
        public static int vSyncCount { get; set; }
        internal static void Reset() { level = 2; aa = 0; }
    }

    public static class Handheld
    {
        public static void Vibrate() { Debug.Log("[Handheld] Vibrate"); }
    }
}
