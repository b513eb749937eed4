using System;
using System.Globalization;

/// <summary>
/// Which stage is being played: its mode, set, index and assets. SetName is the set's shownName,
/// which StageManager.GetStageSet looks up.
/// </summary>
public class StageInfo
{
    public GameMode mode;
    public string SetName;
    public int StageIdx;
    public StageAsset stage;
    public StageSkin skin;
    /// <summary>
    /// The set's analytics key; callers add the stage number themselves ("{key}/{idx+1:000}").
    /// </summary>
    public string analyticsKey;
    /// <summary>
    /// Daily puzzles only: the date as "yyyyMMdd".
    /// </summary>
    public string dateStr;
    public DateTime dailyPuzzleDateTime;

    /// <summary>
    /// Null when the set is null or idx is outside it, which callers read as "no such stage".
    /// </summary>
    public static StageInfo CreateStageInfo(StageSet set, int idx)
    {
        if (set == null || idx < 0 || idx >= set.stages.Count)
        {
            return null;
        }
        StageInfo info = new StageInfo();
        info.mode = GameMode.Main;
        info.SetName = set.shownName;
        info.StageIdx = idx;
        info.stage = set.stages[idx];
        info.skin = StageManager.GetSkin(set, idx);
        info.analyticsKey = set.analyticsKey;
        return info;
    }

    public static StageInfo CreateTutorialStageInfo(int idx)
    {
        if (idx < 0 || idx >= StageManager.Instance.TutorialMax)
        {
            return null;
        }
        StageInfo info = new StageInfo();
        info.mode = GameMode.Tutorial;
        info.SetName = StageManager.TutorialSetName;
        info.StageIdx = idx;
        info.stage = StageManager.Instance.GetTutorialStage(idx);
        info.skin = StageManager.Instance.GetTutorialSkin(idx);
        info.analyticsKey = StageManager.Instance.TutorialSet.analyticsKey;
        return info;
    }

    /// <summary>
    /// The stage is picked from the daily set by the date string, so every player gets the same
    /// puzzle on the same date.
    /// </summary>
    public static StageInfo CreateDailyStageInfo(string dateStr)
    {
        StageInfo info = new StageInfo();
        info.mode = GameMode.Daily;
        info.SetName = StageManager.DailyPuzzleSetName;
        info.StageIdx = StageManager.Instance.IdxForDailyPuzzle(dateStr);
        info.stage = StageManager.Instance.GetDailyPuzzleStage(dateStr);
        info.skin = StageManager.Instance.GetDailyPuzzleSkin(dateStr);
        info.analyticsKey = StageManager.Instance.DailyPuzzleSet.analyticsKey;
        info.dateStr = dateStr;
        info.dailyPuzzleDateTime = DateTime.ParseExact(dateStr, "yyyyMMdd", CultureInfo.InvariantCulture);
        return info;
    }

    /// <summary>
    /// The localized set name followed by the stage number, e.g. "THE EARTH 3"; the daily puzzle
    /// shows its set name alone.
    /// </summary>
    public string GetTitleStr()
    {
        StageSet set;
        if (mode == GameMode.Tutorial)
        {
            set = StageManager.Instance.TutorialSet;
        }
        else if (mode == GameMode.Daily)
        {
            return LanguageManager.Instance.GetText(StageManager.Instance.DailyPuzzleSet.languageKey);
        }
        else
        {
            set = StageManager.Instance.GetStageSet(SetName);
        }
        return string.Format("{0} {1}", LanguageManager.Instance.GetText(set.languageKey), StageIdx + 1);
    }
}
