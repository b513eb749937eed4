/*
 * Sets up a single-theme purchase button from a StageSet. Two gradient layers take the set's left
 * and right colours, mixed toward black for the back and toward white for the front. The
 * description drops the set's localized name into a template, and the price is fixed. Showing and
 * hiding are guarded by isShow, and a hide coroutine deactivates the object only once its clip
 * stops playing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class BuyThemeButtonUI : BaseUI
{
    public new Animation anim;

    public UiEffect.GradientColor Back;
    public UiEffect.GradientColor Front;
    public TextMeshProUGUI DescRext;
    public TextMeshProUGUI priceText;

    private bool isShow = false;

    public void Init(StageSet stageSet)
    {
        Color left = stageSet.ThemeUILeftColor;
        Color right = stageSet.ThemeUIRightColor;

        // Back and Front are optional, and each is recoloured only when assigned; both use the
        // same 0.8 and 0.2 arguments to MixColor.
        if (Back)
        {
            Back.colorLeft = RushHourHelper.MixColor(left, Color.black, 0.8f, 0.2f);
            Back.colorRight = RushHourHelper.MixColor(right, Color.black, 0.8f, 0.2f);
        }
        if (Front)
        {
            Front.colorLeft = RushHourHelper.MixColor(left, Color.white, 0.8f, 0.2f);
            Front.colorRight = RushHourHelper.MixColor(right, Color.white, 0.8f, 0.2f);
        }

        DescRext.text = string.Format(LanguageManager.Instance.GetText("BUY_THEME"), LanguageManager.Instance.GetText(stageSet.languageKey));
        priceText.text = "$0.99";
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
