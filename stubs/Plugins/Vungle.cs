// Stand-in for the Vungle ads plug-in (used by the ad test screen only): nothing is shown; each call is written to the log.
using UnityEngine;

public class Vungle
{
    public static void init(string androidAppId, string iosAppId, string winAppId)
    {
        Debug.Log("[Vungle] init " + androidAppId);
    }

    public static void playAd(bool incentivized, string user, int orientation)
    {
        Debug.Log("[Vungle] playAd incentivized=" + incentivized + " orientation=" + orientation);
    }
}
