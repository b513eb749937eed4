// Stand-in for Unity Ads (UnityEngine.Advertisements.Advertisement): logs what it is asked; always ready once initialised.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }
        public static bool isSupported { get { return true; } }
        public static bool testMode { get; private set; }
        public static void Initialize(string gameId) { Initialize(gameId, false); }
        public static void Initialize(string gameId, bool testMode)
        {
            Debug.Log("[UnityAds] Initialize " + gameId + (testMode ? " (test mode)" : ""));
            isInitialized = true;
            Advertisement.testMode = testMode;
        }
        public static bool IsReady() { return isInitialized; }
        public static bool IsReady(string placementId) { return isInitialized; }
        public static void Show() { Show("video"); }
        public static void Show(string placementId) { Debug.Log("[UnityAds] Show " + placementId + (isInitialized ? "" : " (not initialized)")); }
        internal static void Reset() { isInitialized = false; testMode = false; }
    }
}
