/*
 * Runs the in-game HUD and switches it between tutorial, main-stage and daily layouts. Init stores
 * the mode from StageInfo, picks the layout and finds GamePlayer and MainUI the first time; that
 * mode then chooses which clips ShowAnim and HideAnim play and what Update draws. In main mode
 * Update redraws the move count and, while hints or undos are not free and their count is zero, a
 * countdown to the next refill, asking UserData to refill and redrawing the button once it passes
 * zero. In daily mode Update shows elapsed time and forwards it to GifManager. The prev fields
 * cache the last drawn value so texts are written only on change.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameUI : BaseUI
{
    private static readonly string HintStrKey = "GAME_HINT";
    private static readonly string UndoStrKey = "GAME_UNDO";

    public GameObject MainGameUI;
    public GameObject DailyPuzzleUI;

    public ButtonUI HintButton;
    public TextMeshProUGUI HintCountText;
    public TextMeshProUGUI HintDescText;
    public TextMeshProUGUI UndoDescText;
    
    public GameObject HintInfiniteObj;
    public GameObject HintShopObj;

    public ButtonUI UndoButton;
    public TextMeshProUGUI UndoCountText;
    public GameObject UndoInfiniteObj;
    public GameObject UndoShopObj;

    public TextMeshProUGUI MoveCountText;
    public TextMeshProUGUI BestMoveText;

    GameMode mode;
    GamePlayer game;
    MainUI mainUI;

    /// <summary>
    /// Starting at -1, a value no counter reaches, makes the first check always draw.
    /// </summary>
    int prevMoveCount = -1;
    int prevHintSecond = -1;
    int prevUndoSecond = -1;
    int prevDailySecond = 0;

    static readonly string ButtonShowAnimName= "Button_Show";
    static readonly string ButtonHideAnimName= "Button_Hide";
    static readonly string MoveShowAnimName = "Move_Show";
    static readonly string MoveHideAnimName = "Move_Hide";
    static readonly string DailyTimeShowAnimName = "DailyTime_Show";
    static readonly string DailyTimeHideAnimName = "DailyTime_Hide";

    public Animation HintButtonAnim;
    public Animation UndoButtonAnim;
    public Animation MoveIconAnim;
    public Animation DailyBackButtonAnim;
    public Animation DailyTimeAnim;

    public GameObject HintUI;
    public Animation[] HintGlows;
    public TextMeshProUGUI DailyTimeText;
    public ButtonUI DailyPuzzleBackButton;

    bool isShow = false;
    /// <summary>
    /// Last state sent to the hint button, so SetHintShine is called only when it changes.
    /// </summary>
    bool shineHintButton = false;

    /// <summary>
    /// Two-digit minutes and seconds, e.g. 125 seconds gives "02:05".
    /// </summary>
    static readonly string timeFormat = "{0:00}:{1:00}";

    public void Start()
    {
        UndoButton.SetDel(OnClickedUndoButton);
        HintButton.SetDel(OnClickedHintButton);
    }

    public override bool IsShow
    {
        get
        {
            return isShow;
        }
    }

    /// <summary>
    /// Does nothing while already shown; the tutorial mode just activates the object with no clip.
    /// </summary>
    public override void ShowAnim()
    {
        if (IsShow)
        {
            return;
        }

        isShow = true;
        gameObject.SetActive(true);
        if(mode == GameMode.Tutorial)
        {

        }
        else if (mode == GameMode.Main)
        {
            HintButtonAnim.Play(ButtonShowAnimName);
            UndoButtonAnim.Play(ButtonShowAnimName);
            MoveIconAnim.Play(MoveShowAnimName);
        }
        else if (mode == GameMode.Daily)
        {
            DailyBackButtonAnim.Play(ButtonShowAnimName);
            DailyTimeAnim.Play(DailyTimeShowAnimName);
        }
    }

    public override void HideAnim()
    {
        if (IsShow == false)
        {
            return;
        }

        // The shine is turned off before isShow is cleared because ShineHintButton returns early
        // once the HUD counts as hidden.
        ShineHintButton(false);
        isShow = false;
        StartCoroutine(HideAnimEnum());
    }

    private IEnumerator HideAnimEnum()
    {
        if (mode == GameMode.Tutorial)
        {
            gameObject.SetActive(false);
        }
        else if(mode == GameMode.Main)
        {
            HintButtonAnim.Play(ButtonHideAnimName);
            UndoButtonAnim.Play(ButtonHideAnimName);
            MoveIconAnim.Play(MoveHideAnimName);

            while (HintButtonAnim.IsPlaying(ButtonHideAnimName) || UndoButtonAnim.IsPlaying(ButtonHideAnimName) || MoveIconAnim.IsPlaying(MoveHideAnimName))
            {
                yield return null;
            }

            // Checked again after the wait: if ShowAnim ran while the hide clips played, the
            // object stays active.
            if(isShow == false)
            {
                gameObject.SetActive(false);
            }
        }
        else if(mode == GameMode.Daily)
        {
            DailyBackButtonAnim.Play(ButtonHideAnimName);
            DailyTimeAnim.Play(DailyTimeHideAnimName);

            while (DailyBackButtonAnim.IsPlaying(ButtonHideAnimName) || DailyTimeAnim.IsPlaying(DailyTimeHideAnimName))
            {
                yield return null;
            }

            if(isShow == false)
            {
                gameObject.SetActive(false);
            }
        }
        else
        {
            // Any other mode deactivates at once with no clip.
            gameObject.SetActive(false);
            yield return null;
        }
    }

    /// <summary>
    /// Must run before ShowAnim, HideAnim and Update, since all of them branch on the mode stored
    /// here; the GamePlayer and MainUI lookups happen only while those fields are still null.
    /// </summary>
    public void Init(StageInfo info)
    {
        mode = info.mode;

        if(mode == GameMode.Tutorial)
        {
            ShowTutorial();
        }
        else if(mode == GameMode.Main)
        {
            ShowMain(info);
        }
        else if (mode == GameMode.Daily)
        {
            ShowDaily();
        }

        if(game == null)
        {
            game = FindObjectOfType<GamePlayer>();
        }

        if(mainUI == null)
        {
            mainUI = FindObjectOfType<MainUI>();
        }

        HintUI.SetActive(false);
    }

    public void UpdateUI()
    {
        UpdateUndoButton();
        UpdateHintButton();
    }

    public void ShowTutorial()
    {
        MainGameUI.SetActive(false);
        DailyPuzzleUI.SetActive(false);
    }

    public void ShowMain(StageInfo info)
    {
        MainGameUI.SetActive(true);
        DailyPuzzleUI.SetActive(false);

        UpdateUndoButton();
        UpdateHintButton();

        // The label shows only when a challenge move above 0 is stored for this stage name, and it
        // then reads "/ " plus info.stage.move, e.g. "/ 12".
        int bestMove = UserData.Instance.GetChallengeMove(info.stage.name);
        // Reset so Update redraws the move count for the new stage on its next frame.
        prevMoveCount = -1;
        if (bestMove > 0)
        {
            BestMoveText.gameObject.SetActive(true);
            BestMoveText.text = string.Format("/ {0}", info.stage.move);
        }
        else
        {
            BestMoveText.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Three states: free shows the infinite icon, a count above 0 shows the number, and otherwise
    /// the shop icon shows while the label is left for Update's countdown.
    /// </summary>
    public void UpdateUndoButton()
    {
        // The label may be rewritten below, so the timer is drawn again next time.
        prevUndoSecond = -1;
        if (GameIAPManager.IsUndoFree)
        {
            UndoCountText.gameObject.SetActive(false);
            UndoInfiniteObj.gameObject.SetActive(true);
            UndoShopObj.gameObject.SetActive(false);
            UndoDescText.text = LanguageManager.Instance.GetText(UndoStrKey);
        }
        else if (UserData.Instance.UndoCount > 0)
        {
            UndoCountText.text = UserData.Instance.UndoCount.ToString();
            UndoCountText.gameObject.SetActive(true);
            UndoInfiniteObj.gameObject.SetActive(false);
            UndoShopObj.gameObject.SetActive(false);
            UndoDescText.text = LanguageManager.Instance.GetText(UndoStrKey);
        }
        else
        {
            UndoCountText.gameObject.SetActive(false);
            UndoInfiniteObj.gameObject.SetActive(false);
            UndoShopObj.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Same three states as UpdateUndoButton, applied to hints.
    /// </summary>
    public void UpdateHintButton()
    {
        prevHintSecond = -1;
        if (GameIAPManager.IsHintFree)
        {
            HintCountText.gameObject.SetActive(false);
            HintInfiniteObj.gameObject.SetActive(true);
            HintShopObj.gameObject.SetActive(false);
            HintDescText.text = LanguageManager.Instance.GetText(HintStrKey);
        }
        else if (UserData.Instance.HintCount > 0)
        {
            HintCountText.text = UserData.Instance.HintCount.ToString();
            HintCountText.gameObject.SetActive(true);
            HintInfiniteObj.gameObject.SetActive(false);
            HintShopObj.gameObject.SetActive(false);
            HintDescText.text = LanguageManager.Instance.GetText(HintStrKey);
        }
        else
        {
            HintCountText.gameObject.SetActive(false);
            HintInfiniteObj.gameObject.SetActive(false);
            HintShopObj.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Ignored when play has stopped or either store is open; with no free or counted undo left,
    /// the failure is logged with elapsed seconds and the undo store opens.
    /// </summary>
    public void OnClickedUndoButton()
    {
        if (game.IsPlay == false)
        {
            return;
        }

        if (MainUI.Instance.UndoStore.IsShow || MainUI.Instance.HintStore.IsShow)
        {
            return;
        }

        if (GameIAPManager.IsUndoFree || UserData.Instance.UndoCount > 0)
        {
            if (game)
            {
                game.UndoBlock();
                // Redrawn after each undo because the count shown may have changed.
                UpdateUndoButton();
            }
        }
        else
        {
            AnalyticsManager.Instance.StageUndoNookay((int)game.ElapsedTime, game.IsFirstPlay);
            MainUI.Instance.UndoStore.ShowAnim();
        }
    }

    public void OnClickedHintButton()
    {
        if (game.IsPlay == false)
        {
            return;
        }

        // A hint already in progress blocks a new one.
        if (game.IsHintNow)
        {
            return;
        }

        if (MainUI.Instance.UndoStore.IsShow || MainUI.Instance.HintStore.IsShow)
        {
            return;
        }

        if (GameIAPManager.IsHintFree || UserData.Instance.HintCount > 0)
        {
            if (game)
            {
                game.Hint();
            }
        }
        else
        {
            AnalyticsManager.Instance.StageHintNookay((int)game.ElapsedTime, game.IsFirstPlay);
            MainUI.Instance.HintStore.ShowAnim();
        }
    }

    public void ShowDaily()
    {
        MainGameUI.SetActive(false);
        DailyPuzzleUI.SetActive(true);
    }

    void Update()
    {
        if (game)
        {
            if (mode == GameMode.Main)
            {
                if (prevMoveCount != game.MoveCount)
                {
                    int count = game.MoveCount;
                    MoveCountText.text = count.ToString();
                    prevMoveCount = game.MoveCount;
                }

                // Remaining time is HintZeroTime plus HintGiveTimeSec minus synchronized now, e.g.
                // zero time 10:00:00, give time 600 s and now 10:07:30 leave 150 s, shown as
                // "02:30"; without a synced clock or a zero time the full interval is shown.
                if (GameIAPManager.IsHintFree == false && UserData.Instance.HintCount == 0)
                {
                    if (TimeManager.Instance.IsSync && UserData.Instance.HasHintZeroTime)
                    {
                        System.TimeSpan remainTimeSpan = UserData.Instance.HintZeroTime - TimeManager.Instance.SynchronizedTime + System.TimeSpan.FromSeconds(UserData.HintGiveTimeSec);
                        // Once the span is negative the refill is requested and the button
                        // redrawn, which resets prevHintSecond.
                        if (remainTimeSpan < System.TimeSpan.FromSeconds(0))
                        {
                            UserData.Instance.CheckRefillHint();
                            UpdateHintButton();
                        }
                        else
                        {
                            SetHintRemainTime((int)remainTimeSpan.TotalSeconds);
                        }
                    }
                    else
                    {
                        SetHintRemainTime((int)UserData.HintGiveTimeSec);
                    }
                }
                if (GameIAPManager.IsUndoFree == false && UserData.Instance.UndoCount == 0)
                {
                    if (TimeManager.Instance.IsSync && UserData.Instance.HasUndoZeroTime)
                    {
                        // Same countdown as hints, using the undo zero time and UndoGiveTimeSec,
                        // e.g. 300 s give time and 100 s passed shows "03:20".
                        System.TimeSpan remainTimeSpan = UserData.Instance.UndoZeroTime - TimeManager.Instance.SynchronizedTime + System.TimeSpan.FromSeconds(UserData.UndoGiveTimeSec);
                        if (remainTimeSpan < System.TimeSpan.FromSeconds(0))
                        {
                            UserData.Instance.CheckRefillUndo();
                            UpdateUndoButton();
                        }
                        else
                        {
                            SetUndoRemainTime((int)remainTimeSpan.TotalSeconds);
                        }
                    }
                    else
                    {
                        SetUndoRemainTime((int)UserData.UndoGiveTimeSec);
                    }
                }
            }
            else if(mode == GameMode.Daily)
            {
                // Elapsed time is truncated to whole seconds, so the label changes at most once a
                // second.
                SetDailyTime((int)game.ElapsedTime);
            }
        }
    }

    /// <summary>
    /// Writes the label only when the second differs from the last one drawn, e.g. 61 gives 1
    /// minute and 1 second, "01:01".
    /// </summary>
    void SetHintRemainTime(int remainSecond)
    {
        if (prevHintSecond != remainSecond)
        {
            prevHintSecond = remainSecond;
            int min = remainSecond / 60;
            int sec = remainSecond % 60;
            HintDescText.text = string.Format(timeFormat, min, sec);
        }
    }

    void SetUndoRemainTime(int remainSecond)
    {
        if (prevUndoSecond != remainSecond)
        {
            prevUndoSecond = remainSecond;
            int min = remainSecond / 60;
            int sec = remainSecond % 60;
            UndoDescText.text = string.Format(timeFormat, min, sec);
        }
    }

    void SetDailyTime(int dailySecond)
    {
        if (prevDailySecond != dailySecond)
        {
            prevDailySecond = dailySecond;
            int min = dailySecond / 60;
            int sec = dailySecond % 60;
            string str = string.Format(timeFormat, min, sec);
            DailyTimeText.text = str;

            // The same string goes to GifManager only while it is on.
            if (GifManager.IsOn)
            {
                GifManager.Instance.setDailyTimeText(str);
            }
        }
    }

    public void ShowHint()
    {
        StartCoroutine(ShowHintEnum());
    }

    /// <summary>
    /// The first loop plays, samples and stops each glow so all sit at the start pose of the show
    /// clip; the second then starts them one by one about 1/6 s apart, so three glows begin at 0,
    /// 0.17 and 0.33 s.
    /// </summary>
    IEnumerator ShowHintEnum()
    {
        HintUI.SetActive(true);
        for (int i = 0; i < HintGlows.Length; i++)
        {
            HintGlows[i].Play("Hint_Show01");
            HintGlows[i].Sample();
            HintGlows[i].Stop();
        }
        for (int i = 0; i < HintGlows.Length; i++)
        {
            HintGlows[i].Play("Hint_Show01");
            yield return new WaitForSeconds(0.16666667f);
        }
    }

    /// <summary>
    /// Only started while the HUD object is active, since a coroutine cannot start on an inactive
    /// object.
    /// </summary>
    public void HideHints()
    {
        if (gameObject.activeSelf)
        {
            StartCoroutine(HideHintEnum());
        }
    }

    /// <summary>
    /// remainCount is used directly as the glow index, so it must lie from 0 to HintGlows.Length -
    /// 1; e.g. 2 remaining fades the glow at index 2.
    /// </summary>
    public void UseHint(int remainCount)
    {
        HintGlows[remainCount].Play("Hint_Glow_Disappear");
    }

    /// <summary>
    /// Each glow is awaited in turn until no clip plays, then all play the hide clip, and only the
    /// last glow's hide clip is awaited before the hint UI turns off.
    /// </summary>
    IEnumerator HideHintEnum()
    {
        for (int i = 0; i < HintGlows.Length; i++)
        {
            while (HintGlows[i].isPlaying)
            {
                yield return null;
            }
        }

        for (int i = 0; i < HintGlows.Length; i++)
        {
            HintGlows[i].Play("Hint_Hide01");
        }
        while (HintGlows[HintGlows.Length - 1].IsPlaying("Hint_Hide01"))
        {
            yield return null;
        }

        HintUI.SetActive(false);
    }

    /// <summary>
    /// Ignored while the HUD is hidden, so a shine request then is dropped rather than remembered.
    /// </summary>
    public void ShineHintButton(bool shine)
    {
        if (IsShow == false)
        {
            return;
        }

        if(shine != shineHintButton)
        {
            shineHintButton = shine;
            HintButton.SetHintShine(shine);
        }
    }
}
