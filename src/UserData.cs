using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's records and counts. Load creates Instance, so it is null until the game has
/// started. Every change is saved through UserDataSaveLoad, locally and to the cloud slot.
/// </summary>
public class UserData
{
    /// <summary>
    /// One stage's record, keyed by StageAsset.name. move is the fewest moves of a clear, 0 while
    /// the stage has no clear.
    /// </summary>
    [Serializable]
    public class StageRecord
    {
        public string name;
        public bool clear;
        public int move;
        public bool played;
    }

    /// <summary>
    /// Everything UserData keeps, as one JSON object. Times are DateTime ticks of the synchronized
    /// clock, 0 when unset.
    /// </summary>
    [Serializable]
    public class SaveData
    {
        public List<StageRecord> stages = new List<StageRecord>();
        public int tutorialStep;
        public int hintCount;
        public int undoCount;
        public long hintZeroTime;
        public long undoZeroTime;
        public int firstDailyState;
        /// <summary>
        /// Rows opened by an ad, each named by the first stage of its row.
        /// </summary>
        public List<string> adRows = new List<string>();
        public RewardBox rewardBox = new RewardBox();
    }

    private static readonly string UserIdKey = "USER_ID";

    /// <summary>
    /// What a new player starts with, and what a refill gives back.
    /// </summary>
    private static readonly int InitialHintCount = 3;
    private static readonly int InitialUndoCount = 3;

    private static readonly float hintGiveTimeSec = 30 * 60f;
    private static readonly float undoGiveTimeSec = 10 * 60f;

    private static UserData instance;
    public static UserData Instance { get { return instance; } }

    private SaveData data;
    private Dictionary<string, StageRecord> records = new Dictionary<string, StageRecord>();

    public static void Load()
    {
        UserData userData = new UserData();

        string json = UserDataSaveLoad.Load();
        if (string.IsNullOrEmpty(json))
        {
            userData.data = new SaveData();
            userData.data.hintCount = InitialHintCount;
            userData.data.undoCount = InitialUndoCount;
            userData.data.firstDailyState = (int)FirstDailyState.Not_Shown;
            userData.data.rewardBox.lastOpenTime = TimeManager.Instance.SynchronizedTime.Ticks;
            userData.Save();
        }
        else
        {
            userData.data = JsonUtility.FromJson<SaveData>(json);
        }
        userData.data.rewardBox.SetOwner(userData);
        for (int i = 0; i < userData.data.stages.Count; i++)
        {
            userData.records[userData.data.stages[i].name] = userData.data.stages[i];
        }

        instance = userData;
    }

    private StageRecord GetRecord(string stageName, bool create)
    {
        StageRecord record;
        if (records.TryGetValue(stageName, out record))
        {
            return record;
        }
        if (!create)
        {
            return null;
        }
        record = new StageRecord();
        record.name = stageName;
        data.stages.Add(record);
        records.Add(stageName, record);
        return record;
    }

    private void Save()
    {
        UserDataSaveLoad.Save(JsonUtility.ToJson(data));
    }

    public static string UserId
    {
        get
        {
            string id = PlayerPrefs.GetString(UserIdKey, string.Empty);
            if (string.IsNullOrEmpty(id))
            {
                id = Guid.NewGuid().ToString("N");
                PlayerPrefs.SetString(UserIdKey, id);
                PlayerPrefs.Save();
            }
            return id;
        }
    }

    public static float HintGiveTimeSec { get { return hintGiveTimeSec; } }
    public static float UndoGiveTimeSec { get { return undoGiveTimeSec; } }

    #region Stage records

    public int TotalClear
    {
        get
        {
            int count = 0;
            for (int i = 0; i < data.stages.Count; i++)
            {
                if (data.stages[i].clear)
                {
                    count++;
                }
            }
            return count;
        }
    }

    private int TotalStar
    {
        get
        {
            int star = 0;
            for (int i = 0; i < data.stages.Count; i++)
            {
                star += StageManager.Instance.GetStar(data.stages[i].name, data.stages[i].move);
            }
            return star;
        }
    }

    public int LevelForAnalytics { get { return TotalClear; } }

    /// <summary>
    /// The average stars of the cleared stages in half-star steps, e.g. "2.5"; "0.0" before any
    /// clear.
    /// </summary>
    public string AverageStarTier
    {
        get
        {
            int clear = TotalClear;
            if (clear == 0)
            {
                return "0.0";
            }
            float average = (float)TotalStar / clear;
            float tier = Mathf.Floor(average * 2f) / 2f;
            return tier.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public int TutorialStep { get { return data.tutorialStep; } }

    public void SetTutorialStep(int step)
    {
        data.tutorialStep = step;
        Save();
    }

    public int GetChallengeMove(string stageName)
    {
        StageRecord record = GetRecord(stageName, false);
        return record != null ? record.move : 0;
    }

    public bool GetStageClear(string stageName)
    {
        StageRecord record = GetRecord(stageName, false);
        return record != null && record.clear;
    }

    public bool IsStagePlayed(string stageName)
    {
        StageRecord record = GetRecord(stageName, false);
        return record != null && record.played;
    }

    public void PlayStage(string stageName)
    {
        StageRecord record = GetRecord(stageName, true);
        if (record.played)
        {
            return;
        }
        record.played = true;
        Save();
    }

    /// <summary>
    /// Keeps the fewest moves, then sends the clear count and the stars to the leaderboards.
    /// </summary>
    public void ClearChallenge(string stageName, int moveCount)
    {
        StageRecord record = GetRecord(stageName, true);
        record.clear = true;
        record.played = true;
        if (record.move <= 0 || moveCount < record.move)
        {
            record.move = moveCount;
        }
        Save();

        PlatformDependent.SendLeaderBoard(TotalClear, PlatformDependent.BASIC_CLEAR_BOARD);
        PlatformDependent.SendLeaderBoard(TotalStar, PlatformDependent.CHALLENGE_STAR_BOARD);
    }

    private static string AdRowName(StageSet stageSet, int stageIdx)
    {
        int rowFirst = stageIdx / StageManager.StageInRow * StageManager.StageInRow;
        return stageSet.stages[rowFirst].name;
    }

    /// <summary>
    /// True when the row of stageIdx (StageManager.StageInRow stages) was opened by an ad.
    /// </summary>
    public bool IsShowStageAd(StageSet stageSet, int stageIdx)
    {
        return data.adRows.Contains(AdRowName(stageSet, stageIdx));
    }

    public void ShowStageAd(StageSet stageSet, int stageIdx)
    {
        string row = AdRowName(stageSet, stageIdx);
        if (data.adRows.Contains(row))
        {
            return;
        }
        data.adRows.Add(row);
        Save();
    }

    #endregion

    #region Hint and undo

    public int HintCount { get { return data.hintCount; } }
    public int UndoCount { get { return data.undoCount; } }

    public bool HasHintZeroTime { get { return data.hintZeroTime > 0; } }
    public DateTime HintZeroTime { get { return new DateTime(data.hintZeroTime); } }
    public bool HasUndoZeroTime { get { return data.undoZeroTime > 0; } }
    public DateTime UndoZeroTime { get { return new DateTime(data.undoZeroTime); } }

    /// <summary>
    /// The time the count reaches 0 starts the refill period.
    /// </summary>
    public void UseHint()
    {
        if (GameIAPManager.IsHintFree)
        {
            return;
        }
        if (data.hintCount > 0)
        {
            data.hintCount--;
            if (data.hintCount == 0)
            {
                data.hintZeroTime = TimeManager.Instance.SynchronizedTime.Ticks;
            }
            Save();
        }
    }

    public void UseUndo()
    {
        if (GameIAPManager.IsUndoFree)
        {
            return;
        }
        if (data.undoCount > 0)
        {
            data.undoCount--;
            if (data.undoCount == 0)
            {
                data.undoZeroTime = TimeManager.Instance.SynchronizedTime.Ticks;
            }
            Save();
        }
    }

    public void CheckRefillHint()
    {
        if (data.hintCount > 0 || !HasHintZeroTime)
        {
            return;
        }
        if (TimeManager.Instance.SynchronizedTime - HintZeroTime >= TimeSpan.FromSeconds(HintGiveTimeSec))
        {
            data.hintCount = InitialHintCount;
            data.hintZeroTime = 0;
            Save();
        }
    }

    public void CheckRefillUndo()
    {
        if (data.undoCount > 0 || !HasUndoZeroTime)
        {
            return;
        }
        if (TimeManager.Instance.SynchronizedTime - UndoZeroTime >= TimeSpan.FromSeconds(UndoGiveTimeSec))
        {
            data.undoCount = InitialUndoCount;
            data.undoZeroTime = 0;
            Save();
        }
    }

    /// <summary>
    /// Adds what the gift box gave; a count above 0 has no refill waiting.
    /// </summary>
    public void AddHintUndo(int hint, int undo)
    {
        data.hintCount += hint;
        data.undoCount += undo;
        if (data.hintCount > 0)
        {
            data.hintZeroTime = 0;
        }
        if (data.undoCount > 0)
        {
            data.undoZeroTime = 0;
        }
        Save();
    }

    #endregion

    #region Daily

    public FirstDailyState FirstDailyState { get { return (FirstDailyState)data.firstDailyState; } }

    public void SetDaliyFirstState(FirstDailyState state)
    {
        data.firstDailyState = (int)state;
        Save();
        AnalyticsManager.Instance.SetFirstDailyState(state);
    }

    /// <summary>
    /// The reward of the reset ad: that date's puzzle can be played again from a fresh board.
    /// </summary>
    public void GetDailyReset(string dateStr)
    {
        StageManager.SetDailyPuzzlePlayCount(dateStr, 0);
        StageManager.SaveDailyPuzzleRemainStage(dateStr, string.Empty);
    }

    #endregion

    public RewardBox RewardBox { get { return data.rewardBox; } }

    /// <summary>
    /// Merges the cloud copy into this device's data: the best of each record (clears kept, the
    /// fewest moves, the furthest tutorial step and first-daily state, every ad-opened row). The
    /// hint and undo counts and the gift box stay this device's.
    /// </summary>
    public void MergeData(string cloudData)
    {
        // An empty slot (the first device of this player) gets this device's data.
        if (string.IsNullOrEmpty(cloudData))
        {
            Save();
            return;
        }
        SaveData other = JsonUtility.FromJson<SaveData>(cloudData);

        for (int i = 0; i < other.stages.Count; i++)
        {
            StageRecord from = other.stages[i];
            StageRecord record = GetRecord(from.name, true);
            record.clear = record.clear || from.clear;
            record.played = record.played || from.played;
            if (from.move > 0 && (record.move <= 0 || from.move < record.move))
            {
                record.move = from.move;
            }
        }

        data.tutorialStep = Mathf.Max(data.tutorialStep, other.tutorialStep);
        data.firstDailyState = Mathf.Max(data.firstDailyState, other.firstDailyState);

        for (int i = 0; i < other.adRows.Count; i++)
        {
            if (!data.adRows.Contains(other.adRows[i]))
            {
                data.adRows.Add(other.adRows[i]);
            }
        }

        Save();
    }

    public void TimeSync()
    {
        CheckRefillHint();
        CheckRefillUndo();
    }
}
