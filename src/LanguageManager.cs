/*
 * Localises text and fonts for eleven languages. Strings come from a sheet-backed table of
 * LanguageDataEntry rows, one column per language, looked up by key for the current Language. On
 * Awake the current language is restored from PlayerPrefs, or on first run guessed from the system
 * language. ChangeLanguage saves the choice, refreshes every registered UITextLanguage and raises
 * LanguageChangeEvent. Fonts are chosen from one FontSet per language.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// Order matters: LanguageManager.Init loops from 0 to JA, so JA must stay the last member for
/// every value to be found, and saved choices are stored by member name.
/// </summary>
public enum Language
{
    EN,
    KO,
    ZH_CHS,    
    ZH_CHT,    
    ES,        
    PT,        
    RU,        
    DE,           
    AR_XA,        
    FR,
    JA
}

/// <summary>
/// One row of the language table: a key plus one string per Language member; each private field is
/// serialized so Unity stores it, and the matching property exposes it.
/// </summary>
[System.Serializable]
public class LanguageDataEntry : GSheetDataEntry
{
    [SerializeField]
    private string _key;

    [SerializeField]
    private string _en;

    [SerializeField]
    private string _ko;

    [SerializeField]
    private string _zhchs;

    [SerializeField]
    private string _zhcht;

    [SerializeField]
    private string _es;

    [SerializeField]
    private string _pt;

    [SerializeField]
    private string _ru;

    [SerializeField]
    private string _de;

    [SerializeField]
    private string _arxa;

    [SerializeField]
    private string _fr;

    [SerializeField]
    private string _ja;

    public string key { get { return _key; } set { _key = value; } }
    public string en { get { return _en; } set { _en = value; } }
    public string ko { get { return _ko; } set { _ko = value; } }
    public string zhchs { get { return _zhchs; } set { _zhchs = value; } }
    public string zhcht { get { return _zhcht; } set { _zhcht = value; } }
    public string es { get { return _es; } set { _es = value; } }
    public string pt { get { return _pt; } set { _pt = value; } }
    public string ru { get { return _ru; } set { _ru = value; } }
    public string de { get { return _de; } set { _de = value; } }
    public string arXA { get { return _arxa; } set { _arxa = value; } }
    public string fr { get { return _fr; } set { _fr = value; } }
    public string ja { get { return _ja; } set { _ja = value; } }
}

/// <summary>
/// Sheet table type whose data list is what GetText scans.
/// </summary>
public class LanguageData : GSheetData<LanguageDataEntry>
{

}

[System.Serializable]
public class LanguageSize
{
    public Language lan;
    public int size;
}

[System.Serializable]
public class LanguageReplace
{
    public Language lan; // From Language
    public Language targetLan; // To Language
}

[System.Serializable]
public class FontSet
{
    /// <summary>
    /// Per-language pair of TextMeshPro fonts, picked by FontType.
    /// </summary>
    public TMP_FontAsset FontBasic;
    public TMP_FontAsset FontBold;
}

public class LanguageManager : MonoBehaviour
{
    /// <summary>
    /// Defaults to EN, the enum's zero value, until Init assigns it.
    /// </summary>
    public Language Language { get; private set; }

    public static LanguageManager Instance { get; private set; }

    public LanguageData data;

    public FontSet FontSet_EN;

    public FontSet FontSet_KO;

    public FontSet FontSet_ZH_CHS;
    public FontSet FontSet_ZH_CHT;
    public FontSet FontSet_ES;
    public FontSet FontSet_PT;
    public FontSet FontSet_RU;
    public FontSet FontSet_DE;
    public FontSet FontSet_AR_XA;
    public FontSet FontSet_FR;
    public FontSet FontSet_JA;

    /// <summary>
    /// PlayerPrefs key under which the chosen language is stored as its enum name, such as "KO".
    /// </summary>
    private static readonly string SELECTED_LANGUAGE_KEY = "SELECTED_LANGUAGE";

    /// <summary>
    /// UI texts to refresh on a language change; duplicates are allowed, so a text registered twice
    /// is refreshed twice.
    /// </summary>
    System.Collections.Generic.List<UITextLanguage> registeredTexts = new System.Collections.Generic.List<UITextLanguage>();

    public System.Action LanguageChangeEvent;

    void Awake ()
    {
        // Init runs before Instance is set, so the language is already resolved once other code
        // can reach the instance.
        Init();

        Instance = this;
    }

    void OnDestroy ()
    {
        Instance = null;
    }

    void Init()
    {
        string key = PlayerPrefs.GetString(SELECTED_LANGUAGE_KEY, string.Empty);

        if (!string.IsNullOrEmpty(key))
        {
            // The saved name is compared with every member name; if none matches, Language keeps
            // its default EN.
            for (int i = 0; i < (int)Language.JA + 1; i++)
            {
                var lan = (Language)i;
                if(key == lan.ToString())
                {
                    Language = lan;
                }
            }
        }
        else
        {
            // With nothing saved, the system language picks the default; both generic Chinese and
            // Simplified Chinese map to ZH_CHS, and any unlisted system language stays EN. This
            // choice is not saved until ChangeLanguage runs.
            Language = Language.EN;

            if (Application.systemLanguage == SystemLanguage.Korean)
            {
                Language = Language.KO;
            }
            else if (Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.Chinese)
            {
                Language = Language.ZH_CHS;
            }
            else if (Application.systemLanguage == SystemLanguage.ChineseTraditional)
            {
                Language = Language.ZH_CHT;
            }
            else if (Application.systemLanguage == SystemLanguage.Spanish)
            {
                Language = Language.ES;
            }
            else if (Application.systemLanguage == SystemLanguage.Portuguese)
            {
                Language = Language.PT;
            }
            else if (Application.systemLanguage == SystemLanguage.Russian)
            {
                Language = Language.RU;
            }
            else if (Application.systemLanguage == SystemLanguage.German)
            {
                Language = Language.DE;
            }
            else if (Application.systemLanguage == SystemLanguage.Arabic)
            {
                Language = Language.AR_XA;
            }
            else if (Application.systemLanguage == SystemLanguage.French)
            {
                Language = Language.FR;
            }
            else if (Application.systemLanguage == SystemLanguage.Japanese)
            {
                Language = Language.JA;
            }
        }

        
    }

    public void RegisterText (UITextLanguage text)
    {
        registeredTexts.Add(text);
    }

    public void UnRegisterText(UITextLanguage text)
    {
        // Removes only the first matching entry.
        registeredTexts.Remove(text);
    }

    public void ChangeLanguage (Language lan)
    {
        // Choosing the current language returns early, so texts are not refreshed, nothing is
        // saved and no event fires.
        if (this.Language == lan)
            return;

        this.Language = lan;

        for (int i = 0; i < registeredTexts.Count; i++)
        {
            registeredTexts[i].ChangeLanguage();
        }

        // Texts are refreshed first, then the choice is saved, and only after that are
        // LanguageChangeEvent subscribers notified.
        PlayerPrefs.SetString(SELECTED_LANGUAGE_KEY, Language.ToString());

        if (LanguageChangeEvent != null)
        {
            LanguageChangeEvent();
        }
    }

    public string GetText (string key)
    {
        // Uses the current Language; with KO selected, GetText("PUSH_DAILY_TITLE") returns that
        // row's ko column.
        return GetText(Language, key);
    }

    public string GetText (Language lan, string key)
    {
        // Linear scan; the first entry with a matching key wins, and an unknown key gives an empty
        // string.
        for (int i = 0; i < data.data.Count; i++)
        {
            if (data.data[i].key == key)
            {
                return GetText(lan, data.data[i]);
            }
        }

        return string.Empty;
    }

    private string GetText (Language lan, LanguageDataEntry entry)
    {
        if (entry == null)
        {
            return string.Empty;
        }

        if (lan == Language.EN)
        {
            return entry.en;
        }
        else if (lan == Language.KO)
        {
            return entry.ko;
        }
        else if (lan == Language.ZH_CHS)
        {
            return entry.zhchs;
        }
        else if (lan == Language.ZH_CHT)
        {
            return entry.zhcht;
        } 
        else if (lan == Language.ES)
        {
            return entry.es;
        }
        else if (lan == Language.PT)
        {
            return entry.pt;
        }
        else if (lan == Language.RU)
        {
            return entry.ru;
        }
        else if (lan == Language.DE)
        {
            return entry.de;
        }
        else if (lan == Language.AR_XA)
        {
            return entry.arXA;
        }
        else if(lan == Language.FR)
        {
            return entry.fr;
        }
        else if (lan == Language.JA)
        {
            return entry.ja;
        }

        // A Language value with no branch gives an empty string.
        return string.Empty;
    }

    public TMP_FontAsset GetFontAsset(FontType type)
    {
        return GetFontAsset(type, Language);
    }

    /// <summary>
    /// Returns null when the language has no font set or when type is neither Basic nor Bold.
    /// </summary>
    public TMP_FontAsset GetFontAsset (FontType type, Language language)
    {
        var fontSet = GetFontSet(language);

        if(fontSet == null)
        {
            return null;
        }
        else
        {
            if (type == FontType.Basic)
            {
                return fontSet.FontBasic;
            }
            else if (type == FontType.Bold)
            {
                return fontSet.FontBold;
            }
        }

        return null;
    }

    private FontSet GetFontSet (Language lan)
    {
        if (lan == Language.EN)
        {
            return FontSet_EN;
        }
        else if (lan == Language.KO)
        {
            return FontSet_KO;
        }
        else if (lan == Language.ZH_CHS)
        {
            return FontSet_ZH_CHS;
        }
        else if (lan == Language.ZH_CHT)
        {
            return FontSet_ZH_CHT;
        }
        else if (lan == Language.ES)
        {
            return FontSet_ES;
        }
        else if (lan == Language.PT)
        {
            return FontSet_PT;
        }
        else if (lan == Language.RU)
        {
            return FontSet_RU;
        }
        else if (lan == Language.DE)
        {
            return FontSet_DE;
        }
        else if (lan == Language.AR_XA)
        {
            return FontSet_AR_XA;
        }
        else if (lan == Language.FR)
        {
            return FontSet_FR;
        }
        else if (lan == Language.JA)
        {
            return FontSet_JA;
        }

        return null;
    }
}
