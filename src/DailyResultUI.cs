/*
 * Shows and animates the result panel at the end of a daily puzzle. ShowResult fills every text
 * from DailyPuzzleManager's score, best, world average, percent and rank, decides whether the run
 * is a new record, wires both buttons and then starts ShowAnim. The record flag it sets is read
 * later by the show coroutine to decide whether the share button and share GIF appear. Hiding
 * waits for the main panel's clip before turning the panel objects off.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DailyResultUI : BaseUI
{
    public ButtonUI CheckButton;
    public ButtonUI ShareButton;
    public Animation animObj;
    public Animation shareGifObj;
    public TextMeshProUGUI CompleteTimeText;
    public TextMeshProUGUI OtherRecordNameText;
    public TextMeshProUGUI OtherRecordValueText;
    public TextMeshProUGUI PercentageText;
    public TextMeshProUGUI WorldRankText;
    public TextMeshProUGUI ExcellentText;

    /// <summary>
    /// Set only in ShowResult and read by ShowAnimEnum after its delays, so ShowResult must run
    /// before ShowAnim for the share controls to match this result.
    /// </summary>
    private bool newRecord;
    private bool isShow;

    private static readonly string DefaultClearStrKey = "DAILY_RESULT_EXCELLENT";
    private static readonly string NewRecordStrKey = "DAILY_RESULT_NEWRECORD";

    private static readonly string MY_BEST_KEY = "DAILY_RESULT_MY_BEST";
    private static readonly string WORLD_AVERAGE_KEY = "DAILY_RESULT_WORLD_AVERAGE";

    public override bool IsShow
    {
        get
        {
            return isShow;
        }
    }

    public override void ShowAnim()
    {
        isShow = true;
        StartCoroutine(ShowAnimEnum());
    }

    /// <summary>
    /// Timeline: the show clip plays to its end, then a 0.2 s pause, the change clip, 1 s later the
    /// check button, and only on a new record the share button followed 0.5 s later by the share
    /// GIF.
    /// </summary>
    private IEnumerator ShowAnimEnum()
    {
        animObj.gameObject.SetActive(true);
        animObj.Play("Daily_Result_Show");
        while (animObj.isPlaying)
        {
            yield return null;
        }
        yield return new WaitForSeconds(0.2f);
        animObj.Play("Daily_Result_Change");

        yield return new WaitForSeconds(1f);
        CheckButton.ShowAnim();
        if (newRecord)
        {
            ShareButton.ShowAnim();
            yield return new WaitForSeconds(0.5f);
            shareGifObj.gameObject.SetActive(true);
            shareGifObj.Play("ShareGif_Show");
        }
    }

    public override void HideAnim()
    {
        isShow = false;
        StartCoroutine(HideAnimEnum());
    }

    private IEnumerator HideAnimEnum()
    {
        CheckButton.HideAnim();
        animObj.Play("Daily_Result_Hide");
        // Checked first so HideAnim is not sent to a share button that never appeared on a run
        // without a record.
        if (ShareButton.IsShow)
        {
            ShareButton.HideAnim();
        }

        if (shareGifObj.gameObject.activeSelf)
        {
            shareGifObj.Play("ShareGif_Hide");
        }
        // Only the main panel's clip is awaited; the share GIF object is turned off at the same
        // moment whether or not its hide clip has ended.
        while (animObj.isPlaying)
        {
            yield return null;
        }
        animObj.gameObject.SetActive(false);
        shareGifObj.gameObject.SetActive(false);
    }

    /// <summary>
    /// Unlike ShowAnim, this shows the share button regardless of the record flag and leaves the
    /// share GIF object as it is.
    /// </summary>
    public override void ShowImmediatly()
    {
        CheckButton.ShowImmediatly();
        ShareButton.ShowImmediatly();
        animObj.gameObject.SetActive(true);
    }

    public override void HideImmediatly()
    {
        CheckButton.HideImmediatly();
        ShareButton.HideImmediatly();
        animObj.gameObject.SetActive(false);
        shareGifObj.gameObject.SetActive(false);
    }
        
    public void ShowResult(float clearTime)
    {
        MainUI.Instance.GameUI.HideImmediatly();
        // The clear time goes through TimeToScore and back to a string; the size argument is five
        // sixths of the label's font size, e.g. 36 gives 30.
        CompleteTimeText.text = DailyPuzzleManager.ScoreToTimeStr(DailyPuzzleManager.TimeToScore(clearTime), CompleteTimeText.fontSize * 5 / 6);
        newRecord = false;

        int newScore = DailyPuzzleManager.TimeToScore(clearTime);
        // A stored best counts only when strictly between 0 and DailyPuzzleScoreMax; a smaller
        // score beats it, e.g. best 120 and new 95 is a record, while an equal 120 is not.
        if (DailyPuzzleManager.LastScore > 0 && DailyPuzzleManager.LastScore < DailyPuzzleManager.DailyPuzzleScoreMax)
        {
            OtherRecordNameText.text = LanguageManager.Instance.GetText(MY_BEST_KEY);
            OtherRecordValueText.text = DailyPuzzleManager.ScoreToTimeStr(DailyPuzzleManager.LastScore, OtherRecordValueText.fontSize * 5 / 6);

            if (newScore < DailyPuzzleManager.LastScore)
            {
                newRecord = true;
            }
        }
        else
        {
            // With no usable best, every clear is treated as a record and the world average is
            // shown for comparison instead.
            newRecord = true;
            OtherRecordNameText.text = LanguageManager.Instance.GetText(WORLD_AVERAGE_KEY);
            OtherRecordValueText.text = DailyPuzzleManager.ScoreToTimeStr(DailyPuzzleManager.WorldAverage, OtherRecordValueText.fontSize * 5 / 6);
        }
        PercentageText.text = DailyPuzzleManager.PercentText;

        int rank = DailyPuzzleManager.Rank;
        // A rank of 0 or below is shown as "-".
        if (rank > 0)
        {
            WorldRankText.text = rank.ToString();
        }
        else
        {
            WorldRankText.text = "-";
        }

        if (newRecord)
        {
            // For KO and JA the banner string is fetched in English rather than in the current
            // language.
            if (LanguageManager.Instance.Language == Language.KO || LanguageManager.Instance.Language == Language.JA)
            {
                ExcellentText.text = LanguageManager.Instance.GetText(Language.EN, NewRecordStrKey);
            }
            else
            {
                ExcellentText.text = LanguageManager.Instance.GetText(NewRecordStrKey);
            }
        }
        else
        {
            if (LanguageManager.Instance.Language == Language.KO || LanguageManager.Instance.Language == Language.JA)
            {
                ExcellentText.text = LanguageManager.Instance.GetText(Language.EN, DefaultClearStrKey);
            }
            else
            {
                ExcellentText.text = LanguageManager.Instance.GetText(DefaultClearStrKey);
            }
        }

        // Both delegates are set again on each result so the buttons call this panel's handlers.
        CheckButton.SetDel(OnClickedCheckButton);
        ShareButton.SetDel(OnClickedShareButton);
        ShowAnim();
        AudioManager.Instance.PlayBGMAfter(false, GameMode.Daily, 1.5f);
    }

    /// <summary>
    /// The panel hides, control returns to the daily main screen, and only then is the ad check
    /// run.
    /// </summary>
    void OnClickedCheckButton()
    {
        HideAnim();
        MainUI.Instance.BackToDailyMain();
        GameAdManager.Instance.CheckAdShow();
    }

    public void OnClickedShareButton()
    {
        DailyPuzzleManager.ShareGIF("RESULT_BUTTON", "result_button");
    }

    /// <summary>
    /// Plays the OK sound itself and passes ShareGIF its own pair of tags, so shares from the GIF
    /// and from the share button are reported apart.
    /// </summary>
    public void OnClickedShareGIF()
    {
        AudioManager.Instance.PlayButtonSound(ButtonSound.OK);
        DailyPuzzleManager.ShareGIF("RESULT_GIF", "result_gif");
    }

}
