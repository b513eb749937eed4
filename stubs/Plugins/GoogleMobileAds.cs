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
        public string Message { get; set; }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);

        public int Width { get; private set; }
        public int Height { get; private set; }

        public AdSize(int width, int height)
        {
            Width = width;
            Height = height;
        }
    }

    public enum AdPosition
    {
        Top,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        Center
    }

    public class BannerView
    {
        readonly AdPosition position;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        /// <summary>True while the banner is on screen.</summary>
        public bool IsShown { get; private set; }

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            this.position = position;
        }

        public void LoadAd(AdRequest request)
        {
            Debug.Log("[AdMob] banner loaded (" + position + ")");
            IsShown = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void Show()
        {
            IsShown = true;
            Debug.Log("[AdMob] banner shown");
        }

        public void Hide()
        {
            IsShown = false;
            Debug.Log("[AdMob] banner hidden");
        }

        public void Destroy()
        {
            IsShown = false;
            Debug.Log("[AdMob] banner destroyed");
        }
    }

    public class InterstitialAd
    {
        bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            Debug.Log("[AdMob] interstitial loaded");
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
                Debug.Log("[AdMob] interstitial not loaded: not shown");
                return;
            }
            loaded = false;
            Debug.Log("[AdMob] interstitial shown");
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            Debug.Log("[AdMob] interstitial closed");
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class RewardBasedVideoAd
    {
        static readonly RewardBasedVideoAd instance = new RewardBasedVideoAd();
        public static RewardBasedVideoAd Instance { get { return instance; } }

        bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        RewardBasedVideoAd()
        {
        }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            loaded = true;
            Debug.Log("[AdMob] rewarded video loaded");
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
                Debug.Log("[AdMob] rewarded video not loaded: not shown");
                return;
            }
            loaded = false;
            Debug.Log("[AdMob] rewarded video shown");
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            Reward reward = new Reward { Type = "reward", Amount = 1 };
            Debug.Log("[AdMob] rewarded video reward " + reward.Type + " x" + reward.Amount);
            OnAdRewarded?.Invoke(this, reward);
            Debug.Log("[AdMob] rewarded video closed");
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
