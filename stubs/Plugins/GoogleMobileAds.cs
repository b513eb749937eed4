// Stand-in for the Google Mobile Ads plug-in (GoogleMobileAds.Api, the RewardBasedVideoAd-era API): ads load, show and
// reward at once; the events are raised synchronously, inside the call that causes them, and each step is written to the log.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        /// <summary>
        /// Never given a value here, since this stub never raises a load failure.
        /// </summary>
        public string Message { get; }
    }

    /// <summary>
    /// Carries no type or amount here, unlike the plug-in's Reward.
    /// </summary>
    public class Reward : EventArgs
    {
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition
    {
        Bottom
    }

    public class BannerView
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        /// <summary>
        /// Never raised in this stub, where every load succeeds inside the call, unlike the
        /// plug-in, whose loads can fail.
        /// </summary>
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        public void LoadAd(AdRequest request)
        {
            Debug.Log("[AdMob] banner loaded");
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void Show()
        {
            Debug.Log("[AdMob] banner shown");
        }

        public void Hide()
        {
            Debug.Log("[AdMob] banner hidden");
        }

        public void Destroy()
        {
            Debug.Log("[AdMob] banner destroyed");
        }
    }

    /// <summary>What the interstitial and the rewarded video share: Show opens, plays and closes a loaded ad inside the call.</summary>
    public abstract class FullScreenAd
    {
        readonly string name;
        bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;

        protected FullScreenAd(string name)
        {
            this.name = name;
        }

        protected void Load()
        {
            loaded = true;
            Debug.Log("[AdMob] " + name + " loaded");
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded)
            {
                Debug.Log("[AdMob] " + name + " not loaded: not shown");
                return;
            }
            loaded = false;
            Debug.Log("[AdMob] " + name + " shown");
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            Play();
            Debug.Log("[AdMob] " + name + " closed");
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>What happens between opening and closing.</summary>
        protected virtual void Play()
        {
        }
    }

    public class InterstitialAd : FullScreenAd
    {
        public InterstitialAd(string adUnitId) : base("interstitial")
        {
        }

        public void LoadAd(AdRequest request)
        {
            Load();
        }
    }

    public class RewardBasedVideoAd : FullScreenAd
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

        /// <summary>
        /// Never raised here, like OnAdLeavingApplication below, since every load succeeds and no
        /// ad leaves the app.
        /// </summary>
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        RewardBasedVideoAd() : base("rewarded video")
        {
        }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            Load();
        }

        protected override void Play()
        {
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            Debug.Log("[AdMob] rewarded video reward");
            OnAdRewarded?.Invoke(this, new Reward());
        }
    }
}
