/*
 * Shows and hides a button offering every theme for purchase, choosing its description by whether
 * ads have been removed. Init fills that text and the fixed price. ShowAnim and HideAnim flip
 * isShow, so a repeated call does nothing, and a hide waits in a coroutine for its clip to finish
 * before deactivating the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class BuyAllThemeButtonUI : BaseUI
{
    public new Animation anim;
    public TextMeshProUGUI priceText;
    public GameObject AdIcon;
    public TextMeshProUGUI DescText;

    private bool isShow = false;

    public void Init()
    {
        SetText();
        priceText.text = "$2.99";
    }

    public void SetText()
    {
        if (GameIAPManager.IsAdFree)
        {
            AdIcon.SetActive(false);
            DescText.text = LanguageManager.Instance.GetText("BUY_ALL_THEME");
        }
        else
        {
            AdIcon.SetActive(true);
            DescText.text = LanguageManager.Instance.GetText("BUY_ALL_THEME_NO_ADS");
        }
    }

    public override bool IsShow { get { return isShow; } }

    public override void ShowAnim()
    {
        if (isShow)
            return;
        // A hide still running would switch the object off again.
        StopAllCoroutines();
        gameObject.SetActive(true);
        if (anim)
            anim.Play("BuyTheme_Show");
        isShow = true;
    }

    public override void HideAnim()
    {
        if (!isShow)
            return;
        // Cleared before the hide starts, so a ShowAnim during the clip goes through and its
        // StopAllCoroutines cancels the pending deactivation.
        isShow = false;
        if (anim)
            StartCoroutine(HideAnimEnum());
        else
            gameObject.SetActive(false);
    }
    IEnumerator HideAnimEnum()
    {
        anim.Play("BuyTheme_Hide");
        while (anim.IsPlaying("BuyTheme_Hide"))
        {
            yield return null;
        }
        gameObject.SetActive(false);
    }
}
