/*
 * Drives the main screen's central buttons in two states. In Basic it shows the play button and
 * either the daily puzzle button or its lock; in Daily a move clip shifts the layout to the daily
 * puzzle, back and reset buttons. ShowAnim does nothing until SetInfo has supplied a StageInfo,
 * and the click handlers rely on Start having cached the Animation and MainUI. Clicks switch
 * states by playing Move_Daily or Move_Daily2 forward or at speed -1, loading the daily or the
 * current stage through GameManager and showing or hiding other MainUI panels.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class CenterButtonsUI : BaseUI
{
    public enum State
    {
        Basic,
        Daily
    };

    /// <summary>
    /// Clips on this object's Animation that move the layout into the daily state. The second one
    /// is used when the daily puzzle can't be played and the reset button is shown instead.
    /// </summary>
    static readonly string MOVE_DAILY_ANIM          = "Move_Daily";
    static readonly string MOVE_DAILY_RESET_ANIM    = "Move_Daily2";

    public ButtonUI PlayButton;
    public ButtonUI DailyPuzzleButton;
    public ButtonUI DailyBackButton;
    public ButtonUI DailyResetButton;
    public ButtonUI DailyPuzzleLockButton;
    public GameObject DailyPuzzleButtonYet;
    public GameObject DailyResetButtonAdObj;
    public TextMeshProUGUI TextDaily;
    public TextMeshProUGUI TextTimeAttack;
    public GameObject PlayLockIcon;
    public GameObject PlayIcon;
    public RectTransform dailyIcon;
    public GameObject dailyIconPlay;

    public TextMeshProUGUI DailyPuzzleOpenConditionText;

    Animation anim;
    MainUI mainUI;

    State state;
    StageInfo info;

    bool isShow = false;

    /// <summary>
    /// Only sets the field; the next ShowAnim lays out the daily state, so this call must come
    /// before it.
    /// </summary>
    public void SetStateDaily() { state = State.Daily; }
    public bool IsStateDaily { get { return state == State.Daily; } }

    void Start()
    {
        state = State.Basic;
        anim = GetComponent<Animation>();
        mainUI = FindObjectOfType<MainUI>();

        PlayButton.SetDel(OnClickedPlayButton);
        DailyPuzzleButton.SetDel(OnClickedDailyPuzzleButton);
        DailyBackButton.SetDel(OnClickedDailyBackButton);
        DailyResetButton.SetDel(OnClickedDailyResetButton);

        UpdateDailyPuzzleButtonYet();
    }

    /// <summary>
    /// The marker and the time-attack label show only when the daily puzzle is both playable and
    /// open. This runs from Start, SetInfo and OpenDailyButton, so the buttons keep up with the
    /// manager's flags.
    /// </summary>
    public void UpdateDailyPuzzleButtonYet()
    {
        bool needDailyYet = DailyPuzzleManager.DailyPuzzlePossible && DailyPuzzleManager.IsDailyPuzzleOpen;

        DailyPuzzleButtonYet.SetActive(needDailyYet);
        TextTimeAttack.gameObject.SetActive(needDailyYet);
    }

    public override bool IsShow { get { return isShow; } }

    public void SetInfo(StageInfo info)
    {
        this.info = info;
        UpdateDailyPuzzleButtonYet();

        UpdatePlayButtonIcon(info);
    }

    public void OpenDailyButton()
    {
        UpdateDailyPuzzleButtonYet();
        Animation dailyAnim = DailyPuzzleButton.GetComponent<Animation>();
        dailyAnim.Stop();
        dailyAnim.Play("Daily_FirstAppear");
        DailyPuzzleButton.SetShine(false);
        PlayButton.SetShine(false);
        StartCoroutine(shineDailyAfter(1f));
    }

    public override void ShowAnim()
    {
        if (info == null)
            return;

        if (state == State.Basic)
        {
            // Sampling time 0 of the move clip puts the layout back in its Basic position. The
            // play button's active flag is saved first and written back afterwards, so the sample
            // leaves it as it was.
            bool playButtonActive = PlayButton.button.gameObject.activeSelf;
            anim[MOVE_DAILY_ANIM].time = 0f;
            anim.Play(MOVE_DAILY_ANIM);
            anim.Sample();
            anim.Stop();
            state = State.Basic;
            PlayButton.button.gameObject.SetActive(playButtonActive);


            if (info.mode == GameMode.Tutorial)
            {
                PlayButton.ShowAnim();
            }
            else if (info.mode == GameMode.Main)
            {
                PlayButton.ShowAnim();
                DailyBackButton.button.gameObject.SetActive(false);

                // When the daily puzzle has only just opened, the flag is consumed and the method
                // returns early. This skips the daily or lock button and SetPlayButtonShine, but
                // isShow is still set to true.
                if(DailyPuzzleManager.DailyPuzzleOpenNow)
                {
                    DailyPuzzleManager.DailyPuzzleOpenNow = false;
                    isShow = true;
                    return;
                }

                if (DailyPuzzleManager.IsDailyPuzzleOpen)
                {
                    DailyPuzzleButton.ShowAnim();
                }
                else
                {
                    DailyPuzzleOpenConditionText.text = DailyPuzzleManager.DailyPuzzleOpenStarCut.ToString();
                    DailyPuzzleLockButton.ShowAnim();
                }
            }
            SetPlayButtonShine();
        }
        else if (state == State.Daily)
        {
            // The clip is sampled at its end so the daily layout appears at once instead of
            // animating. Move_Daily2 takes its place when the puzzle can't be played, bringing in
            // the reset button.
            if (DailyPuzzleManager.DailyPuzzlePossible)
            {
                anim[MOVE_DAILY_ANIM].time = anim[MOVE_DAILY_ANIM].length;
                anim.Play(MOVE_DAILY_ANIM);
                anim.Sample();
                anim.Stop();
                DailyBackButton.button.gameObject.SetActive(false);
                DailyBackButton.ShowAnim();
                UpdateDailyResetButton();
                DailyPuzzleButton.ShowAnim();
                UpdateDailyPuzzleButtonYet();
            }
            else
            {
                anim[MOVE_DAILY_RESET_ANIM].time = anim[MOVE_DAILY_RESET_ANIM].length;
                anim.Play(MOVE_DAILY_RESET_ANIM);
                anim.Sample();
                anim.Stop();
                state = State.Daily;
                DailyBackButton.button.gameObject.SetActive(false);
                DailyResetButton.button.gameObject.SetActive(false);
                UpdateDailyResetButton();

                DailyBackButton.ShowAnim();
                DailyResetButton.ShowAnim();
            }
        }

        isShow = true;
    }
    IEnumerator shineDailyAfter(float time)
    {
        yield return new WaitForSeconds(time);
        DailyPuzzleButton.SetShine(true);
    }

    public override void HideImmediatly()
    {
        PlayButton.HideImmediatly();
        DailyPuzzleButton.HideImmediatly();
        DailyBackButton.HideImmediatly();
        DailyPuzzleLockButton.HideImmediatly();
        isShow = false;
    }

    public override void HideAnim()
    {
        // A child is hidden only if its object is active and it reports itself shown, so HideAnim
        // is never called on a child that is already hidden.
        if(PlayButton.gameObject.activeSelf && PlayButton.IsShow)
            PlayButton.HideAnim();
        if(DailyPuzzleButton.gameObject.activeSelf && DailyPuzzleButton.IsShow)
            DailyPuzzleButton.HideAnim();
        if (DailyBackButton.gameObject.activeSelf && DailyBackButton.IsShow)
            DailyBackButton.HideAnim();
        if (DailyPuzzleLockButton.gameObject.activeSelf && DailyPuzzleLockButton.IsShow)
            DailyPuzzleLockButton.HideAnim();
        isShow = false;
    }

    /// <summary>
    /// The daily button shines while the daily puzzle is open and not yet visited, and in that case
    /// the play button's shine is left unchanged. Otherwise a Tutorial play button always shines. A
    /// Main play button shines only when GetChallengeMove for its stage is 0 or less and the play
    /// icon is showing; a Main stage with value 2 gets no shine. Needs info to be set.
    /// </summary>
    public void SetPlayButtonShine()
    {
        //daily puzzle 할 수 있으면 shine이 뜸
        if(DailyPuzzleManager.IsDailyPuzzleOpen && !DailyPuzzleManager.DailyPuzzleVisit)
        {
            DailyPuzzleButton.SetShine(true);
        }
        else if (info.mode == GameMode.Tutorial)
            PlayButton.SetShine(true);
        else if (info.mode == GameMode.Main)
        { 
            int star = UserData.Instance.GetChallengeMove(info.stage.name);   
            if(star > 0)
            {
                PlayButton.SetShine(false);
            }
            else
            {
                PlayButton.SetShine(PlayIcon.activeSelf);
            }
        }
        else
            PlayButton.SetShine(false);
    }
    public void UpdatePlayButton()
    {
        SetPlayButtonShine();
    }
    public void UpdatePlayButtonIcon(StageInfo info)
    {
        // A Main stage in any state other than Free or Ad leaves the icons and interactability as
        // they were.
        if (info.mode == GameMode.Main)
        {
            // A Free stage gets the play icon and a clickable button, and an Ad stage gets the
            // lock icon and a disabled button.
            var stageSet = StageManager.Instance.GetStageSet(info.SetName);
            var stageState = StageManager.Instance.GetStageState(stageSet, info.StageIdx);

            if (stageState == StageManager.StageState.Free)
            {
                PlayIcon.SetActive(true);
                PlayLockIcon.SetActive(false);
                PlayButton.button.interactable = true;
            }
            else if (stageState == StageManager.StageState.Ad)
            {
                PlayIcon.SetActive(false);
                PlayLockIcon.SetActive(true);
                PlayButton.button.interactable = false;
            }
        }
        else
        {
            PlayIcon.SetActive(true);
            PlayLockIcon.SetActive(false);
            PlayButton.button.interactable = true;
        }
    }

    public void OnClickedDailyPuzzleButton()
    {
        // Clicks are ignored while a move clip is running, so the state can't change partway
        // through a transition.
        if (anim.isPlaying)
            return;

        if (state == State.Basic)
        {
            if (!mainUI.IsButtonPossible)
                return;

            // LoadDaily reports whether a daily stage could be loaded. On false nothing changes
            // and the state stays Basic.
            bool possible = GameManager.Instance.LoadDaily();

            if (possible)
            {
                string moveDailyAnimName;

                if(DailyPuzzleManager.DailyPuzzlePossible)
                {
                    moveDailyAnimName = MOVE_DAILY_ANIM;
                }
                else
                {
                    moveDailyAnimName = MOVE_DAILY_RESET_ANIM;
                    UpdateDailyResetButton();
                }

                // Speed is set back to 1 because the back button plays these same clips at speed
                // -1.
                anim[moveDailyAnimName].speed = 1f;
                anim.Play(moveDailyAnimName);
                PlayButton.SetShine(false);

                state = State.Daily;
                mainUI.TitleUI.HideAnim();
                mainUI.ChallengeUI.HideImmediatly();

                if (mainUI.BuyAllThemeButtonGame.IsShow)
                    mainUI.BuyAllThemeButtonGame.HideAnim();

                mainUI.ShowDailyPuzzleUI();

                AudioManager.Instance.PlayUIBGM(GameMode.Daily);
            }
        }
        else if (state == State.Daily && !anim.isPlaying)
        {
            // In the Daily state a second click starts the daily puzzle. The callback passed to
            // PlayDaily hides the daily info panel, animates the separator and hides these
            // buttons.
            GameManager.Instance.PlayDaily(()=> {
                mainUI.DailyPuzzleUI.HideImmediatly();
                mainUI.AddUIAnimation(mainUI.Separator, 0f, false, true);
                HideAnim();
            });
        }
    }

    public void OnClickedDailyBackButton()
    {
        if (anim.isPlaying)
            return;

        if (state == State.Daily)
        {
            string moveAnimName;

            // A visible reset button means the layout came from Move_Daily2, so that clip is the
            // one reversed. The daily icon's scale, position and play marker are also reset.
            if (DailyResetButton.IsShow)
            {
                moveAnimName = MOVE_DAILY_RESET_ANIM;
                dailyIcon.localScale = Vector3.one;
                dailyIcon.anchoredPosition = Vector2.zero;
                dailyIconPlay.SetActive(false);
            }
            else
            {
                moveAnimName = MOVE_DAILY_ANIM;
            }
            // Sampling the end of the play button's show clip snaps the button to its fully shown
            // pose before its inner object is switched off.
            PlayButton.buttonAnim["Button_Show"].time = PlayButton.buttonAnim["Button_Show"].length;
            PlayButton.buttonAnim.Play("Button_Show");
            PlayButton.buttonAnim.Sample();
            PlayButton.buttonAnim.Stop();

            PlayButton.button.gameObject.SetActive(false);

            // Speed -1 runs the move clip backward. If it isn't already playing, its time is set
            // to its length, so it starts from the daily end and runs back to Basic.
            anim[moveAnimName].speed = -1;

            if (!anim.isPlaying)
                anim[moveAnimName].time = anim[moveAnimName].length;

            anim.Play(moveAnimName);

            SetPlayButtonShine();
            mainUI.DailyPuzzleUI.HideImmediatly();
            GameManager.Instance.LoadCurrent();

            state = State.Basic;
        }
    }

    public void OnClickedPlayButton()
    {
        if (mainUI)
        {
            if (state == State.Daily)
                return;

            mainUI.Play();
        }
    }

    public void OnClickedDailyResetButton()
    {
        // Without a synchronized clock an error popup is shown instead of a reset. If a reset is
        // also pending, the screen goes back to Basic.
        if (!TimeManager.Instance.IsSync)
        {
            MainUI.Instance.CommonPopupUI.ShowPopup(LanguageManager.Instance.GetText(CommonPopupUI.ErrorTimeSyncStrKey));
            if (TimeManager.Instance.NeedReset)
            {
                OnClickedDailyBackButton();
            }
            return;
        }

        System.DateTime time = TimeManager.Instance.SynchronizedTime;
        string dateStr = time.ToString("yyyyMMdd");

        //문제를 풀고 나서 넘어간 경우라면 광고없이 리셋
        if (TimeManager.Instance.NeedReset)
        {
            DailyPuzzleManager.Reset();
            TimeManager.Instance.NeedReset = false;
            // After the manager is reset, the daily stage is reloaded. If none can be loaded, the
            // screen returns to Basic.
            bool possible = GameManager.Instance.LoadDaily();

            if(possible)
            {
                DailyResetButtonToDailyButton();
            }
            else
            {
                OnClickedDailyBackButton();
            }

            return;
        }

        // A puzzle that is still playable is reset straight away. Otherwise the reset is logged
        // and applied only in the video callback, through ResetDaily with the date string
        // formatted above.
        if (DailyPuzzleManager.DailyPuzzlePossible)
        {
            DailyResetButtonToDailyButton();
            GameManager.Instance.ResetDaily();
        }
        else
        {
            StageInfo info = MainUI.Instance.Game.StageInfo;
            if(info != null)
            {
                AnalyticsManager.Instance.DailyResetEvent(info.dateStr, info.stage.move);
            }

            GameAdManager.Instance.ShowAdVideo("RESET_DAILY", "DAILY", "daily_reset", string.Empty, string.Empty, () =>
            {
                ResetDaily(dateStr);
            },true);

        }


    }

    private void ResetDaily(string dateStr)
    {

        UserData.Instance.GetDailyReset(dateStr);
        DailyResetButtonToDailyButton();
        GameManager.Instance.ResetDaily();
    }
    /// <summary>
    /// Snaps the layout to the end of Move_Daily and swaps the reset button for the daily button.
    /// It then shows the marker and label and reinitialises the daily info panel.
    /// </summary>
    private void DailyResetButtonToDailyButton()
    {
        anim[MOVE_DAILY_ANIM].time = anim[MOVE_DAILY_ANIM].length;
        anim.Play(MOVE_DAILY_ANIM);
        anim.Sample();
        anim.Stop();
        DailyResetButton.HideImmediatly();
        DailyPuzzleButton.ShowImmediatly();
        DailyPuzzleButtonYet.SetActive(true);
        TextTimeAttack.gameObject.SetActive(true);
        MainUI.Instance.DailyPuzzleUI.Init();
    }

    private void UpdateDailyResetButton()
    {
        // The ad marker on the reset button shows only when ads have not been removed.
        DailyResetButtonAdObj.SetActive(!GameIAPManager.IsAdFree);
    }
}
