/*
 * Keeps a two-level graphics setting in PlayerPrefs and applies it through GameManager effect
 * toggles and Unity's quality level. Init reads the saved value and routes it through SetQuality,
 * which also reports the choice to analytics.
 */
using UnityEngine;

public class QualityManager
{
    private static readonly string prefs_key = "QUALITY_LEVEL";
	#region Quality
	public enum Quality
    {
        Low = 0,
        High
    }

    private static Quality quality;
    public static Quality QualityLevel
    {
        get
        {
            return quality;
        }
        set
        {
            quality = value;
            // Every assignment is written to PlayerPrefs, so SetQuality persists the choice as a
            // side effect.
            PlayerPrefs.SetInt(prefs_key, (int)value);
        }
    }
    #endregion

    #region Quality
    /// <summary>
    /// Any saved value of 1 or more maps to High, and anything else maps to Low. For example, a
    /// stored 2 gives High and a missing key gives 0, which gives Low.
    /// </summary>
    public static void Init()
    {
        int saved_level = PlayerPrefs.GetInt(prefs_key, 0);

        //초기 퀄리티 설정 Low
        quality = Quality.Low;

        //저장된 설정 적용
        if (saved_level >= 1)
            quality = Quality.High;

        SetQuality(quality);
    }

    public static void SetQuality(Quality q)
    {
        QualityLevel = q;
        if (q == Quality.Low)
        {
            GameManager.Instance.SetAOEnable(false);
            GameManager.Instance.SetBloomEnable(false);
            GameManager.Instance.SetAAEnable(false);
            // Low casts the enum, giving Unity quality index 0. High uses index 2 rather than the
            // enum's value of 1.
            QualitySettings.SetQualityLevel((int)q);
        }
        else if (q == Quality.High)
        {
            GameManager.Instance.SetAOEnable(true);
            GameManager.Instance.SetBloomEnable(true);
            GameManager.Instance.SetAAEnable(true);
            QualitySettings.SetQualityLevel(2);
        }
        // Reports the lowercased enum name, "low" or "high", as the "graphic" user property.
        AnalyticsManager.Instance.Firebase_UserProperties("graphic", q.ToString().ToLower());
    }
	#endregion
    /// <summary>
    /// Returns 1 for Low and 2 for High.
    /// </summary>
    public static int AntialiasingLevel
    {
        get
        {
			if(quality == Quality.Low)
			{
                return 1;
            }
			else
			{
                return 2;
            }
        }
    }
}
