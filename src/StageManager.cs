/*
 * Keeps the game's stage catalog as a singleton that survives scene loads. Start indexes the main
 * and legacy stage sets by stage name. Those indexes then serve star ratings and best move counts,
 * while sets and skins are found by shown name. Star ratings compare a recorded move count with a
 * stage's best move count and feed the progress ratios and achievement reports. Navigation picks
 * the next, neighbouring or current stage from the player's clear and move records, GetStageState
 * decides whether a stage is free or gated behind an ad, and the last stage and daily counters
 * live in PlayerPrefs.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageManager : MonoBehaviour
{
    /// <summary>
    /// Stages in the first FreeStageRowCount rows of StageInRow stages skip the ad gate, so
    /// FreeStageCount is 2 * 3 = 6 and indices 0 to 5 are Free in GetStageState.
    /// </summary>
    public static readonly int FreeStageRowCount = 2;
    public static readonly int StageInRow = 3;
    public static readonly string DailyPuzzleSetName = "DailyPuzzles";
    public static readonly string TutorialSetName = "Tutorial";

    private static StageManager instance;
    public static StageManager Instance {
        get {
            return instance;
        }
    }

    /// <summary>
    /// Each Awake overwrites the static reference and OnDestroy clears it, so Instance is null
    /// before any Awake and after destruction.
    /// </summary>
    void Awake() {
        instance = this;
        DontDestroyOnLoad (this.gameObject);
    }

    void OnDestroy() {
        instance = null;
    }

    public List<StageSet> stageSets;
    public List<StageSet> stageSetLegacy;
    public StageSet DailyPuzzleSet;
    public StageSet TutorialSet;

    public List<StageSet> Sets {
        get {
            return stageSets;
        }
    }

    /// <summary>
    /// Both maps key on StageAsset.name and stay empty until Start calls LoadStages, so lookups
    /// made earlier report every stage as missing; legacyStages serves only IsLegacyStage and
    /// GetLegacyStar.
    /// </summary>
    private Dictionary<string, StageAsset> stages = new Dictionary<string, StageAsset> ();
    private Dictionary<string, StageAsset> legacyStages = new Dictionary<string, StageAsset> ();

    void Start () {
        LoadStages ();
    }

    public static int FreeStageCount {
        get {
            return FreeStageRowCount * StageInRow;
        }
    }

    /// <summary>
    /// A repeated name is logged with its set and position, and the first asset under that name is
    /// kept.
    /// </summary>
    private void LoadStages() {
        for (int i = 0; i < stageSets.Count; i++) {
            for (int j = 0; j < stageSets [i].stages.Count; j++) {
                StageAsset stage = stageSets [i].stages [j];

                if (stages.ContainsKey (stage.name)) {
                    Debug.LogError ("duplicate stage exist : " + stage.name + "," + stageSets[i].name + "," + j + "," + stages.Count);
                } else {
                    stages.Add (stage.name, stage);
                } 
            }
        }

        for (int i = 0; i < stageSetLegacy.Count; i++) {
            for (int j = 0; j < stageSetLegacy [i].stages.Count; j++) {
                StageAsset stage = stageSetLegacy [i].stages [j];

                if (legacyStages.ContainsKey (stage.name)) {
                    Debug.LogError ("duplicate legacy stage exist : " + stage.name + "," + stageSetLegacy[i].name + "," + j + "," + legacyStages.Count);
                } else {
                    legacyStages.Add (stage.name, stage);
                } 
            }
        }
    }

    public bool HasStage(string key) {
        return stages.ContainsKey (key);
    }

    public bool IsLegacyStage(string key) {
        return legacyStages.ContainsKey (key);
    }

    public string newKeyFromLegacyKey(string legacy) {
        return string.Format ("{0}_v2", legacy);
    }

    /// <summary>
    /// Unknown keys give 0, the same rating as having no result.
    /// </summary>
    public int GetLegacyStar(string key, int move) {
        if (legacyStages.ContainsKey (key)) {
            return ChallengeStar (legacyStages [key].move, move);
        }
        return 0;
    }

    public int GetBestMove(string key) {
        if (stages.ContainsKey (key)) {
            return stages [key].move;
        }
        return 0;
    }

    public int GetStar(string key, int move) {
        if (stages.ContainsKey (key)) {
            return ChallengeStar (stages [key].move, move);
        }
        return 0;
    }

    /// <summary>
    /// Matches shownName, not the asset name; -1 means no set has that shown name.
    /// </summary>
    public int GetStageCount(string setName) {
        for (int i = 0; i < stageSets.Count; i++) {
            if (stageSets [i].shownName == setName) {
                return stageSets [i].stages.Count;
            }
        }
        return -1;
    }

    public static StageSkin GetSkin(StageSet stageSet, int idx) {
        if (stageSet == null) {
            return null;
        }

        if (stageSet.skins.Count == 0 || stageSet.skinRepeatCount == 0) {
            return null;
        }

        // Each skin covers skinRepeatCount consecutive indices and the list wraps: with repeat 3
        // and two skins, indices 0–2 get skin 0, 3–5 skin 1 and 6–8 skin 0 again. The checks above
        // return null before a division by zero.
        int skinIdx = (idx / stageSet.skinRepeatCount) % stageSet.skins.Count;
        return stageSet.skins [skinIdx];
    }

    public StageSet GetStageSet(string setName) {
        for (int i = 0; i < stageSets.Count; i++) {
            if (stageSets [i].shownName == setName) {
                return stageSets [i];
            }
        }
        return null;
    }

    /// <summary>
    /// For bestMove 10 this returns 10, 11 and ceil(15) + 1 = 16 for 3, 2 and 1 stars; 11 and 16
    /// are the smallest counts ChallengeStar rates 2 and 1. Other star values give 0.
    /// </summary>
    public static int GetMinMoveForStar(int star, int bestMove) {
        if (star == 3) {
            return bestMove;
        }
        if (star == 2) {
            return bestMove + 1;
        }
        if (star == 1) {
            return Mathf.CeilToInt (bestMove * 1.5f) + 1;
        }
        return 0;
    }

    /// <summary>
    /// A count of 0 or less means no result and gives 0 stars. With bestMove 10, counts up to 10
    /// give 3, 11 to ceil(15) = 15 give 2, and 16 or more give 1.
    /// </summary>
    public static int ChallengeStar(int bestMove, int move) {
        if (move <= 0) {
            return 0;
        }
        if (move <= bestMove) {
            return 3;
        }
        if (move <= Mathf.CeilToInt(bestMove * 1.5f)) {
            return 2;
        }
        return 1;
    }

    /// <summary>
    /// Rates the player's recorded challenge move for the stage; null info or stage gives 0.
    /// </summary>
    public static int ChallengeStar(StageInfo info) {
        if (info == null || info.stage == null) {
            return 0;
        }
        return ChallengeStar (info.stage.move, UserData.Instance.GetChallengeMove (info.stage.name));
    }

    /// <summary>
    /// Count and leftover stage get their own key per date string; missing keys read as 0 and as an
    /// empty string.
    /// </summary>
    public static int DailyPuzzlePlayCount(string dateStr) {
        return PlayerPrefs.GetInt (string.Format ("DAILY_COUNT_{0}", dateStr), 0);
    }

    public static void SetDailyPuzzlePlayCount(string dateStr, int count) {
        PlayerPrefs.SetInt (string.Format ("DAILY_COUNT_{0}", dateStr), count);
    }

    public static string DailyPuzzleRemainStage(string dateStr) {
        return PlayerPrefs.GetString (string.Format ("DAILY_REMAIN_{0}", dateStr), string.Empty);
    }

    public static void SaveDailyPuzzleRemainStage(string dateStr, string stage) {
        PlayerPrefs.SetString (string.Format ("DAILY_REMAIN_{0}", dateStr), stage);
    }

    /// <summary>
    /// The hash is built from the date string's characters, so a date maps to the same puzzle on
    /// every launch and platform. Throws if DailyPuzzleSet has no stages.
    /// </summary>
    public int IdxForDailyPuzzle(string dateStr) {
        int hash = 0;
        foreach (char c in dateStr) hash = hash * 31 + c;
        // Abs keeps the remainder usable as an index: a hash of -7 with 5 stages gives 7 % 5 = 2.
        return Mathf.Abs (hash) % DailyPuzzleSet.stages.Count;
    }

    /// <summary>
    /// Stage and skin both come from IdxForDailyPuzzle, so a date's puzzle and skin stay paired.
    /// </summary>
    public StageAsset GetDailyPuzzleStage(string dateStr) {
        int idx = IdxForDailyPuzzle (dateStr);
        return DailyPuzzleSet.stages [idx];
    }

    public StageSkin GetDailyPuzzleSkin(string dateStr) {
        int idx = IdxForDailyPuzzle (dateStr);
        return StageManager.GetSkin (DailyPuzzleSet, idx);
    }

    /// <summary>
    /// idx must lie in 0 to TutorialMax - 1; the List indexer throws otherwise.
    /// </summary>
    public StageAsset GetTutorialStage(int idx) {
        return TutorialSet.stages [idx];
    }

    public StageSkin GetTutorialSkin(int idx) {
        return StageManager.GetSkin (TutorialSet, idx);
    }

    public int TutorialMax {
        get {
            return TutorialSet.stages.Count;
        }
    }

    /// <summary>
    /// Only Main mode has neighbours; the set is found by shown name and the index is passed on
    /// without a bounds check, e.g. StageIdx 0 gives -1.
    /// </summary>
    public StageInfo LeftStage(StageInfo current) {
        if (current == null) {
            return null;
        }
        if (current.mode != GameMode.Main) {
            return null;
        }
        StageSet set = GetStageSet (current.SetName);
        return StageInfo.CreateStageInfo (set, current.StageIdx - 1);        
    }

    /// <summary>
    /// Same as LeftStage, with StageIdx + 1.
    /// </summary>
    public StageInfo RightStage(StageInfo current) {
        if (current == null) {
            return null;
        }
        if (current.mode != GameMode.Main) {
            return null;
        }
        StageSet set = GetStageSet (current.SetName);
        return StageInfo.CreateStageInfo (set, current.StageIdx + 1);
    }

    /// <summary>
    /// Tutorial mode advances through the tutorial and, after its last stage, goes to the first
    /// stage of the first main set. Main mode prefers the first later stage not yet cleared, then
    /// the first later stage whose recorded move count is above its best, then the next index, and
    /// returns null at the set's end. Other modes return null.
    /// </summary>
    public StageInfo FindNextStage(StageInfo current) {
        if (current == null) {
            return null;
        }

        // current : tutorial
        if (current.mode == GameMode.Tutorial) {
            int nextIdx = current.StageIdx + 1;
            if (nextIdx < TutorialMax) {
                return StageInfo.CreateTutorialStageInfo (nextIdx);
            }

            // move to first stage
            StageSet nextStageSet = StageManager.Instance.stageSets [0];
            return StageInfo.CreateStageInfo (nextStageSet, 0);
        }

        // current : main
        if (current.mode == GameMode.Main) {
            // current stage set
            StageSet currentStageSet = GetStageSet (current.SetName);

            // basic stage's next step
            for (int i = current.StageIdx + 1; i < currentStageSet.stages.Count; i++) {
                StageAsset stage = currentStageSet.stages [i];
                if (!UserData.Instance.GetStageClear (stage.name)) {
                    return StageInfo.CreateStageInfo (currentStageSet, i);
                }
            }

            // advanced stage's next step
            for (int i = current.StageIdx + 1; i < currentStageSet.stages.Count; i++) {
                StageAsset stage = currentStageSet.stages [i];
                // A recorded count above stage.move rates under 3 stars in ChallengeStar.
                if (UserData.Instance.GetChallengeMove (stage.name) > stage.move) {
                    return StageInfo.CreateStageInfo (currentStageSet, i);
                }
            }

            // jump next stage
            if (current.StageIdx < currentStageSet.stages.Count - 1) {
                return StageInfo.CreateStageInfo (currentStageSet, current.StageIdx + 1);
            }

            // no more stage
            return null;
        }
        return null;
    }

    public StageInfo RestartChallengeStage(StageInfo current) {
        if (current == null) {
            return null;
        }
        StageSet set = GetStageSet (current.SetName);
        return StageInfo.CreateStageInfo (set, current.StageIdx);
    }

    private static readonly string LAST_STAGE_SET_KEY = "LAST_STAGE_SET";
    private static readonly string LAST_STAGE_INDEX_KEY = "LAST_STAGE_INDEX";

    public void SetLastStage(string setName, int idx) {
        PlayerPrefs.SetString (LAST_STAGE_SET_KEY, setName);
        PlayerPrefs.SetInt (LAST_STAGE_INDEX_KEY, idx);
    }

    /// <summary>
    /// Tutorial stages are saved under TutorialSetName; daily puzzles are not saved, so the
    /// previously stored last stage stays.
    /// </summary>
    public void SetLastStage(StageInfo info) {
        if (info.mode == GameMode.Tutorial) {
            SetLastStage (TutorialSetName, info.StageIdx);
        } else if (info.mode == GameMode.Daily) {
            
        } else {
            SetLastStage (info.SetName, info.StageIdx);
        }
    }

    /// <summary>
    /// An unfinished tutorial always wins. Otherwise the saved set name is matched against
    /// shownName in Sets; a missing key, a negative index or a name matching no set falls back to
    /// the first set's first stage. The saved index is passed on unchecked.
    /// </summary>
    public StageInfo FindCurrentStage() {
        if (UserData.Instance.TutorialStep < TutorialMax) {
            return StageInfo.CreateTutorialStageInfo (UserData.Instance.TutorialStep);
        }

        string lastSetName = PlayerPrefs.GetString (LAST_STAGE_SET_KEY, string.Empty);
        int lastIdx = PlayerPrefs.GetInt (LAST_STAGE_INDEX_KEY, -1);

        StageSet findSet = null;
        if (string.IsNullOrEmpty (lastSetName) || lastIdx < 0) {
            return StageInfo.CreateStageInfo (this.Sets [0], 0);
        }
        for (int i = 0; i < this.Sets.Count; i++) {
            if (this.Sets [i].shownName == lastSetName) {
                findSet = this.Sets [i];
                break;
            }
        }
        if (findSet == null) {
            return StageInfo.CreateStageInfo (this.Sets [0], 0);
        }
        return StageInfo.CreateStageInfo (findSet, lastIdx);
    }

    public int GetClearCount(StageSet stageSet) {
        int clearCount = 0;
        for (int i = 0; i < stageSet.stages.Count; i++) {
            if (UserData.Instance.GetStageClear (stageSet.stages [i].name)) {
                clearCount ++;
            }
        }
        return clearCount;
    }

    /// <summary>
    /// Sums ChallengeStar over the set, so each stage adds 0 to 3 and the total is at most three
    /// times the stage count.
    /// </summary>
    public int GetStarCount(StageSet stageSet) {
        int starCount = 0;
        for (int i = 0; i < stageSet.stages.Count; i++) {
            int move = UserData.Instance.GetChallengeMove (stageSet.stages [i].name);
            int star = ChallengeStar (stageSet.stages [i].move, move);
            starCount += star;
        }
        return starCount;
    }

    public enum StageState {
        Free,
        Ad,
    }

    /// <summary>
    /// An unknown set name gives false; otherwise the set's free flag, its purchase key or the
    /// all-theme purchase makes it true.
    /// </summary>
    public bool IsThemePurchasedOrFree(string setName) {
        StageSet set = GetStageSet (setName);
        if (set == null) {
            return false;
        }

        if (set.isFree || GameIAPManager.GetPurchased (set.key) || GameIAPManager.IsAllTheme) {
            return true;
        }
        return false;
    }

    public StageState GetStageState(StageInfo info) {
        // Tutorial and daily stages are never gated.
        if (info.mode == GameMode.Tutorial || info.mode == GameMode.Daily) {
            return StageState.Free;
        }

        StageSet set = GetStageSet(info.SetName);
        return GetStageState (set, info.StageIdx);
    }

    /// <summary>
    /// Checks run in order: a null set, a free or purchased theme, an index below FreeStageCount, a
    /// shown ad for that index and a cleared stage each give Free, and anything else gives Ad. For
    /// unowned sets stageName is read before the index test, so stageIdx must be valid even below
    /// FreeStageCount.
    /// </summary>
    public StageState GetStageState(StageSet stageSet, int stageIdx) {
        if (stageSet == null) {
            return StageState.Free;
        }

        if (stageSet.isFree || GameIAPManager.GetPurchased (stageSet.key) || GameIAPManager.IsAllTheme) {
            return StageState.Free;
        }

        string stageName = stageSet.stages [stageIdx].name;

        if (stageIdx < FreeStageCount) {
            return StageState.Free;
        }

        if (UserData.Instance.IsShowStageAd (stageSet, stageIdx)) {
            return StageState.Free;
        }

        if (UserData.Instance.GetStageClear (stageName)) {
            return StageState.Free;
        }
        
        return StageState.Ad;
    }

    public float GetBasicProgress(StageSet stageSet) {
        int clearCount = GetClearCount (stageSet);
        // Share of cleared stages from 0 to 1; an empty set divides 0 by 0 and gives NaN.
        return 1f * clearCount / stageSet.stages.Count;
    }

    public float GetChallengeProgress(StageSet stageSet) {
        int star = GetStarCount (stageSet);
        // Example: 10 stages with 24 stars give 24 / 30 = 0.8.
        return 1f * star / (stageSet.stages.Count * 3);
    }

    public float GetOpenedRatio(StageSet stageSet) {
        int open = 0;
        int count = 0;
        // Counts rows by stepping i by StageInRow: the first FreeStageRowCount rows are open, and
        // a later row is open when IsShowStageAd holds for its first index. 10 stages give rows at
        // 0, 3, 6 and 9, so with no ads shown the ratio is 2 / 4 = 0.5.
        for (int i = 0; i < stageSet.stages.Count; i += StageInRow) {
            if (i / StageInRow < FreeStageRowCount) {
                open++;
            } else if (UserData.Instance.IsShowStageAd (stageSet, i)) {
                open++;
            }
            count ++;
        }
        return 1f * open / count;
    }

    public void CheckAchievement(StageInfo info) {
        // Tutorial stage 1 reports the tutorial achievement in full; every call for a tutorial
        // stage also reports 0 progress for seven set clear achievements.
        if (info.mode == GameMode.Tutorial) {
            if (info.StageIdx == 1) {
                GameAchievementManager.SendAchievement (PlatformDependent.ACHIEVEMENT_TUTORIAL_CLEAR, 100f);
            }
            GameAchievementManager.SendAchievement (PlatformDependent.ACHIEVEMENT_MERCURY_CLEAR, 0f);
            GameAchievementManager.SendAchievement (PlatformDependent.ACHIEVEMENT_ORION_CLEAR, 0f);
            GameAchievementManager.SendAchievement (PlatformDependent.ACHIEVEMENT_SOLAR_CLEAR, 0f);
            GameAchievementManager.SendAchievement (PlatformDependent.ACHIEVEMENT_LUNAR_CLEAR, 0f);
            GameAchievementManager.SendAchievement (PlatformDependent.ACHIEVEMENT_SATURN_CLEAR, 0f);
            GameAchievementManager.SendAchievement (PlatformDependent.ACHIEVEMENT_MARS_CLEAR, 0f);
            GameAchievementManager.SendAchievement (PlatformDependent.ACHIEVEMENT_THE_EARTH_CLEAR, 0f);
        } else if (info.mode == GameMode.Main) {
            StageSet stageSet = GetStageSet (info.SetName);
            int clearCount = GetClearCount (stageSet);
            // A full clear count reports the set's clear achievement and full stars report its
            // perfect one; an empty clear key returns early, which skips the perfect check too.
            if (clearCount == stageSet.stages.Count) {
                string key = GetAchievementClearKey (stageSet);
                if (string.IsNullOrEmpty (key)) {
                    return;
                }
                GameAchievementManager.SendAchievement (key, 100f);
            }
            int starCount = GetStarCount (stageSet);
            if (starCount == stageSet.stages.Count * 3) {
                string key = GetAchievementPerfectKey (stageSet);
                if (string.IsNullOrEmpty (key)) {
                    return;
                }
                GameAchievementManager.SendAchievement (key, 100f);
            }
        }
    }

    /// <summary>
    /// Maps a set's shownName to its platform key; an unlisted name logs an error and returns an
    /// empty string, which CheckAchievement takes as nothing to send.
    /// </summary>
    public string GetAchievementClearKey(StageSet stageSet) {
        if (stageSet.shownName == "THE EARTH") {
            return PlatformDependent.ACHIEVEMENT_THE_EARTH_CLEAR;
        } else if (stageSet.shownName == "MARS") {
            return PlatformDependent.ACHIEVEMENT_MARS_CLEAR;
        } else if (stageSet.shownName == "SATURN") {
            return PlatformDependent.ACHIEVEMENT_SATURN_CLEAR;
        } else if (stageSet.shownName == "MERCURY") {
            return PlatformDependent.ACHIEVEMENT_MERCURY_CLEAR;
        } else if (stageSet.shownName == "PLUTO") {
            return PlatformDependent.ACHIEVEMENT_PLUTO_CLEAR;
        } else if (stageSet.shownName == "LUNAR") {
            return PlatformDependent.ACHIEVEMENT_LUNAR_CLEAR;
        } else if (stageSet.shownName == "SOLAR") {
            return PlatformDependent.ACHIEVEMENT_SOLAR_CLEAR;
        } else if (stageSet.shownName == "ORION") {
            return PlatformDependent.ACHIEVEMENT_ORION_CLEAR;
        } else if (stageSet.shownName == "CASSIOPEIA") {
            return PlatformDependent.ACHIEVEMENT_CASSIOPEIA_CLEAR;
        } else if (stageSet.shownName == "NEBULA") {
            return PlatformDependent.ACHIEVEMENT_NEBULA_CLEAR;
        } else if (stageSet.shownName == "ANDROMEDA") {
            return PlatformDependent.ACHIEVEMENT_ANDROMEDA_CLEAR;
        } else if (stageSet.shownName == "BLACK HOLE") {
            return PlatformDependent.ACHIEVEMENT_BLACK_HOLE_CLEAR;
        } else if (stageSet.shownName == "BIG BANG") {
            return PlatformDependent.ACHIEVEMENT_BIG_BANG_CLEAR;
        } else if (stageSet.shownName == "SUPERNOVA") {
            return PlatformDependent.ACHIEVEMENT_SUPERNOVA_CLEAR;
        }

        Debug.LogError ("unknown stage set shown name");
        return string.Empty;
    }

    /// <summary>
    /// Same mapping as GetAchievementClearKey, for the perfect achievements.
    /// </summary>
    public string GetAchievementPerfectKey(StageSet stageSet) {
        if (stageSet.shownName == "THE EARTH") {
            return PlatformDependent.ACHIEVEMENT_THE_EARTH_PERFECT;
        } else if (stageSet.shownName == "MARS") {
            return PlatformDependent.ACHIEVEMENT_MARS_PERFECT;
        } else if (stageSet.shownName == "SATURN") {
            return PlatformDependent.ACHIEVEMENT_SATURN_PERFECT;
        } else if (stageSet.shownName == "MERCURY") {
            return PlatformDependent.ACHIEVEMENT_MERCURY_PERFECT;
        } else if (stageSet.shownName == "PLUTO") {
            return PlatformDependent.ACHIEVEMENT_PLUTO_PERFECT;
        } else if (stageSet.shownName == "LUNAR") {
            return PlatformDependent.ACHIEVEMENT_LUNAR_PERFECT;
        } else if (stageSet.shownName == "SOLAR") {
            return PlatformDependent.ACHIEVEMENT_SOLAR_PERFECT;
        } else if (stageSet.shownName == "ORION") {
            return PlatformDependent.ACHIEVEMENT_ORION_PERFECT;
        } else if (stageSet.shownName == "CASSIOPEIA") {
            return PlatformDependent.ACHIEVEMENT_CASSIOPEIA_PERFECT;
        } else if (stageSet.shownName == "NEBULA") {
            return PlatformDependent.ACHIEVEMENT_NEBULA_PERFECT;
        } else if (stageSet.shownName == "ANDROMEDA") {
            return PlatformDependent.ACHIEVEMENT_ANDROMEDA_PERFECT;
        } else if (stageSet.shownName == "BLACK HOLE") {
            return PlatformDependent.ACHIEVEMENT_BLACK_HOLE_PERFECT;
        } else if (stageSet.shownName == "BIG BANG") {
            return PlatformDependent.ACHIEVEMENT_BIG_BANG_PERFECT;
        } else if (stageSet.shownName == "SUPERNOVA") {
            return PlatformDependent.ACHIEVEMENT_SUPERNOVA_PERFECT;
        }

        Debug.LogError ("unknown stage set shown name");
        return string.Empty;
    }
}
