// Stand-in for the Toast Analytics plug-in (Toast.Analytics.GameAnalytics): nothing is sent; every call is written to the log and answers 0 (success).
using System.Globalization;
using UnityEngine;

namespace Toast.Analytics
{
    /// <summary>
    /// Every method ignores whatever it does not log, such as unitCost and useCampaignOrPromotion,
    /// and answers 0 whatever the input.
    /// </summary>
    public class GameAnalytics
    {
        public static void setDebugMode(bool enable)
        {
            Debug.Log("[Toast] setDebugMode " + enable);
        }

        public static int initializeSdk(string appId, string companyId, string appVersion, bool useLoggingUserId)
        {
            Debug.Log("[Toast] initializeSdk app=" + appId + " company=" + companyId + " version=" + appVersion + " useLoggingUserId=" + useLoggingUserId);
            return 0;
        }

        public static int setUserId(string userId, bool useCampaignOrPromotion)
        {
            Debug.Log("[Toast] setUserId " + userId);
            return 0;
        }

        public static int traceActivation()
        {
            Debug.Log("[Toast] traceActivation");
            return 0;
        }

        public static int traceDeactivation()
        {
            Debug.Log("[Toast] traceDeactivation");
            return 0;
        }

        public static int tracePurchase(string itemCode, float payment, float unitCost, string currency, int level)
        {
            Debug.Log("[Toast] tracePurchase " + itemCode + " " + payment.ToString(CultureInfo.InvariantCulture) + " " + currency + " level=" + level);
            return 0;
        }

        public static int traceEvent(string eventType, string eventCode, string param1, string param2, double value, int level)
        {
            Debug.Log("[Toast] traceEvent " + eventType + " " + eventCode + " '" + param1 + "' '" + param2 + "' value=" + value.ToString(CultureInfo.InvariantCulture) + " level=" + level);
            return 0;
        }
    }
}
