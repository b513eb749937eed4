using System;
using UnityEngine;

/// <summary>
/// The daily puzzle's state: whether it is open and still playable today, the player's best time
/// of the day and the world ranking that the server computes from every player's records.
/// Scores are hundredths of a second, lower is better; DailyPuzzleScoreMax means no record.
/// </summary>
public static class DailyPuzzleManager
{
    static readonly string DailyScoreKeyFormat = "DAILY_SCORE_{0}";
    static readonly string DailyClearTotalKey = "DAILY_CLEAR_TOTAL";

    // A puzzle whose best solution takes this many moves or more is Hard.
    static readonly int HardMoveCut = 10;

    static readonly string ShareTextKey = "DAILY_SHARE_TEXT";

    // 100 minutes in hundredths of a second; a slower time is kept as no record.
    public static int DailyPuzzleScoreMax { get { return 100 * 60 * 100; } }

    // Three stages with three stars, or every stage of THE EARTH with one.
    public static int DailyPuzzleOpenStarCut { get { return 9; } }

    static int score;
    static int rank;
    static int firstScore;
    static int worldAverage;
    static int clearCount;
    static int totalCount;

    public static int Score { get { return score; } }
    public static int LastScore { get; private set; }
    public static int Rank { get { return rank; } }
    public static int FirstScore { get { return firstScore; } }
    public static int WorldAverage { get { return worldAverage; } }
    public static int ClearCount { get { return clearCount; } }
    public static int TotalCount { get { return totalCount; } }

    public static event Action ScoreChanged;
    public static event Action RankChanged;
    public static event Action TotalCountChanged;
    public static event Action WorldAverageChanged;
    public static event Action FirstScoreChanged;
    public static event Action ClearCountChanged;

    /// <summary>
    /// The share of this day's clears at or better than the player's, rounded up: rank 1 of 20 is
    /// 5%. "-" without a rank.
    /// </summary>
    public static string PercentText
    {
        get
        {
            if (rank <= 0 || clearCount <= 0)
                return "-";

            return string.Format("{0}%", Mathf.CeilToInt(rank * 100f / clearCount));
        }
    }

    static string TodayStr
    {
        get { return TimeManager.Instance.SynchronizedTime.ToString("yyyyMMdd"); }
    }

    public static bool IsDailyPuzzleOpen
    {
        get
        {
            int star = 0;
            foreach (StageSet set in StageManager.Instance.Sets)
            {
                star += StageManager.Instance.GetStarCount(set);
            }
            return star >= DailyPuzzleOpenStarCut;
        }
    }

    public static bool DailyPuzzleOpenNow { get; set; }

    /// <summary>
    /// Today's puzzle has been started: a board was left or it was played out.
    /// </summary>
    public static bool DailyPuzzleVisit
    {
        get
        {
            string today = TodayStr;
            return StageManager.DailyPuzzlePlayCount(today) > 0 || !string.IsNullOrEmpty(StageManager.DailyPuzzleRemainStage(today));
        }
    }

    /// <summary>
    /// Today's puzzle has not been cleared yet (or a reset gave it back).
    /// </summary>
    public static bool DailyPuzzlePossible
    {
        get { return StageManager.DailyPuzzlePlayCount(TodayStr) <= 0; }
    }

    public static void Init()
    {
        LoadScore();
        LastScore = score;
        TimeManager.Instance.AddSyncAfterDelegate((time) =>
        {
            // The date may have been taken from the device clock before the sync.
            LoadScore();
            LastScore = score;
            UpdateRank(time.DayOfWeek, time.ToString("yyyyMMdd"), null, null);
        });
    }

    /// <summary>
    /// A new day: today's score and the ranking start empty, then the server is asked for the new
    /// day's numbers.
    /// </summary>
    public static void Reset()
    {
        LoadScore();
        LastScore = score;
        SetRank(0, 0, 0, 0, 0);

        DateTime now = TimeManager.Instance.SynchronizedTime;
        UpdateRank(now.DayOfWeek, now.ToString("yyyyMMdd"), null, null);
    }

    static void LoadScore()
    {
        score = PlayerPrefs.GetInt(string.Format(DailyScoreKeyFormat, TodayStr), DailyPuzzleScoreMax);
        ScoreChanged?.Invoke();
    }

    public static void ClearDailyPuzzle(string dateStr)
    {
        StageManager.SetDailyPuzzlePlayCount(dateStr, StageManager.DailyPuzzlePlayCount(dateStr) + 1);
        PlayerPrefs.SetInt(DailyClearTotalKey, PlayerPrefs.GetInt(DailyClearTotalKey, 0) + 1);
    }

    public static int TimeToScore(float time)
    {
        int s = Mathf.FloorToInt(time * 100f);
        return Mathf.Clamp(s, 0, DailyPuzzleScoreMax);
    }

    /// <summary>
    /// "mm:ss" with the hundredths in a smaller font, e.g. 8345 → "01:23&lt;size=30&gt;.45&lt;/size&gt;".
    /// </summary>
    public static string ScoreToTimeStr(int score, float smallFontSize)
    {
        int minutes = score / 6000;
        int seconds = score / 100 % 60;
        int hundredths = score % 100;
        return string.Format("{0:00}:{1:00}<size={3}>.{2:00}</size>", minutes, seconds, hundredths, (int)smallFontSize);
    }

    public static StageSetDifficulty GetDifficulty(int move)
    {
        return move >= HardMoveCut ? StageSetDifficulty.Hard : StageSetDifficulty.Normal;
    }

    /// <summary>
    /// Keeps the better of the day's score and this one, sends it as the player's record of that
    /// day, then asks the server for the day's ranking. LastScore keeps the best before this clear.
    /// </summary>
    public static void SendRankAndUpdateRank(DayOfWeek dayOfWeek, int newScore, Action successDel, Action failDel)
    {
        DateTime now = TimeManager.Instance.SynchronizedTime;
        // The latest date with that day of the week: today, or a puzzle started before midnight.
        string dateStr = now.AddDays(-(((int)now.DayOfWeek - (int)dayOfWeek + 7) % 7)).ToString("yyyyMMdd");

        LastScore = score;
        if (newScore > 0 && newScore < DailyPuzzleScoreMax && (score <= 0 || score >= DailyPuzzleScoreMax || newScore < score))
        {
            score = newScore;
            PlayerPrefs.SetInt(string.Format(DailyScoreKeyFormat, dateStr), score);
            ScoreChanged?.Invoke();
        }

        pDailyRecord record = new pDailyRecord();
        record.UserId = UserData.UserId;
        record.DayOfWeek = (int)dayOfWeek;
        record.DateStr = dateStr;
        record.Score = score;

        UserController.DailyRecord(record, (response) =>
        {
            UpdateRank(dayOfWeek, dateStr, successDel, failDel);
        }, (error) =>
        {
            Debug.Log("daily record send error : " + error);
            ShowErrorPopup(CommonPopupUI.ErrorFailSendRecordStrKey);
            failDel?.Invoke();
        });
    }

    static void UpdateRank(DayOfWeek dayOfWeek, string dateStr, Action successDel, Action failDel)
    {
        pDailyRank param = new pDailyRank();
        param.UserId = UserData.UserId;
        param.DayOfWeek = (int)dayOfWeek;
        param.DateStr = dateStr;

        UserController.DailyRank(param, (response) =>
        {
            pDailyRank answer = JsonUtility.FromJson<pDailyRank>(response);
            SetRank(answer.Rank, answer.TotalCount, answer.ClearCount, answer.WorldAverage, answer.FirstScore);
            successDel?.Invoke();
        }, (error) =>
        {
            Debug.Log("daily rank update error : " + error);
            // Asked at start and on a new day without a clear to report: a failure stays silent.
            if (failDel == null)
                return;

            ShowErrorPopup(CommonPopupUI.ErrorFailSendUpdaterankStrKey);
            failDel();
        });
    }

    static void SetRank(int newRank, int newTotalCount, int newClearCount, int newWorldAverage, int newFirstScore)
    {
        Set(ref rank, newRank, RankChanged);
        Set(ref totalCount, newTotalCount, TotalCountChanged);
        Set(ref clearCount, newClearCount, ClearCountChanged);
        Set(ref worldAverage, newWorldAverage, WorldAverageChanged);
        Set(ref firstScore, newFirstScore, FirstScoreChanged);
    }

    static void Set(ref int field, int value, Action changed)
    {
        if (field == value)
            return;
        field = value;
        changed?.Invoke();
    }

    static void ShowErrorPopup(string strKey)
    {
        if (MainUI.Instance != null)
        {
            MainUI.Instance.CommonPopupUI.ShowPopup(LanguageManager.Instance.GetText(strKey));
        }
    }

    public static void CheckRecordAchievement()
    {
        int clears = PlayerPrefs.GetInt(DailyClearTotalKey, 0);
        if (clears >= 1)
            GameAchievementManager.SendAchievement(PlatformDependent.ACHIEVEMENT_DAILY_CLEAR_FIRST, 100f);
        if (clears >= 5)
            GameAchievementManager.SendAchievement(PlatformDependent.ACHIEVEMENT_DAILY_CLAER_5TH, 100f);
        if (clears >= 10)
            GameAchievementManager.SendAchievement(PlatformDependent.ACHIEVEMENT_DAILY_CLEAR_10TH, 100f);

        if (rank <= 0 || clearCount <= 0)
            return;

        if (rank == 1)
            GameAchievementManager.SendAchievement(PlatformDependent.ACHIEVEMENT_DAILY_1ST, 100f);

        float percent = rank * 100f / clearCount;
        if (percent <= 5f)
            GameAchievementManager.SendAchievement(PlatformDependent.ACHIEVEMENT_DAILY_5PERCENT, 100f);
        if (percent <= 10f)
            GameAchievementManager.SendAchievement(PlatformDependent.ACHIEVEMENT_DAILY_10PERCENT, 100f);
    }

    public static void ShareGIF(string str_toast, string str_gameAnalytics)
    {
        StageInfo info = MainUI.Instance.Game.StageInfo;
        string dateStr = TodayStr;
        int move = 0;
        if (info != null && info.mode == GameMode.Daily)
        {
            dateStr = info.dateStr;
            move = info.stage.move;
        }

        GifManager.Instance.ShareGIF(string.Format(RushHourHelper.DailyGifFilenameFormat, dateStr), LanguageManager.Instance.GetText(ShareTextKey));
        AnalyticsManager.Instance.DailyShareEvent(dateStr, move, str_toast, str_gameAnalytics);
        GameAchievementManager.SendAchievement(PlatformDependent.ACHIEVEMENT_DAILY_SHARE, 100f);
    }
}
