// Stand-in for the AppLovin ads plug-in (used by the ad test screen only): nothing is shown; each call is written to the log.
using UnityEngine;

public class AppLovin
{
    public static void LoadRewardedInterstitial()
    {
        Debug.Log("[AppLovin] rewarded interstitial loaded");
    }

    public static void ShowRewardedInterstitial()
    {
        Debug.Log("[AppLovin] rewarded interstitial shown");
    }
}
