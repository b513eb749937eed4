/*
 * Button handlers for a test screen that try out the AdMob singleton and several other ad SDKs,
 * reporting progress in a status text. Each network has a load or init button and a show button,
 * and the show buttons rely on the matching load having run first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SoldeFen
{
    public class AdMobTest : MonoBehaviour
    {
        public Text txtStatus;

        public void OnBtnShowVideo()
        {
            // With no video ready, a load starts and the handler returns; pressing again after the
            // load finishes plays the video.
            if (!AdMob.Instance.IsVideoLoaded)
            {
                txtStatus.text = "Video has not been loaded";
                AdMob.Instance.LoadVideo();
                return;
            }
            else
            {
                txtStatus.text = "Play video";

                // The callback writes the same text whether success is true or false.
                AdMob.Instance.ShowVideo((success) =>
                {
                    txtStatus.text = "Reward received";
                });
            }
        }

        public void OnBtnInterstitial()
        {
            txtStatus.text = "Show interstitial";
            AdMob.Instance.ShowInterstitial();
        }

        public void OnBtnInitUnityAds()
        {
            UnityEngine.Advertisements.Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");
        }

        public void OnBtnShowUnityAds()
        {
            UnityEngine.Advertisements.Advertisement.Show("rewardedVideo");
        }

        public void OnBtnInitVungle()
        {
            Vungle.init("YOUR_VUNGLE_ANDROID_APP_ID", "YOUR_VUNGLE_IOS_APP_ID", string.Empty);
        }

        public void OnBtnShowVungle()
        {
            Vungle.playAd(true, string.Empty, 6);
        }

        public void OnBtnLoadAppLovin()
        {
            AppLovin.LoadRewardedInterstitial();
        }

        public void OnBtnShowAppLovin()
        {
            AppLovin.ShowRewardedInterstitial();
        }

        AdColony.InterstitialAd adColony;
        public void OnBtnLoadAdColony()
        {
            string appId = "YOUR_ADCOLONY_APP_ID";
            string zoneId = "YOUR_ADCOLONY_ZONE_ID";

            Debug.Log("Load Ad Colony");

            // Configure runs first. When it completes, an interstitial is requested for the zone,
            // and the returned ad is stored for OnBtnShowAdColony. Handlers are added on each
            // press, so repeated presses stack them.
            AdColony.Ads.Configure(appId, null, new string[]{ zoneId });
            AdColony.Ads.OnConfigurationCompleted += (List<AdColony.Zone> zoneList) =>
            {
                Debug.Log("AdColony : Configure Complete " + zoneList.Count + " : " + zoneList[0].Identifier);
                AdColony.Ads.RequestInterstitialAd(zoneId, null);
            };
            AdColony.Ads.OnRequestInterstitial += (ad) =>
            {
                adColony = ad;
                Debug.Log("AdColony : OnRequestInterstitial");
            };
        }

        public void OnBtnShowAdColony()
        {
            // Nothing happens until the request handler has stored an ad.
            if (adColony != null)
            {
                AdColony.Ads.ShowAd(adColony);
            }            
        }

        AudienceNetwork.InterstitialAd ad;
        public void OnBtnLoadFacebook()
        {
            ad = new AudienceNetwork.InterstitialAd("YOUR_AUDIENCE_NETWORK_PLACEMENT_ID");
            ad.LoadAd();
        }

        public void OnBtnShowFacebook()
        {
            // ad stays null until OnBtnLoadFacebook has run.
            ad.Show();
        }

        public void OnBtnInitIronSource()
        {
            // Init also starts loading the interstitial that the IronSource show button uses.
            IronSource.Agent.init("YOUR_IRONSOURCE_APP_KEY");
            IronSource.Agent.loadInterstitial();
        }

        public void OnBtnShowIronSourceInterstitial()
        {
            IronSource.Agent.showInterstitial();
        }

        public void OnBtnShowIronSourceVideo()
        {
            IronSource.Agent.showRewardedVideo();
        }
    }
}
