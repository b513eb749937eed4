// Stand-in for Unity Ads (UnityEngine.Advertisements.Advertisement): logs what it is asked.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }
        public static void Initialize(string gameId)
        {
            Debug.Log("[UnityAds] Initialize " + gameId);
            // isInitialized turns true at once here, whereas Unity Ads initializes asynchronously.
            isInitialized = true;
        }
        public static void Show(string placementId) { Debug.Log("[UnityAds] Show " + placementId + (isInitialized ? "" : " (not initialized)")); }
        internal static void Reset() { isInitialized = false; }
    }
}
