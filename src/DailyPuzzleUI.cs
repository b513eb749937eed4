/*
 * Shows the daily puzzle's statistics: the player's time and world rank, the percentage, world
 * average, first record, clear rate and difficulty, along with a collapsible info section and a
 * share button. Start fills everything through Init and subscribes each updater to its
 * DailyPuzzleManager event, and OnDestroy removes those same handlers. A score of zero or less, or
 * one at or above DailyPuzzleScoreMax, counts as no record and is shown as a dash.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class DailyPuzzleUI : BaseUI
{
    static readonly string InfoOpenAnimName = "DailyInfo_Open";
    static readonly string InfoCloseAnimName = "DailyInfo_Close";

    public TextMeshProUGUI WorldAverageTimeText;
    public TextMeshProUGUI InfoWorldAverageTimeText;
    public TextMeshProUGUI InfoFirstRecordText;
    public TextMeshProUGUI InfoDifficultyText;    
    public TextMeshProUGUI InfoClearRateText;
    public TextMeshProUGUI PercentageText;
    public TextMeshProUGUI WorldRankText;
    public TextMeshProUGUI TimeText;//플레이 타이머

    public GameObject NoRecordObj;
    public GameObject RecordObj;

    public Animation infoAnim;

    bool isInfoOpen = false;

    public ButtonUI DailyShareButton;

    void Start ()
    {
        Init();
        DailyPuzzleManager.ScoreChanged += Init;
        DailyPuzzleManager.RankChanged += UpdateRank;
        DailyPuzzleManager.TotalCountChanged += UpdatePercent;
        DailyPuzzleManager.WorldAverageChanged += UpdateWorldAverage;
        DailyPuzzleManager.FirstScoreChanged += UpdateFirstScore;
        DailyPuzzleManager.ClearCountChanged += UpdateClearRate;

        DailyShareButton.SetDel(OnClickedShareButton);
    }

    void OnDestroy()
    {
        DailyPuzzleManager.ScoreChanged -= Init;
        DailyPuzzleManager.RankChanged -= UpdateRank;
        DailyPuzzleManager.TotalCountChanged -= UpdatePercent;
        DailyPuzzleManager.WorldAverageChanged -= UpdateWorldAverage;
        DailyPuzzleManager.FirstScoreChanged -= UpdateFirstScore;
        DailyPuzzleManager.ClearCountChanged -= UpdateClearRate;
    }

    public override void ShowAnim()
    {
        // The share button comes in only when the panel goes from hidden to shown and the player
        // has a valid score. IsShow is read before base.ShowAnim runs.
        if(!IsShow && DailyPuzzleManager.Score > 0 && DailyPuzzleManager.Score < DailyPuzzleManager.DailyPuzzleScoreMax)
        {
            DailyShareButton.ShowAnim();
        }

        base.ShowAnim();
    }

    public override void HideAnim()
    {
        base.HideAnim();
        if(DailyShareButton.IsShow)
        {
            DailyShareButton.HideAnim();
        }
    }
    public override void HideImmediatly()
    {
        base.HideImmediatly();
        DailyShareButton.HideImmediatly();
    }
    
    public void Init()
    {
        // No rank, or a score at or above the maximum, shows the no-record view instead of the
        // record view.
        if (DailyPuzzleManager.Rank <= 0 || DailyPuzzleManager.Score >= DailyPuzzleManager.DailyPuzzleScoreMax)
        {
            NoRecordObj.SetActive(true);
            RecordObj.SetActive(false);
        }
        else
        {
            NoRecordObj.SetActive(false);
            RecordObj.SetActive(true);
        }

        UpdateRank();
        UpdatePercent();
        UpdateWorldAverage();
        UpdateFirstScore();
        UpdateScore();
        UpdateClearRate();
        UpdateDifficulty();

        // Play, Sample and Stop snap the info section to the start of the open clip and mark it
        // closed. Because Init also handles ScoreChanged, every score change collapses the section
        // this way.
        infoAnim.Play(InfoOpenAnimName);
        infoAnim.Sample();
        infoAnim.Stop();
        isInfoOpen = false;
    }

    void UpdateRank()
    {
        int rank = DailyPuzzleManager.Rank;

        WorldRankText.text = rank.ToString();
        // A rank change also refreshes the percentage text.
        UpdatePercent();
    }

    void UpdatePercent()
    {
        PercentageText.text = DailyPuzzleManager.PercentText;
    }

    void UpdateWorldAverage()
    {
        if (DailyPuzzleManager.WorldAverage > 0)
        {
            // Each time string is built with five sixths of the target text's font size; a size of
            // 36 gives 30.
            WorldAverageTimeText.text = DailyPuzzleManager.ScoreToTimeStr(DailyPuzzleManager.WorldAverage, WorldAverageTimeText.fontSize * 5f / 6f);
            InfoWorldAverageTimeText.text = DailyPuzzleManager.ScoreToTimeStr(DailyPuzzleManager.WorldAverage, InfoWorldAverageTimeText.fontSize * 5f / 6f);
        }
        else
        {
            WorldAverageTimeText.text = "-";
            InfoWorldAverageTimeText.text = "-";
        }
    }
    void UpdateFirstScore()
    {
        if (DailyPuzzleManager.FirstScore > 0 && DailyPuzzleManager.FirstScore < DailyPuzzleManager.DailyPuzzleScoreMax)
        {
            InfoFirstRecordText.text = DailyPuzzleManager.ScoreToTimeStr(DailyPuzzleManager.FirstScore,  InfoFirstRecordText.fontSize * 5f/6f);
        }
        else
        {
            InfoFirstRecordText.text = "-";
        }
    }

    void UpdateClearRate()
    {
        // Integer division truncates, so 7 clears out of 9 plays gives 77%. A zero total shows a
        // dash, which avoids dividing by zero.
        if(DailyPuzzleManager.ClearCount >= 0 && DailyPuzzleManager.TotalCount > 0)
        {
            int rate = DailyPuzzleManager.ClearCount * 100 / DailyPuzzleManager.TotalCount;
            InfoClearRateText.text = string.Format("{0}%", rate);
        }
        else
        {
            InfoClearRateText.text = "-";
        }
    }

    void UpdateScore()
    {
        if (DailyPuzzleManager.Score > 0 && DailyPuzzleManager.Score < DailyPuzzleManager.DailyPuzzleScoreMax)
        {
            TimeText.text =  DailyPuzzleManager.ScoreToTimeStr(DailyPuzzleManager.Score,  TimeText.fontSize*5f / 6f);
        }
        else
        {
            TimeText.text = "-";
        }

    }

    void UpdateDifficulty()
    {
        // Difficulty comes from the current stage's move count and forms the key DIFFICULTY_
        // followed by the upper-cased difficulty name. With no stage loaded, a dash is shown.
        StageInfo info = MainUI.Instance.Game.StageInfo;
        if(info != null)
        {
            InfoDifficultyText.text = LanguageManager.Instance.GetText(string.Format("DIFFICULTY_{0}", DailyPuzzleManager.GetDifficulty(info.stage.move).ToString().ToUpper()));
        }
        else
        {
            InfoDifficultyText.text = "-";
        }
    }
    /// <summary>
    /// OpenInfo and CloseInfo each return early when already in the target state, so the clip and
    /// the analytics event fire once per change.
    /// </summary>
    void OpenInfo()
    {
        if (isInfoOpen)
            return;

        isInfoOpen = true;
        infoAnim.Play(InfoOpenAnimName);
        StageInfo info = MainUI.Instance.Game.StageInfo;
        if (info != null)
        {
            AnalyticsManager.Instance.OpenDailyInfoEvent(info.dateStr, info.stage.move);
        }
    }
    void CloseInfo()
    {
        if (!isInfoOpen)
            return;

        isInfoOpen = false;
        infoAnim.Play(InfoCloseAnimName);
        AnalyticsManager.Instance.CloseDailyInfoEvent();

    }
    public void OnClickedDailyInfoButton()
    {
        if (!isInfoOpen)
            OpenInfo();
        else
            CloseInfo();
    }
    public void OnClickedShareButton()
    {
        // Shares a GIF through DailyPuzzleManager with these two labels.
        DailyPuzzleManager.ShareGIF("DAILY_MAIN", "daily_main");
    }
}
