// Stand-in for the ironSource ads plug-in (IronSource.Agent, used by the ad test screen only): nothing is shown; each
// call is written to the log.
using UnityEngine;

public class IronSource
{
    public static IronSource Agent { get; } = new IronSource();

    public void init(string appKey)
    {
        Debug.Log("[IronSource] init " + appKey);
    }

    public void loadInterstitial()
    {
        Debug.Log("[IronSource] interstitial loaded");
    }

    public void showInterstitial()
    {
        Debug.Log("[IronSource] interstitial shown");
    }

    public void showRewardedVideo()
    {
        Debug.Log("[IronSource] rewarded video shown");
    }
}
