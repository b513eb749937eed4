// Stand-in for the GameAnalytics Unity SDK (GameAnalyticsSDK): nothing is sent; every event is written to the log.
using System.Globalization;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus
    {
        Start,
        Complete
    }

    public class GameAnalytics
    {
        public static void NewDesignEvent(string eventName)
        {
            Debug.Log("[GameAnalytics] design " + eventName);
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Debug.Log("[GameAnalytics] design " + eventName + " value=" + eventValue.ToString(CultureInfo.InvariantCulture));
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02)
        {
            Debug.Log("[GameAnalytics] progression " + progressionStatus + " " + progression01 + ":" + progression02);
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, int score)
        {
            Debug.Log("[GameAnalytics] progression " + progressionStatus + " " + progression01 + ":" + progression02 + " score=" + score);
        }
    }
}
