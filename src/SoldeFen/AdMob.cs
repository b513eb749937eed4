/*
 * Runs AdMob banner, interstitial and rewarded-video ads for a Unity scene through a singleton set
 * in Awake. Awake runs the device check before Init, because Init shows the bottom banner and
 * banner creation reads the check's result. Init does nothing when the player is ad-free. A show
 * request made before an ad has loaded is remembered in a flag and acted on in the load callback.
 * While an interstitial or video is open, game time and audio are paused and the current analytics
 * screen is stacked; closing resumes, pops that screen and requests the next ad.
 */
using GoogleMobileAds.Api;
using System;
using UnityEngine;

namespace SoldeFen
{
    public class AdMob : MonoBehaviour
    {
    	// Unit ID
        public const string InterstitialID = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";
        public const string VideoID = "YOUR_ADMOB_REWARDED_VIDEO_UNIT_ID";
        public const string BannerID = "YOUR_ADMOB_BANNER_UNIT_ID";

    	// Event
    	public delegate void OnVideoFinished(bool success);
    	
    	// Member
        public static AdMob Instance { get; private set; }
    	/// <summary>
    	/// Bottom banner; InitBanner creates a new one each time ShowBanner runs before a load has
    	/// succeeded.
    	/// </summary>
    	BannerView BannerBottom;
        
        /// <summary>
        /// Set only by a successful bottom-banner load; until then ShowBanner and HideBanner only
        /// steer bannerShowOnLoad.
        /// </summary>
        bool bannerInit;

        bool bannerShowOnLoad;

        BannerView BannerPopup;

        bool bannerHouseInit;

        float bannerHouseLoadTime;
        
        InterstitialAd BannerInterstitial;

        /// <summary>
        /// Set when ShowInterstitial finds no loaded ad, so the load callback shows it; cleared
        /// when the ad opens.
        /// </summary>
        bool interstitialShowOnLoad = false;
        /// <summary>
        /// True only while a video is loaded and not yet claimed by ShowVideo.
        /// </summary>
        public bool IsVideoLoaded { get; private set; }
        /// <summary>
        /// Pending show request from ShowVideo; the next successful load shows the video instead of
        /// marking it loaded.
        /// </summary>
        bool showVideo;
        /// <summary>
        /// Caller waiting for a video result. It is called once with true on reward, or with false
        /// on load failure or when a newer ShowVideo replaces it.
        /// </summary>
        OnVideoFinished onVideoFinished;
        Action onVideoLoaded;
        Action onVideoStarted;

        /// <summary>
        /// Set by CheckDevice; makes the bottom banner leave fullscreen while shown and restore it
        /// on hide.
        /// </summary>
        bool checkPassed;

        string[] PASSED_DEVICES = {
            "SO","E6603","E6653","E6633","E6683","F5321","F8331","F8332","G8231","G8232","G8141","G8142","F3216","F3215","F3212","F3213","F3211",
            "E5306","E5303","E5353","D5322","D5316","D5306","D5303","D5316N","G3212","G3226","G3221","G3223","E6633","E6683","F3313","F3311",
            "C5502","C5503","C5306","E2363","E2333","E2312","aries","D5833","D5803","L35h","C6503","C6502","C6506","D6563","E6833","E6853",
            "E6883","D6646","D6643","D6653","D6603","D6616","E6553","E5653","E5606","E5603","E5663","E5643","E5633","C1505","C1504","tsx03",
            "D2212","E2105","E2104","D2303","D2306","D2305","C2105","C2104","LT30a","LT30p","SO-04F","SOV33","F8131","F8132","502SO","SO-04H",
            "D2206","D2203","D2202","D2243","ST27a","ST27i","ST26i","ST26a","LT26i","icx1265","SO-02G","401SO","leo","SOL26","SO-01G","C6903",
            "C6902","C6906","C6916","C6943","L39u","L39t","L39h","SOL23","SO-01F"
        };

        /// <summary>
        /// Callbacks pile up on the multicast delegate; every load not taken by a pending show
        /// calls all of them.
        /// </summary>
        public void AddOnVideoLoaded(Action callback)
        {
            onVideoLoaded += callback;
        }

        /// <summary>
        /// Called only when ShowVideo finds a video already loaded, not when the show waits for a
        /// load.
        /// </summary>
        public void AddOnVideoStarted(Action callback)
        {
            onVideoStarted += callback;
        }
        
    	// Implementation
    	AdRequest GetAdRequest()
    	{
			// A fresh default request for each load.
			return new AdRequest.Builder().Build();
		}
		
    	void Awake()
    	{
			Instance = this;
            CheckDevice();
            Init();
		}

        void CheckDevice()
        {
            // The list is non-empty, so the result is true exactly when the lowercased device
            // model contains "sony".
            for (int i = 0; i < PASSED_DEVICES.Length; i++)
            {
                if (SystemInfo.deviceModel.ToLower().Contains("sony"))
                {
                    checkPassed = true;
                    break;
                }
            }
            
        }
		
        public void Init()
        {
            // Ad-free players get no banner, no video handlers and no interstitial object.
            if (GameIAPManager.IsAdFree)
            {
                return;
            }

            ShowBanner();

			InitRewardVideo();

            BannerInterstitial = new InterstitialAd(InterstitialID);
            BannerInterstitial.LoadAd(GetAdRequest());
            
            BannerInterstitial.OnAdLoaded += (sender, e) =>
            {
                if (interstitialShowOnLoad)
                {
                    BannerInterstitial.Show();
                }
            };

            BannerInterstitial.OnAdClosed += (sender, e) =>
            {
                // Reloading on close keeps an interstitial ready for the next ShowInterstitial
                // call.
                BannerInterstitial.LoadAd(GetAdRequest());
                SendInterstitialComplete();
                Resume();

                if (AnalyticsManager.Instance != null)
                {
                    AnalyticsManager.Instance.PopScreenStack();
                }
            };

            BannerInterstitial.OnAdOpening += (sender, e) =>
            {
                // Clearing the flag stops a later reload from showing the ad again on its own.
                interstitialShowOnLoad = false;

                SendInterstitialStart();
                Pause();
                
                if (AnalyticsManager.Instance != null)
                {
                    AnalyticsManager.Instance.StackCurrentScreen();
                    AnalyticsManager.Instance.ScreenEventGoogleAnalytics("ads", "/interstitial");
                }
            };
                       
        }
        
        public void LoadVideo()
        {
			RewardBasedVideoAd.Instance.LoadAd(GetAdRequest(), VideoID);
        }
        
        void InitRewardVideo()
        {
        	RewardBasedVideoAd video = RewardBasedVideoAd.Instance;
			video.OnAdLoaded += (sender, e) =>
            {
                // A ShowVideo call is waiting, so the video shows at once and IsVideoLoaded stays
                // false because this ad is used up.
                if (showVideo)
                {
                    IsVideoLoaded = false;
                    showVideo = false;
                    RewardBasedVideoAd.Instance.Show();
                }
                else
                {
                    IsVideoLoaded = true;

                    if (onVideoLoaded != null)
                    {
                        onVideoLoaded();
                    }
                }
			};

			video.OnAdFailedToLoad += (sender, e) =>
            {
                IsVideoLoaded = false;
                
                UnityEngine.Debug.LogFormat("Reward Video : OnAdFailedToLoad : {0}", e.Message);

                // The failure is reported to a waiting caller once, then the caller is dropped so
                // nothing calls it again.
                if (onVideoFinished != null)
                {
                    onVideoFinished(false);
					onVideoFinished = null;
                }
			};

			video.OnAdOpening += (sender, e) =>
			{
                Pause();
                if (AnalyticsManager.Instance != null)
                {
                    AnalyticsManager.Instance.StackCurrentScreen();
                    AnalyticsManager.Instance.ScreenEventGoogleAnalytics("ads", "/video");
                }
			};

			video.OnAdStarted += (sender, e) =>
			{
			};

			video.OnAdRewarded += (sender, e) =>
			{
				// The reward reaches the caller before OnAdClosed reloads. A video closed without
				// reward leaves the callback set, and the next ShowVideo reports false to it.
				if (onVideoFinished != null)
				{
					onVideoFinished(true);
					onVideoFinished = null;
				}
			};

			video.OnAdClosed += (sender, e) =>
			{
                SendInterstitialComplete();
                Resume();
                // Requesting the next video at once lets IsVideoLoaded become true again.
                LoadVideo();

                if (AnalyticsManager.Instance != null)
                {
                    AnalyticsManager.Instance.PopScreenStack();
                }
			};

			video.OnAdLeavingApplication += (sender, e) =>
			{
			};
			
			LoadVideo();
		}
		
        public void InitBanner()
        {
            if (checkPassed)
            {
                // On matching devices the game leaves fullscreen while the banner is up;
                // HideBanner restores it.
                Screen.fullScreen = false;
            }

            BannerBottom = new BannerView(BannerID, AdSize.Banner, AdPosition.Bottom);
            BannerBottom.OnAdLoaded += (sender, e) =>
            {
                bannerInit = true;

                // The visibility at load time comes from the last ShowBanner or HideBanner call
                // made before the load finished.
                if (bannerShowOnLoad)
                {
                    BannerBottom.Show();
                }
                else
                {
                    BannerBottom.Hide();
                }
            };
            BannerBottom.OnAdFailedToLoad += (sender, e) =>
            {
                // bannerInit stays false, so the next ShowBanner calls InitBanner again and
                // creates a new BannerView; this one is released.
                bannerShowOnLoad = true;
                BannerBottom.Destroy();
                Debug.Log("Banner load failed" + e.Message);
            };

            BannerBottom.LoadAd(GetAdRequest());
        }

        void Pause()
        {
            // A timescale of 0 freezes time-based game logic while the ad covers the screen;
            // Resume sets it to 1 whatever it was before.
            Time.timeScale = 0;

            if (AudioManager.Instance != null)
            {
                AudioManager.Instance.Pause();
            }
        }

        void Resume()
        {
            Time.timeScale = 1;

            if (AudioManager.Instance != null)
            {
                AudioManager.Instance.Resume();
            }
        }

        public void ShowInterstitial()
        {
            if (BannerInterstitial.IsLoaded())
            {
                BannerInterstitial.Show();
            }
            else
            {
                // Not loaded yet: request the ad again and let OnAdLoaded show it.
                BannerInterstitial.LoadAd(GetAdRequest());
                interstitialShowOnLoad = true;
            }
        }

        void SendInterstitialStart()
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("inter_ads:-:start");
        }

        void SendInterstitialComplete()
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("inter_ads:-:complete");
        }

        public void ShowBanner()
        {
            if (!bannerInit)
            {
                bannerShowOnLoad = true;
                InitBanner();
            }
            else
            {
                BannerBottom.Show();
            }
        }

        public void HideBanner()
        {
            if (!bannerInit)
            {
                bannerShowOnLoad = false;
            }
            else
            {
                BannerBottom.Hide();
            }

            if (checkPassed)
            {
                Screen.fullScreen = true;
            }
        }

        public void ShowHouseBanner()
        {
            // House banner calls act only once bannerHouseInit is set; hiding also destroys the
            // view.
            if (bannerHouseInit)
            {
                BannerPopup.Show();
            }
        }

        public void HideHouseBanner()
        {
            if (bannerHouseInit)
            {
                BannerPopup.Hide();
                BannerPopup.Destroy();
            }
        }
        
		public void ShowVideo(OnVideoFinished callback)
		{
            // This call uses up a loaded video, so the flag drops now.
            IsVideoLoaded = false;

            // An earlier caller still waiting, for example after a video closed without reward,
            // gets false before being replaced.
            if (onVideoFinished != null)
            {
                onVideoFinished(false);
            }

			onVideoFinished = callback;

			if (RewardBasedVideoAd.Instance.IsLoaded())
			{
				if (onVideoStarted != null)
				{
					onVideoStarted();
				}
				RewardBasedVideoAd.Instance.Show();
			}
			else
			{
                // Deferred show: OnAdLoaded sees showVideo and calls Show, while OnAdFailedToLoad
                // reports false to the callback.
                showVideo = true;
                RewardBasedVideoAd.Instance.LoadAd(GetAdRequest(), VideoID);
			}
		}
    }
}
