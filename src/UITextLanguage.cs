using UnityEngine;
using TMPro;

/// <summary>
/// On a TMP text whose words come from the language sheet: its text and font follow
/// LanguageManager's language.
/// </summary>
public class UITextLanguage : MonoBehaviour
{
    public string key;
    public FontType fontType;

    void Start()
    {
        LanguageManager.Instance.RegisterText(this);
        ChangeLanguage();
    }

    void OnDestroy()
    {
        if (LanguageManager.Instance != null)
        {
            LanguageManager.Instance.UnRegisterText(this);
        }
    }

    public void ChangeLanguage()
    {
        TMP_Text text = GetComponent<TMP_Text>();
        text.text = LanguageManager.Instance.GetText(key);
        text.font = LanguageManager.Instance.GetFontAsset(fontType);
    }
}
