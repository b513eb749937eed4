using System.Collections;
using UnityEngine;

/// <summary>
/// The language page of the options. Picking a language changes the registered texts and the
/// title; then, as on back, the page goes back to the options.
/// </summary>
public class LanguageUI : BaseUI
{
    public ButtonUI ENButton;
    public ButtonUI KOButton;
    // Marks the language in use.
    public GameObject ENCheck;
    public GameObject KOCheck;

    bool isShow = false;

    public override bool IsShow { get { return isShow; } }
    public bool IsAnim { get { return animation && animation.isPlaying; } }

    void Start()
    {
        ENButton.SetDel(() => OnClickedLanguage(Language.EN));
        KOButton.SetDel(() => OnClickedLanguage(Language.KO));
    }

    void OnClickedLanguage(Language lan)
    {
        LanguageManager.Instance.ChangeLanguage(lan);
        MainUI.Instance.UpdateTitleText();
        HideAnim();
    }

    public override void ShowAnim()
    {
        base.ShowAnim();
        isShow = true;
        ENButton.button.gameObject.SetActive(true);
        KOButton.button.gameObject.SetActive(true);
        ENCheck.SetActive(LanguageManager.Instance.Language == Language.EN);
        KOCheck.SetActive(LanguageManager.Instance.Language == Language.KO);
    }

    public override void HideAnim()
    {
        if (!isShow || IsAnim)
        {
            return;
        }
        isShow = false;
        StartCoroutine(HideAnimEnum());
    }

    // The options come back once this page's hide clip has played.
    IEnumerator HideAnimEnum()
    {
        InitAnim();
        if (animation && !string.IsNullOrEmpty(hideAnimName))
        {
            animation.Play(hideAnimName);
            while (animation.isPlaying)
            {
                yield return null;
            }
        }
        MainUI.Instance.OptionUI.FromLanguage();
        gameObject.SetActive(false);
    }
}
