/*
 * Shows a rate-us popup when the total clear count lands exactly on one of the listed stages, and
 * remembers its state in PlayerPrefs. A "finish" flag, set when the user rates or declines, stops
 * all future prompts. Each stage index also gets its own flag, so every index triggers at most
 * once. "Later" and dismiss leave the finish flag unset, so the next listed stage can prompt
 * again. Showing pushes an analytics screen onto a stack, and every button handler pops it.
 */
using UnityEngine;

public static class ReviewPopupManager
{
    /// <summary>
    /// Once set, CheckShowPopup returns at once on every later call.
    /// </summary>
    private static readonly string PopupFinishKey = "REVIEW_POPUP_FINISH";
    /// <summary>
    /// Formatted with the index into showPopupStages, not the clear count. Clearing 18 stages gives
    /// index 1, so the key is "REVIEW_POPUP_1".
    /// </summary>
    private static readonly string PopupShowKey = "REVIEW_POPUP_{0}";
    /// <summary>
    /// Clear counts that trigger a prompt. TotalClear must equal an entry exactly, and a count that
    /// passes between entries never triggers one.
    /// </summary>
    private static int[] showPopupStages = new int[] { 9, 18, 36, 54, 72, 90, 108, 123, 138, 153, 168, 183, 198, 213, 228, 243,258, 303, 318, 333, 348, 363, 378, 393, 408, 423, 438, 453, 468, 483, 498, 513, 528, 543, 558, 573, 588, 603, 618, 633 };
    
    private static readonly string TitleKey = "REVIEW_POPUP_TITLE";
    private static readonly string BodyKey = "REVIEW_POPUP_BODY";
    private static readonly string OkKey = "REVIEW_POPUP_OK";
    private static readonly string NoKey = "REVIEW_POPUP_NO";
    private static readonly string LaterKey = "REVIEW_POPUP_LATER";
    private static readonly string androidAppURL = "market://details?id=com.cyvovik.brickscape";

    private static MNPopup.MNPopupAction okAction;
    private static MNPopup.MNPopupAction noAction;
    private static MNPopup.MNPopupAction laterAction;
    private static MNPopup.MNPopupAction closeAction;
    
    private static bool IsPopupFinish
    {
        get
        {
            // Any positive stored integer counts as finished.
            return PlayerPrefs.GetInt(PopupFinishKey, 0) > 0 ? true : false;
        }
        set
        {
            PlayerPrefs.SetInt(PopupFinishKey, value ? 1 : 0);
        }
    }

    private static bool IsShowPopup(int idx)
    {
        string key = string.Format(PopupShowKey, idx);
        return PlayerPrefs.GetInt(key, 0) > 0 ? true : false;
    }
    private static void SetShowPopup(int idx)
    {
        string key = string.Format(PopupShowKey, idx);
        PlayerPrefs.SetInt(key, 1);
    }

    /// <summary>
    /// Maps the iOS dialog result in the same way as the cross-platform listeners. RATED and
    /// DECLINED end all prompting, each result is logged under its label, and the screen stack is
    /// popped.
    /// </summary>
    private static void IOSRateUsComplete(IOSDialogResult result)
    {
        if (result == IOSDialogResult.RATED || result == IOSDialogResult.DECLINED)
        {
            IsPopupFinish = true;
        }
        if (result == IOSDialogResult.RATED)
        {
            AnalyticsManager.Instance.ReviewPopupButtonEvent("yes", UserData.Instance.TotalClear);
        }
        else if (result == IOSDialogResult.DECLINED)
        {
            AnalyticsManager.Instance.ReviewPopupButtonEvent("no", UserData.Instance.TotalClear);
        }
        else if (result == IOSDialogResult.REMIND)
        {
            AnalyticsManager.Instance.ReviewPopupButtonEvent("later", UserData.Instance.TotalClear);
        }
        else
        {
            AnalyticsManager.Instance.ReviewPopupButtonEvent("else", UserData.Instance.TotalClear);
        }

        AnalyticsManager.Instance.PopScreenStack();
    }

    /// <summary>
    /// Trace: with TotalClear 18 the loop finds index 1. If REVIEW_POPUP_1 is unset, the popup
    /// shows and the key is set. With TotalClear 19 no entry matches and nothing happens.
    /// </summary>
    public static void CheckShowPopup()
	{
        if (IsPopupFinish == true) return;

        int clear_count = UserData.Instance.TotalClear;

        int showIndex = -1;
        for(int i = 0; i < showPopupStages.Length; ++i)
		{
            if(showPopupStages[i] == clear_count)
			{
                showIndex = i;
                break;
			}
		}

        // The index is marked right after Show, whatever the user later presses, so the same stage
        // never prompts twice.
        if (showIndex >= 0 && !IsShowPopup(showIndex))
        {
            ShowPopup();
            SetShowPopup(showIndex);
        }
    }

    private static void ShowPopup()
    {
        string popup_title = LanguageManager.Instance.GetText(TitleKey);
        string popup_description = LanguageManager.Instance.GetText(BodyKey);
        string popup_ok = LanguageManager.Instance.GetText(OkKey);
        string popup_no = LanguageManager.Instance.GetText(NoKey);
        string popup_later = LanguageManager.Instance.GetText(LaterKey);

        // Every label comes from LanguageManager via the keys above, so the text follows the
        // current language.
        MNRateUsPopup popup = new MNRateUsPopup(popup_title, popup_description, popup_ok, popup_no, popup_later);
        popup.SetAndroidAppUrl(androidAppURL);
        // Declining sets the finish flag permanently, as rating does.
        popup.AddDeclineListener(() =>
        {
            IsPopupFinish = true;
            AnalyticsManager.Instance.ReviewPopupButtonEvent("no", UserData.Instance.TotalClear);
            AnalyticsManager.Instance.PopScreenStack();
        });
        // "Later" only logs. The next listed stage can show the popup again.
        popup.AddRemindListener(() =>
        {
            AnalyticsManager.Instance.ReviewPopupButtonEvent("later", UserData.Instance.TotalClear);
            AnalyticsManager.Instance.PopScreenStack();
        });
        popup.AddRateUsListener(() =>
        {
            IsPopupFinish = true;
            AnalyticsManager.Instance.ReviewPopupButtonEvent("yes", UserData.Instance.TotalClear);
            AnalyticsManager.Instance.PopScreenStack();
        });
        popup.AddDismissListener(() =>
        {
            AnalyticsManager.Instance.ReviewPopupButtonEvent("dismiss", UserData.Instance.TotalClear);
            AnalyticsManager.Instance.PopScreenStack();
        });
        popup.Show();

        // Pushes the current screen before naming this one "review_top". Each listener above pops
        // it, which restores the previous screen.
        AnalyticsManager.Instance.StackCurrentScreen();
        AnalyticsManager.Instance.ScreenEvent("review_top");
        AnalyticsManager.Instance.ReviewAppearEvent();
    }
}
