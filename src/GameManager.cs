using UnityEngine;
using System.Collections;

/// <summary>
/// Starts the game and changes the stage for the UI: the first stage at start, the next one or a
/// restart after a result, and the daily puzzle and back.
/// </summary>
public class GameManager : MonoBehaviour
{
    private static GameManager instance;
    public static GameManager Instance { get { return instance; } }

    private GamePlayer game;
    private GamePlayer Game
    {
        get
        {
            if (game == null)
            {
                game = FindObjectOfType<GamePlayer>();
            }
            return game;
        }
    }

    void Awake()
    {
        instance = this;

        // The player's data comes first: the panels' Start and the sign-in below read it.
        UserData.Load();

        PluginManager.Init();
    }

    void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// StageManager indexes its stages in its own Start, so the first stage is loaded a frame
    /// later.
    /// </summary>
    IEnumerator Start()
    {
        QualityManager.Init();

        yield return null;

        StageInfo info = StageManager.Instance.FindCurrentStage();
        Game.LoadFirst(info);
        ShowMainScreen(info, 0f, true);
    }

    /// <summary>
    /// The main screen for a stage that has just been loaded.
    /// </summary>
    private void ShowMainScreen(StageInfo info, float delay, bool showTitleText)
    {
        MainUI.Instance.SetTitle(info.GetTitleStr());
        MainUI.Instance.ShowUIs(info, delay, showTitleText);
    }

    #region Camera

    public void SetAOEnable(bool enable)
    {
        Debug.Log("[Camera] AO " + (enable ? "on" : "off"));
    }

    public void SetBloomEnable(bool enable)
    {
        Debug.Log("[Camera] Bloom " + (enable ? "on" : "off"));
    }

    public void SetAAEnable(bool enable)
    {
        QualitySettings.antiAliasing = enable ? QualityManager.AntialiasingLevel : 0;
        Debug.Log("[Camera] AA " + (enable ? "on" : "off"));
    }

    #endregion

    public void ZoomOut(float time)
    {
        Game.ZoomOut(time);
    }

    /// <summary>
    /// After a result: the next stage of the set (or of the tutorial). At the end of a set the
    /// first stage of the next set follows; after the last set the stage list opens.
    /// </summary>
    public void NextStage()
    {
        StageInfo current = Game.StageInfo;
        StageInfo next = StageManager.Instance.FindNextStage(current);

        if (next == null && current != null && current.mode == GameMode.Main)
        {
            StageSet set = StageManager.Instance.GetStageSet(current.SetName);
            int setIdx = StageManager.Instance.Sets.IndexOf(set);
            if (setIdx + 1 < StageManager.Instance.Sets.Count)
            {
                next = StageInfo.CreateStageInfo(StageManager.Instance.Sets[setIdx + 1], 0);
            }
        }

        if (next == null)
        {
            MainUI.Instance.OnClickedStageListButton();
            return;
        }

        Game.LoadNext(next, null);
        ShowMainScreen(next, 0.5f, next.mode == GameMode.Tutorial);
    }

    public void RestartChallenge()
    {
        StageInfo info = StageManager.Instance.RestartChallengeStage(Game.StageInfo);
        Game.LoadRestart(info, null);
        ShowMainScreen(info, 0.5f, false);
    }

    /// <summary>
    /// Back to the current main stage from the daily puzzle.
    /// </summary>
    public void LoadCurrent()
    {
        StageInfo info = StageManager.Instance.FindCurrentStage();
        Game.ChangeStage(info, null);
        ShowMainScreen(info, 0f, false);
    }

    private string TodayDateStr
    {
        get
        {
            return TimeManager.Instance.SynchronizedTime.ToString("yyyyMMdd");
        }
    }

    /// <summary>
    /// Loads today's puzzle, on the board that was left when there is one. False while the daily
    /// puzzle is not open.
    /// </summary>
    public bool LoadDaily()
    {
        if (!DailyPuzzleManager.IsDailyPuzzleOpen)
        {
            return false;
        }

        string dateStr = TodayDateStr;
        StageInfo info = StageInfo.CreateDailyStageInfo(dateStr);

        string remain = StageManager.DailyPuzzleRemainStage(dateStr);
        if (!string.IsNullOrEmpty(remain))
        {
            StageData data = new StageData();
            data.Load(remain);
            data.BestMove = info.stage.move;
            Game.LoadDailyRemain(info, data, null);
        }
        else
        {
            Game.ChangeStage(info, null);
        }
        return true;
    }

    /// <summary>
    /// Starts the loaded daily puzzle; del hides the daily panels once play has begun.
    /// </summary>
    public void PlayDaily(GamePlayer.voidDelNoArg del)
    {
        StageInfo info = Game.StageInfo;
        bool firstOfDay = info != null && info.mode == GameMode.Daily
            && StageManager.DailyPuzzlePlayCount(info.dateStr) == 0
            && string.IsNullOrEmpty(StageManager.DailyPuzzleRemainStage(info.dateStr));

        if (Game.Play())
        {
            if (firstOfDay)
            {
                LocalPushManager.PlayDailyFirst();
            }
            if (del != null)
            {
                del();
            }
        }
    }

    /// <summary>
    /// Drops the board that was left of the daily puzzle and loads it fresh.
    /// </summary>
    public void ResetDaily()
    {
        string dateStr = TodayDateStr;
        if (Game.StageInfo != null && Game.StageInfo.mode == GameMode.Daily)
        {
            dateStr = Game.StageInfo.dateStr;
        }
        StageManager.SaveDailyPuzzleRemainStage(dateStr, string.Empty);
        Game.ChangeStage(StageInfo.CreateDailyStageInfo(dateStr), null);
    }
}
