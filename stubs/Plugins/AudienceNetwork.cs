// Stand-in for the Audience Network ads plug-in (AudienceNetwork.InterstitialAd, used by the ad test screen only):
// nothing is shown; each call is written to the log.
using UnityEngine;

namespace AudienceNetwork
{
    public class InterstitialAd
    {
        readonly string placementId;

        public InterstitialAd(string placementId)
        {
            this.placementId = placementId;
        }

        public void LoadAd()
        {
            Debug.Log("[AudienceNetwork] interstitial loaded " + placementId);
        }

        public void Show()
        {
            Debug.Log("[AudienceNetwork] interstitial shown " + placementId);
        }
    }
}
