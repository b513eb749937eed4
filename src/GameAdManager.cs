using System;
using UnityEngine;

/// <summary>
/// Decides when the interstitial shows and plays the rewarded videos, through SoldeFen.AdMob on the
/// same object.
/// </summary>
public class GameAdManager : MonoBehaviour
{
    /// <summary>
    /// Policy: tutorial clears never count, nor do the first theme's first FreeStageCount clears of
    /// a session; every ClearCountForAd-th counted clear makes the next CheckAdShow (the result's
    /// buttons) show the interstitial. An ad-free player never sees it.
    /// </summary>
    static readonly int ClearCountForAd = 3;

    public static GameAdManager Instance { get; private set; }

    int firstThemeClearCount;
    int clearCount;
    bool adReady;

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    public void ClearTuto()
    {
    }

    public void ClearStage(bool isFirstTheme)
    {
        if (isFirstTheme)
        {
            firstThemeClearCount++;
            if (firstThemeClearCount <= StageManager.FreeStageCount)
                return;
        }

        clearCount++;
        if (clearCount >= ClearCountForAd)
        {
            clearCount = 0;
            adReady = true;
        }
    }

    public void CheckAdShow()
    {
        if (!adReady)
            return;

        adReady = false;
        if (GameIAPManager.IsAdFree)
            return;

        SoldeFen.AdMob.Instance.ShowInterstitial();
    }

    /// <summary>
    /// freeForAdFree: an ad-free player gets the reward without the video.
    /// </summary>
    public void ShowAdVideo(string str_toast, string str_gameAnalytics, string action_google, string label_google, string name_firebase, Action onRewarded, bool freeForAdFree)
    {
        if (freeForAdFree && GameIAPManager.IsAdFree)
        {
            onRewarded();
            return;
        }

        AnalyticsManager.Instance.AdVideoEvent(str_toast, str_gameAnalytics, action_google, label_google, name_firebase);
        SoldeFen.AdMob.Instance.ShowVideo((success) =>
        {
            if (!success)
                return;

            AnalyticsManager.Instance.AdVideoSuccessEvent(str_toast, str_gameAnalytics);
            onRewarded();
        });
    }
}
