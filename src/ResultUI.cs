/*
 * Presents the stage-clear result. ShowResult branches on the game mode. Tutorial mode shows the
 * clear banner and a single next button right away. Main mode runs a coroutine that shows the move
 * counts, awards stars one by one, and then shows the restart and next buttons with a localized
 * "next" label. genius and nextTheme remember which texts are on screen, so ChangeLanguage can
 * fetch them again when the language changes. ShowAnim shows an already finished result again
 * after a delay, and HideAnim hides the buttons and plays a clip to hide the clear banner. For
 * Korean or Japanese, the clear headline always comes from the English table.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System.Runtime.CompilerServices;


public class ResultUI : MonoBehaviour
{
    public ButtonUI TutoNextButton;
    public ButtonUI RestartButton;
    public ButtonUI NextButton;

    public Animation ClearUI;
    public TextMeshProUGUI ClearText;

    public GameObject RestartStarObj;
    public GameObject NextStarObj;
    public TextMeshProUGUI TextNext;
    public TextMeshProUGUI TextChallenge;
    public TextMeshProUGUI MoveText;
    public TextMeshProUGUI PerfectMoveText;

    public Animation[] StarAnims;
    public AudioClip[] StarClips;

    public Animation AllStarAnim;
    public AudioClip AllStarClip;

    /// <summary>
    /// Chooses the tutorial or normal hide clip in HideClear. The tutorial path sets it, and the
    /// challenge path and each hide clear it.
    /// </summary>
    private bool IsTuto = false;

    private static readonly string DefaultClearKey = "RESULT_EXCELLENT";
    private static readonly string Star3ClearKey = "RESULT_GENIUS";
    private static readonly string NextPuzzleKey = "RESULT_NEXT_PUZZLE";
    private static readonly string NextThemeKey = "RESULT_NEXT_THEME";

    private bool nextTheme = false;
    private bool genius = false;

    private void Start()
    {
        // Subscribing here and unsubscribing in OnDestroy keeps the handler from running on a
        // destroyed object.
        LanguageManager.Instance.LanguageChangeEvent += ChangeLanguage;
    }

    private void OnDestroy()
    {
        LanguageManager.Instance.LanguageChangeEvent -= ChangeLanguage;
    }

    private bool isAnim = false;
    public bool IsAnim { get { return isAnim; } }

    /// <summary>
    /// Modes other than Tutorial and Main show nothing.
    /// </summary>
    public void ShowResult(StageInfo info, int fromStar, int moveCount)
    {
        if(info.mode == GameMode.Tutorial)
        {
            ShowResultTutorial();
        }
        else if(info.mode == GameMode.Main)
        {
            StartCoroutine(ShowResultChallenge(info, fromStar, moveCount));
        }
    }

    private void ShowResultTutorial()
    {
        GameManager.Instance.ZoomOut(0.5f);

        ClearUI.gameObject.SetActive(true);
        if(LanguageManager.Instance.Language == Language.KO || LanguageManager.Instance.Language == Language.JA)
        {
            ClearText.text = LanguageManager.Instance.GetText(Language.EN, DefaultClearKey);
        }
        else
        {
            ClearText.text = LanguageManager.Instance.GetText(DefaultClearKey);
        }

        ClearUI.Play("Clear_Show");

        TutoNextButton.ShowAnim();
        TutoNextButton.SetDel(OnClickedTutoNextButton);
        TutoNextButton.SetShine(true);

        IsTuto = true;

        AudioManager.Instance.PlayBGMAfter(false, GameMode.Tutorial, 1.5f);
    }

    /// <summary>
    /// An out-of-range index is ignored. The sound plays only when a clip exists for that star.
    /// </summary>
    void GetStar(int idx)
    {
        if(idx < 0 || idx >= StarAnims.Length)
        {
            return;
        }

        StarAnims[idx].gameObject.SetActive(true);
        var anim = StarAnims[idx];
        if(anim)
        {
            anim.Play("Challenge_Star_Get");
        }

        if(idx < StarClips.Length)
        {
            AudioManager.Instance.PlaySE(StarClips[idx], Vector3.zero, AudioManager.SEVolume, 1.0f, false);
        }
    }

    IEnumerator ShowResultChallenge(StageInfo info, int fromStar, int moveCount)
    {
        IsTuto = false;

        isAnim = true;

        // The star count comes from StageManager, given the stage's perfect move count and the
        // moves actually used.
        int toStar = StageManager.ChallengeStar(info.stage.move, moveCount);

        // The "genius" headline appears only when the player matched the perfect move count
        // exactly.
        if(moveCount == info.stage.move)
        {
            if(LanguageManager.Instance.Language == Language.KO || LanguageManager.Instance.Language == Language.JA)
            {
                ClearText.text = LanguageManager.Instance.GetText(Language.EN, Star3ClearKey);
            }
            else
            {
                ClearText.text = LanguageManager.Instance.GetText(Star3ClearKey);
            }

            genius = true;
        }
        else
        {
            if(LanguageManager.Instance.Language == Language.KO || LanguageManager.Instance.Language == Language.JA)
            {
                ClearText.text = LanguageManager.Instance.GetText(Language.EN, DefaultClearKey);
            }
            else
            {
                ClearText.text = LanguageManager.Instance.GetText(DefaultClearKey);
            }

            genius = false;
        }

        // All stars start hidden so that GetStar can reveal each one with its own animation.
        foreach(Animation anim in StarAnims)
        {
            anim.gameObject.SetActive(false);
        }

        MoveText.text = moveCount.ToString();
        PerfectMoveText.text = info.stage.move.ToString();

        ClearUI.gameObject.SetActive(true);

        ClearUI.Play("Clear_Show");

        // Waits for the clear banner to finish before it switches to the move-count layout.
        while(ClearUI.IsPlaying("Clear_Show"))
        {
            yield return null;
        }

        ClearUI.Play("Clear_Change");
        yield return new WaitForSeconds(0.6f);

        // Counting always starts at star 1, whatever fromStar was passed. For toStar 2, this calls
        // GetStar(0) and then GetStar(1), 0.45 s apart. For toStar 0, no star is shown.
        fromStar = 1;
        while(fromStar <= toStar)
        {
            GetStar(fromStar - 1);

            yield return new WaitForSeconds(0.45f);

            fromStar++;
        }

        yield return new WaitForSeconds(0.05f);

        // The all-star clip and sound play only for a full three stars.
        if(toStar == 3)
        {
            AllStarAnim.Play("Clear_AllStar");
            AudioManager.Instance.PlaySE(AllStarClip, Vector3.zero, AudioManager.SEVolume, 1.0f, false);
        }

        yield return new WaitForSeconds(0.3f);

        RestartButton.ShowAnim();
        TextChallenge.gameObject.SetActive(true);
        RestartButton.SetDel(OnClickedRestartButton);
        NextButton.ShowAnim();
        NextButton.SetDel(OnClickedNextButton);

        // A null next stage means the theme is finished, so the label invites the player to the
        // next theme.
        StageInfo nextInfo = StageManager.Instance.FindNextStage(info);
        TextNext.gameObject.SetActive(true);
        if(nextInfo != null)
        {
            TextNext.text = LanguageManager.Instance.GetText(NextPuzzleKey);
            nextTheme = false;
        }
        else
        {
            TextNext.text = LanguageManager.Instance.GetText(NextThemeKey);
            nextTheme = true;
        }

        MainUI.Instance.AddUIAnimation(MainUI.Instance.CommonButtons, 0.2f);
        MainUI.Instance.AddUIAnimation(MainUI.Instance.Separator, 0.2f);

        AudioManager.Instance.PlayBGMAfter(false, GameMode.Main, 1.5f);

        // isAnim stays true for the whole sequence, so IsAnim reports busy until the buttons are
        // up.
        isAnim = false;
    }

    /// <summary>
    /// Fetches both labels again from the flags set in ShowResultChallenge, using the same
    /// Korean/Japanese fallback to English.
    /// </summary>
    private void ChangeLanguage()
    {
        if(genius)
        {
            if(LanguageManager.Instance.Language == Language.KO || LanguageManager.Instance.Language == Language.JA)
            {
                ClearText.text = LanguageManager.Instance.GetText(Language.EN, Star3ClearKey);
            }
            else
            {
                ClearText.text = LanguageManager.Instance.GetText(Star3ClearKey);
            }
        }
        else
        {
            if(LanguageManager.Instance.Language == Language.KO || LanguageManager.Instance.Language == Language.JA)
            {
                ClearText.text = LanguageManager.Instance.GetText(Language.EN, DefaultClearKey);
            }
            else
            {
                ClearText.text = LanguageManager.Instance.GetText(DefaultClearKey);
            }
        }

        if(nextTheme)
        {
            TextNext.text = LanguageManager.Instance.GetText(NextThemeKey);
        }
        else
        {
            TextNext.text = LanguageManager.Instance.GetText(NextPuzzleKey);
        }
    }

    private void OnClickedRestartButton()
    {
        HideAnim();

        GameManager.Instance.RestartChallenge();

        GameAdManager.Instance.CheckAdShow();
    }

    private void OnClickedNextButton()
    {
        HideAnim();

        if(GameManager.Instance != null)
        {
            GameManager.Instance.NextStage();
        }

        GameAdManager.Instance.CheckAdShow();
    }

    private void OnClickedTutoNextButton()
    {
        HideAnim();

        var step = UserData.Instance.TutorialStep;

        // Sends an analytics design event named after the tutorial step. Step 7, for example,
        // gives "tutorial:stage_007:next".
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(string.Format("tutorial:stage_{0:000}:next", step));

        if(GameManager.Instance != null)
        {
            GameManager.Instance.NextStage();
        }
    }

    /// <summary>
    /// ShowAnimEnum sets this to true and HideAnim sets it to false. It is checked after each wait
    /// so that a hide can cancel a pending show.
    /// </summary>
    bool lastClearShow = false;

    public void ShowAnim(StageInfo info, float delay)
    {
        StartCoroutine(ShowAnimEnum(info, delay));
    }

    IEnumerator ShowAnimEnum(StageInfo info, float delay)
    {
        lastClearShow = true;

        // The shared buttons and separator are queued with their own delay before the wait, so
        // they appear even if this show is later cancelled.
        MainUI.Instance.AddUIAnimation(MainUI.Instance.CommonButtons, delay + 0.2f);
        MainUI.Instance.AddUIAnimation(MainUI.Instance.Separator, delay + 0.2f);

        yield return new WaitForSeconds(delay);

        // A HideAnim during the wait leaves the buttons hidden.
        if(!lastClearShow)
        {
            yield break;
        }

        if(info.mode == GameMode.Tutorial)
        {
            TutoNextButton.ShowAnim();
        }
        else
        {
            RestartButton.ShowAnim();
            NextButton.ShowAnim();
        }

        yield return new WaitForSeconds(0.5f);

        // Checked again because HideAnim may have been called during the 0.5 s wait.
        if(lastClearShow)
        {
            ClearUI.gameObject.SetActive(true);

            // Snaps the banner to the end of Clear_Show without animating, then plays Clear_Change
            // from that pose.
            ClearUI["Clear_Show"].time = ClearUI["Clear_Show"].length;
            ClearUI.Play("Clear_Show");
            ClearUI.Sample();
            ClearUI.Stop();

            ClearUI.Play("Clear_Change");
        }
    }

    public void HideAnim()
    {
        TutoNextButton.HideAnim();
        RestartButton.HideAnim();
        NextButton.HideAnim();

        lastClearShow = false;

        // The hide clip runs only when the banner is active. Otherwise only the buttons are
        // hidden.
        if(ClearUI.gameObject.activeSelf)
        {
            StartCoroutine(HideClear());
        }
    }

    IEnumerator HideClear()
    {
        if(IsTuto)
        {
            ClearUI.Play("Clear_Tutorial_Hide");
        }
        else
        {
            ClearUI.Play("Clear_Hide");
        }

        IsTuto = false;

        // Waits for whichever hide clip was chosen, then turns the banner off.
        while(ClearUI.isPlaying)
        {
            yield return null;
        }

        ClearUI.gameObject.SetActive(false);
    }
}
