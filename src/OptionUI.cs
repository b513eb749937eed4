/*
 * Runs the options panel. It shows and hides the panel and a list of item animations in a
 * staggered order, and it ties three toggle sliders to graphics quality and audio settings the
 * first time the panel appears. isShow records whether the panel counts as visible. isAnim blocks
 * any new show, hide or language transition while a coroutine is still running. Going to the
 * language screen plays the hide sequence, turns the panel off and then hands over to the language
 * UI's ShowAnim. FromLanguage plays the same entry sequence as ShowAnim, but with a different
 * panel clip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Runtime.CompilerServices;


public class OptionUI : BaseUI
{
    public Animation anim;
    public ToggleSlider GraphicStep;
    public ToggleSlider BGMToggle;
    public ToggleSlider SEToggle;
    public List<Animation> OptionItems;

    /// <summary>
    /// Lets Init read and bind the settings only on the first show; later shows skip it.
    /// </summary>
    private bool isInitialized = false;
    private bool isShow = false;
    private bool isAnim = false;

    /// <summary>
    /// Loads each slider with the current setting before attaching its callback. Both entry
    /// coroutines call it right after starting the panel clip.
    /// </summary>
    private void Init()
    {
        if(isInitialized)
        {
            return;
        }

        isInitialized = true;
        
        GraphicStep.Init(QualityManager.QualityLevel == QualityManager.Quality.High);
        // A true slider value maps to High quality and false maps to Low.
        GraphicStep.SetDel((value) => QualityManager.SetQuality((value) ? QualityManager.Quality.High : QualityManager.Quality.Low));

        BGMToggle.Init(AudioManager.Instance.IsBGMOn);
        BGMToggle.SetDel((value) => AudioManager.Instance.IsBGMOn = value);

        SEToggle.Init(AudioManager.Instance.IsSFXOn);
        SEToggle.SetDel((value) => AudioManager.Instance.IsSFXOn = value);
    }

    public void OnClickedLanguageButton()
    {
        if (isAnim)
        {
            return;
        }
        StartCoroutine(ShowLanguageUI());
    }

    IEnumerator ShowLanguageUI()
    {
        isAnim = true;
        // Cleared at the start so IsShow already reports hidden while the panel animates out.
        isShow = false;

        float totalTime = 0.3f;
        // Items hide from last to first, and the 0.3 s is split evenly between them. With 5 items,
        // each step waits 0.06 s. An empty list skips the loop, so nothing is divided.
        for (int i = OptionItems.Count - 1; i >= 0; --i)
        {
            OptionItems[i].Play("OptionItem_Hide");

            yield return new WaitForSeconds(totalTime / OptionItems.Count);
        }

        anim.Play("Option_ToLanguage");
        while (anim.isPlaying)
        {
            yield return null;
        }

        // Deactivation waits until the panel clip ends so the clip stays visible. The reset and
        // handoff below still run in this same step, because no yield follows.
        gameObject.SetActive(false);

        isAnim = false;

        MainUI.Instance.LanguageUI.ShowAnim();
    }

    public override bool IsShow
    {
        get { return isShow; }
    }

    public bool IsAnim
    {
        get { return isAnim; }
    }

    public void FromLanguage()
    {
        // The object is activated first because a coroutine cannot start on an inactive
        // GameObject.
        gameObject.SetActive(true);
        StartCoroutine(FromLanguageEnum());
        isShow = true;
    }

    IEnumerator FromLanguageEnum()
    {
        isAnim = true;

        anim.Play("Option_FromLanguage");
        Init();

        // Play, Sample and Stop pose each item at the start of its show clip without running it.
        // This holds the items in their starting pose during the 0.4 s wait.
        for (int i = 0; i < OptionItems.Count; ++i)
        {
            OptionItems[i].Play("OptionItem_Show");
            OptionItems[i].Sample();
            OptionItems[i].Stop();
        }

        // Gives the panel clip time to play before the items start appearing one by one.
        yield return new WaitForSeconds(0.4f);

        float totalTime = 0.3f;
        for (int i = 0; i < OptionItems.Count; ++i)
        {
            OptionItems[i].Play("OptionItem_Show");
            yield return new WaitForSeconds(totalTime / OptionItems.Count);
        }

        isAnim = false;
    }

    public override void ShowAnim()
    {
        if (isAnim)
        {
            return;
        }

        // Only starts the entry when the panel is hidden. A second call while it is shown does
        // nothing.
        if (!IsShow)
        {
            gameObject.SetActive(true);
            StartCoroutine(ShowAnimEnum());
            isShow = true;
        }
    }

    IEnumerator ShowAnimEnum()
    {
        isAnim = true;

        anim.Play("Option_Show");
        Init();

        for (int i = 0; i < OptionItems.Count; ++i)
        {
            OptionItems[i].Play("OptionItem_Show");
            OptionItems[i].Sample();
            OptionItems[i].Stop();
        }

        yield return new WaitForSeconds(0.4f);

        float totalTime = 0.3f;
        for (int i = 0; i < OptionItems.Count; ++i)
        {
            OptionItems[i].Play("OptionItem_Show");
            yield return new WaitForSeconds(totalTime / OptionItems.Count);
        }

        isAnim = false;
    }

    public override void HideAnim()
    {
        if (isAnim)
        {
            return;
        }

        // Hiding only happens from the shown state. isShow flips at once, before the coroutine
        // finishes.
        if (IsShow)
        {
            StartCoroutine(HideAnimEnum());
            isShow = false;
        }
    }

    IEnumerator HideAnimEnum()
    {
        isAnim = true;

        float totalTime = 0.3f;
        for (int i = OptionItems.Count - 1; i >= 0; --i)
        {
            OptionItems[i].Play("OptionItem_Hide");

            yield return new WaitForSeconds(totalTime / OptionItems.Count);
        }

        anim.Play("Option_Hide");
        while(anim.isPlaying)
        {
            yield return null;
        }

        gameObject.SetActive(false);

        isAnim = false;
    }
}
