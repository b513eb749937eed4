/*
 * Tracks purchases as PlayerPrefs flags keyed by product id and runs purchases through
 * Store.StoreService. Every Buy variant goes through Buy, whose success callback sets the flag,
 * reports the purchase to analytics when an AnalyticsManager exists, then calls the caller's
 * delegate; a failure is logged and calls the fail delegate. All-theme and ad-free purchases also
 * remove the banner before the caller hears of success. The Is properties read the flags on each
 * access.
 */
using System;
using UnityEngine;

/// <summary>
/// What the player bought, kept in PlayerPrefs, and the purchases themselves, which go to the
/// store. All themes include ad-free.
/// </summary>
public static class GameIAPManager
{
    /// <summary>
    /// With product id ad_free the key is IAP_ad_free.
    /// </summary>
    static readonly string PurchasedKeyFormat = "IAP_{0}";

    static readonly string AllThemeProductId = "all_theme";
    static readonly string AdFreeProductId = "ad_free";
    static readonly string HintFreeProductId = "hint_free";
    static readonly string UndoFreeProductId = "undo_free";

    /// <summary>
    /// The prices the buy buttons show, reported with each purchase.
    /// </summary>
    static readonly float AllThemePrice = 2.99f;
    static readonly float AdFreePrice = 0.99f;
    static readonly float StagePrice = 0.99f;
    static readonly string Currency = "USD";

    public static bool IsAllTheme { get { return GetPurchased(AllThemeProductId); } }
    /// <summary>
    /// True also when only all_theme was bought.
    /// </summary>
    public static bool IsAdFree { get { return GetPurchased(AdFreeProductId) || IsAllTheme; } }
    public static bool IsHintFree { get { return GetPurchased(HintFreeProductId); } }
    public static bool IsUndoFree { get { return GetPurchased(UndoFreeProductId); } }

    public static void Init()
    {
        Debug.LogFormat("[IAP] purchased: all theme {0}, ad free {1}, hint free {2}, undo free {3}", IsAllTheme, IsAdFree, IsHintFree, IsUndoFree);
    }

    public static bool GetPurchased(string key)
    {
        // Only a stored 1 counts; an absent key gives 0, so false.
        return PlayerPrefs.GetInt(string.Format(PurchasedKeyFormat, key), 0) == 1;
    }

    public static void BuyAllTheme(Action successDel, Action failDel)
    {
        Buy(AllThemeProductId, AllThemePrice, () =>
        {
            // Ads are removed before successDel runs, so the caller already sees no banner.
            RemoveAds();
            successDel();
        }, failDel);
    }

    public static void BuyAdFree(Action successDel, Action failDel)
    {
        Buy(AdFreeProductId, AdFreePrice, () =>
        {
            RemoveAds();
            successDel();
        }, failDel);
    }

    public static void BuyStage(string key, Action successDel, Action failDel)
    {
        // Every stage uses its own key as product id, all at the same StagePrice.
        Buy(key, StagePrice, successDel, failDel);
    }

    /// <summary>
    /// Only what the store reports as paid is kept.
    /// </summary>
    static void Buy(string productId, float price, Action successDel, Action failDel)
    {
        Store.StoreService.Purchase(productId, (transactionId) =>
        {
            // The flag is set only here, so a failed purchase leaves it unset.
            PlayerPrefs.SetInt(string.Format(PurchasedKeyFormat, productId), 1);
            if (AnalyticsManager.Instance != null)
            {
                AnalyticsManager.Instance.PurchaseEvent(transactionId, productId, price, Currency);
            }
            successDel();
        }, (error) =>
        {
            Debug.Log("[IAP] purchase failed : " + productId + " " + error);
            failDel();
        });
    }

    static void RemoveAds()
    {
        // Each step is skipped when its object is missing.
        if (SoldeFen.AdMob.Instance != null)
        {
            SoldeFen.AdMob.Instance.HideBanner();
        }

        ScreenSizeByBanner screenSize = UnityEngine.Object.FindObjectOfType<ScreenSizeByBanner>();
        if (screenSize != null)
        {
            screenSize.SetSize(false);
        }
    }

    public static void ShowPurchaseFailPopup()
    {
        MainUI.Instance.CommonPopupUI.ShowPopup(LanguageManager.Instance.GetText(CommonPopupUI.ErrorFailPurchaseStrKey));
    }
}
