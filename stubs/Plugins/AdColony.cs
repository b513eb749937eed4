// Stand-in for the AdColony ads plug-in (namespace AdColony, used by the ad test screen only): nothing is shown; each
// call is written to the log. Configure answers on the next frame (the test screen subscribes to the answer after calling
// it), through a small hidden object.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AdColony
{
    public class AppOptions
    {
    }

    public class AdOptions
    {
    }

    public class Zone
    {
        public string Identifier { get; private set; }

        public Zone(string identifier)
        {
            Identifier = identifier;
        }
    }

    public class InterstitialAd
    {
    }

    public class Ads
    {
        public static event Action<List<Zone>> OnConfigurationCompleted;
        public static event Action<InterstitialAd> OnRequestInterstitial;

        public static void Configure(string appId, AppOptions appOptions, params string[] zoneIds)
        {
            Debug.Log("[AdColony] configure " + appId + " zones " + string.Join(",", zoneIds));
            var zones = new List<Zone>();
            foreach (string id in zoneIds)
                zones.Add(new Zone(id));
            new GameObject("AdColony").AddComponent<NextFrame>().action = () =>
            {
                Debug.Log("[AdColony] configuration completed");
                OnConfigurationCompleted?.Invoke(zones);
            };
        }

        public static void RequestInterstitialAd(string zoneId, AdOptions adOptions)
        {
            Debug.Log("[AdColony] interstitial loaded " + zoneId);
            OnRequestInterstitial?.Invoke(new InterstitialAd());
        }

        public static void ShowAd(InterstitialAd ad)
        {
            Debug.Log("[AdColony] interstitial shown");
        }
    }

    /// <summary>Calls the plug-in's answer on the next frame, as the plug-in calls back on a later frame, then goes away.</summary>
    internal class NextFrame : MonoBehaviour
    {
        internal Action action;

        void Update()
        {
            Destroy(gameObject);
            action();
        }
    }
}
