/*
 * Pops up a notice when the daily mode unlocks and hides it when OK is pressed. The isShow flag
 * makes repeated show or hide calls do nothing. Hiding logs a screen event, waits for the hide
 * clip to stop, turns the popup off and only then opens the daily button on the center buttons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DailyUnlockPopupUI : MonoBehaviour
{
    static readonly string ShowAnimName = "DailyUnlockPopup_Show";
    static readonly string HideAnimName = "DailyUnlockPopup_Hide";

    bool isShow = false;
    public bool IsShow
    {
        get
        {
            return isShow;
        }
    }

    public Animation anim;
    public ButtonUI OKButton;

    /// <summary>
    /// OK is wired once here, so a later show reuses the same delegate.
    /// </summary>
    void Start()
    {
        OKButton.SetDel(HidePopup);
    }

    public void ShowPopup()
    {
        if (IsShow)
        {
            return;
        }

        isShow = true;
        AnalyticsManager.Instance.ScreenEvent("daily_unlocked");
        gameObject.SetActive(true);

        anim.Play(ShowAnimName);
    }

    public void HidePopup()
    {
        if(IsShow == false)
        {
            return;
        }

        isShow = false;
        AnalyticsManager.Instance.ScreenEvent("stage_top", MainUI.Instance.Game.StageInfo.analyticsKey, string.Empty);
        StartCoroutine(HidePopupEnum());
    }

    IEnumerator HidePopupEnum()
    {
        anim.Play(HideAnimName);
        // Waits on the named hide clip only; the popup is deactivated as soon as that clip stops.
        while (anim.IsPlaying(HideAnimName))
        {
            yield return null;
        }

        gameObject.SetActive(false);
        MainUI.Instance.CenterButtons.OpenDailyButton();
    }
}
