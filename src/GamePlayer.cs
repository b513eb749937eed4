/*
 * Runs one sliding-block puzzle stage: it builds block objects from a stage asset or saved
 * StageData, animates stages in and out, turns drags into whole-cell moves, and tracks undo,
 * hints, timing and analytics. A stage passes through the State values: load methods set
 * StartAnimation, the intro coroutine sets BeforePlay, Play zooms in, Pause zooms out, and
 * releasing the target block at the far side calls Finish. The blocks list, stageData.blocks and
 * every Move index share one index order. filledPositions holds every occupied cell, and the drag
 * limits are computed from it. MadeIdx counts stage builds, so coroutines started for an older
 * stage stop or skip their work once a newer one exists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GooglePlayGames;
using FirebaseEvent = Firebase.Analytics.FirebaseAnalytics;
using GameAnalyticsSDK;

public class GamePlayer : MonoBehaviour {

    /// <summary>
    /// Callback type handed to the load, zoom and animation methods; each of them invokes it at
    /// most once and accepts null.
    /// </summary>
    public delegate void voidDelNoArg();

    /// <summary>
    /// Pairs a block index with its intro ordering score; PlayStartAnimationB sorts these ascending
    /// so low-score blocks drop in first.
    /// </summary>
    private class BlockAnimUnit
    {
        public int idx;
        public int score;
        public BlockAnimUnit(int idx, int score)
        {
            this.idx = idx;
            this.score = score;
        }
    }

    /// <summary>
    /// Active hint: the solver result whose solution list is consumed from the front as the player
    /// follows it, plus the number of moves still covered by the hint.
    /// </summary>
    private class HintState
    {
        public int remainCount;//남은 힌트 횟수
        public SolveResult result;
        public HintState(SolveResult result, int count)
        {
            this.result = result;
            this.remainCount = count;

            // Adds one cell to the final move of the solution, e.g. a last step of delta 2 becomes
            // 3; ReleaseSelectedBlock counts a target at or past the last cell as finished, so
            // this extra cell still ends the stage.
            if(result.solution.Count > 0)
            {
                result.solution[result.solution.Count - 1] = new Move(result.solution[result.solution.Count - 1].index,result.solution[result.solution.Count-1].delta+1);
            }
        }
    }

    private StageAsset stageFile;
    /// <summary>
    /// Skin applied by LoadStage; it supplies block sounds and the background but stays set when a
    /// later stage has no skin.
    /// </summary>
    private StageSkin skin = null;
    private StageData stageData;
    /// <summary>
    /// When set, LoadStage writes this into the incoming StageInfo, so it also replaces the skin
    /// that createBlockObj reads.
    /// </summary>
    public StageSkin skinForTest = null;// 테스트용 스킨 강제 적용

    public GameObject BlockPrefab_2_1;
    public GameObject BlockPrefab_3_1;
    public GameObject BlockPrefab_T;
    public Wall WallPrefab;

    Wall wall;

    GameStatus gameStatus;

    Background background;
    /// <summary>
    /// Every cell occupied by any block, in stage grid coordinates; InitStage fills it, and DoMove
    /// and UndoBlock remove a block's cells before moving it and add them back afterwards.
    /// </summary>
    HashSet<Int3> filledPositions;
    /// <summary>
    /// Blocks in the same order as stageData.blocks; index i here is the block described by
    /// stageData.blocks[i] and by any Move with index i.
    /// </summary>
    List<Block> blocks;
    /// <summary>
    /// Set during InitStage and InitStageFromData; finishBlockAnimation slides this block out after
    /// a clear.
    /// </summary>
    Block targetblock; // 이거 media블록같은거는 추가하면 안될수도 있음 최종 게임에서는 필요없을수도 => 최종게임에서는 쓰임

    /// <summary>
    /// Decides whether Hint passes the stage asset to the solver or null.
    /// </summary>
    public bool newHintSystem = true; // false : old hint system, true : new hint method : slow but perfect

    MainUI mainUI;
    /// <summary>
    /// Finds the MainUI in the scene on first use and caches it; it stays null while none exists,
    /// and callers test it before using it.
    /// </summary>
    MainUI MainUI
    {
        get
        {
            if (mainUI == null)
            {
                mainUI = FindObjectOfType<MainUI>();
            }
            return mainUI;
        }
    }

    CameraController cc;

    public float ElapsedTime { get; private set; }
    public int RotateCount { get; private set; }
    public bool IsFirstDaily { get; private set; }

    public enum State
    {
        None,
        StartAnimation,
        BeforePlay,
        Play,
        Pause,
        Finish,
    }
    /// <summary>
    /// Current phase. Most input methods return early unless it is Play, and Finish uses Finish as
    /// a re-entry guard.
    /// </summary>
    State state;
    public bool IsFinish { get { return state == State.Finish; } }
    public bool IsPlay { get { return state == State.Play; } }
    public bool IsBeforePlay { get { return state == State.BeforePlay; } }
    public bool IsPause { get { return state == State.Pause; } }
    public bool IsAnimation { get { return state == State.StartAnimation; } }

    /// <summary>
    /// Uniform stage scale while not playing; ZoomOut tweens to it, and BanishTo reads any scale
    /// above 0.8 as zoomed in.
    /// </summary>
    float BeforePlayScale = 0.6f;
    float PlayScale = 0.95f;

    Transform stageParent;
    /// <summary>
    /// Build counter; LoadStage and RestartStage bump it, and coroutines compare a captured copy to
    /// drop work for a stage that has since been replaced.
    /// </summary>
    int MadeIdx = 0;
    /// <summary>
    /// The getters below return zero or empty values while no stage is loaded, so UI can poll them
    /// at any time.
    /// </summary>
    public Int3 Size { get { if (stageData != null) return stageData.size; else return Int3.Zero; } }
    public string Title { get { if (stageFile) return stageFile.name; else return string.Empty; } }
    public int MoveCount { get { if (gameStatus != null) return gameStatus.MoveCount; else return 0; } }
    public int BestMove { get { if (stageData != null) return stageData.BestMove; else return 0; } }

    /// <summary>
    /// 보통 0.5f
    /// </summary>
    public AnimationCurve BlockStartAnimCurve;
    /// <summary>
    /// 보통 0.5f
    /// </summary>
    public AnimationCurve BlockFinishAnimCurve;
    /// <summary>
    /// Upper bound on the whole block drop-in; the per-block interval is this divided by the block
    /// count, capped by BlockAppearIntervalMax.
    /// </summary>
    public float BlockAppearTotalTime = 0.8f;
    public float WallAppearWaitTime = 0.6f;
    public float BlockAppearIntervalMax = 0.1f;

    //move related
    Block selectedBlock = null;
    /// <summary>
    /// Cells of the selected block, ordered so that index 0 is furthest back along
    /// selectedBlockDirection.
    /// </summary>
    List<Int3> selectedBlockPositions;
    /// <summary>
    /// Index of the selected block in blocks, or -1 when nothing is selected; it becomes the index
    /// of the Move that DoMove pushes.
    /// </summary>
    int selectedBlockIdx = -1;
    Int3 selectedBlockDirection = Int3.Zero;

    /// <summary>
    /// Stage offset while not playing; it sits a little lower when ads are removed, 0.12 against
    /// 0.15.
    /// </summary>
    private Vector3 BeforePlayPosition
    {
        get
        {
            return GameIAPManager.IsAdFree ? new Vector3(0, 0.12f, 0) : new Vector3(0, 0.15f, 0);
        }
    }
    /// <summary>
    /// Stage offset during play, again lower without ads: 0.03 against 0.05.
    /// </summary>
    private Vector3 PlayPosition
    {
        get
        {
            return GameIAPManager.IsAdFree ? new Vector3(0, 0.03f, 0) : new Vector3(0, 0.05f, 0);
        }
    }

    /// <summary>
    /// Drag limits in stage-local units along the block direction, set by checkSelectedBlock;
    /// MoveBlock clamps the accumulated drag between them.
    /// </summary>
    float movableMin = 0;
    float movableMax = 0;
    public static float blockMargin = 0.05f;
    public static float BlockScale = 0.2f;
    /// <summary>
    /// Drag speed derived in MoveBlock from the last step's size and frame time.
    /// </summary>
    public static float BlockSpeed { get; private set; }
    /// <summary>
    /// Accumulated drag offset of the selected block in stage-local units; DoMove converts it to
    /// whole cells.
    /// </summary>
    float moved = 0;
    
    /// <summary>
    /// Seconds since the last real move in Main mode; Update lights the hint button once this
    /// passes hintShineTimeCut.
    /// </summary>
    float lastMoveBlockTime = 0f;
    private static readonly float hintShineTimeCut= 15f;

    private static readonly string FintSolutionStrKey = "HINT_FIND_SOLUTION";
    private static readonly string FailHintStrKey = "ERROR_FAIL_HINT";

    public GameObject HintPrefab_2;
    public GameObject HintPrefab_3;

    /// <summary>
    /// Counts Main stage clears across all instances; Finish only increments it.
    /// </summary>
    static int testClearCount;

    // Use this for initialization
    void Awake ()
    {
        // The collections are created here, once, and only cleared afterwards, so the Clear
        // methods can run before any stage has loaded.
        blocks = new List<Block>();
        filledPositions = new HashSet<Int3>();
        selectedBlockPositions = new List<Int3>();

        background = FindObjectOfType<Background>();
        cc = FindObjectOfType<CameraController>();
    }

    void Start()
    {
        state = State.None;
    }

    public StageInfo StageInfo
    {
        get;
        private set;
    }

    /// <summary>
    /// Rebuilds the current stage in place for Restart. The new parent goes straight to the play
    /// position, play scale and the current rotation. It skips LoadStage, so there is no last-stage
    /// save, no skin or background change and no camera reset.
    /// </summary>
    private void RestartStage(StageInfo info)
    {
        this.StageInfo = info;

        // Parent object name is the set name followed by the stage index, e.g. set "A" stage 3
        // gives "A3".
        string parentName = info.SetName + info.StageIdx;
        GameObject parentObj = new GameObject(parentName);
        MadeIdx++;
        parentObj.transform.parent = transform;
        parentObj.transform.localPosition = PlayPosition;
        parentObj.transform.localRotation = rotation;
        parentObj.transform.localScale = Vector3.one * PlayScale;
        stageParent = parentObj.transform;

        stageFile = info.stage;
        InitStage();
    }
    /// <summary>
    /// Common setup for every load path: it creates a fresh zoomed-out parent, resets rotation and
    /// camera, applies the skin, then builds blocks from saved data when given or from the stage
    /// asset otherwise.
    /// </summary>
    private void LoadStage(StageInfo info, StageData data = null)
    {
        this.StageInfo = info;
        StageManager.Instance.SetLastStage(info);

        string parentName = info.SetName + info.StageIdx;
        GameObject parentObj = new GameObject(parentName);
        MadeIdx++;
        parentObj.transform.parent = transform;
        parentObj.transform.localPosition = BeforePlayPosition;
        parentObj.transform.localRotation = Quaternion.identity;
        parentObj.transform.localScale = Vector3.one * BeforePlayScale;
        stageParent = parentObj.transform;

        InitRotation();
        bool reset = false;
        // Only the first tutorial stage asks the camera for a reset with the flag set.
        if (info.mode == GameMode.Tutorial && info.StageIdx == 0)
            reset = true;
        cc.ResetRotation(reset);

        stageFile = info.stage;
        
        if (skinForTest != null)
            info.skin = skinForTest;

        if (info.skin != null)
        {
            skin = info.skin;
            if (background)
            {
                background.ChangeBackground(info.skin.backgroundTexture);
            }

            // Block collision sounds follow the skin; without a skin the previous sounds stay.
            AudioManager.Instance.BlockBlockSFXs = skin.BlockSounds;
        }
        
        if (data != null)
        {
            InitStageFromData(data);
        }
        else if (stageFile)
        {
            InitStage();
        }
    }

    /// <summary>
    /// First stage shown: there is no old stage to banish, so it loads and starts the block drop-in
    /// after half a second.
    /// </summary>
    public void LoadFirst(StageInfo info,voidDelNoArg del = null)
    {
        LoadStage(info);
        // Readies iTween on the new parent before any tween runs on it.
        iTween.Init(stageParent.gameObject);
        StartCoroutine(PlayStartAnimationB(0.5f,true,del));
    }
    /// <summary>
    /// Next-stage transition: the old parent is detached and slid left while the new one slides in
    /// from the right.
    /// </summary>
    public void LoadNext(StageInfo info,voidDelNoArg del)
    {
        
        if (stageParent != null)
        {
            // Detaching first matters: Clear below destroys Block components found under this
            // transform, so the detached old stage keeps its blocks and they animate away with it.
            stageParent.parent = null;
            BanishLeft(stageParent);
        }

        Clear();

        LoadStage(info);

        AppearRight(stageParent,del);
    }
    /// <summary>
    /// Restart-style load from outside: the old blocks fall under physics while the new stage plays
    /// the drop-in intro.
    /// </summary>
    public void LoadRestart(StageInfo info,voidDelNoArg del)
    {
        if (stageParent != null)
        {
            stageParent.parent = null;
            StartCoroutine(BanishDown(stageParent));
        }

        Clear();

        LoadStage(info);

        StartCoroutine(PlayStartAnimationB(0.5f,true, del));
    }
    public void LoadPrev(StageInfo info, voidDelNoArg del)
    {
        if (stageParent != null)
        {
            stageParent.parent = null;
            BanishRight(stageParent);
        }

        Clear();

        LoadStage(info);

        AppearLeft(stageParent,del);
    }

    /// <summary>
    /// Like LoadNext, but the blocks come from saved StageData instead of the stage asset, which
    /// restores a partly played daily puzzle.
    /// </summary>
    public void LoadDailyRemain(StageInfo info, StageData remainData, voidDelNoArg del)
    {
        if (stageParent != null)
        {
            stageParent.parent = null;
            BanishLeft(stageParent);
        }

        Clear();

        LoadStage(info, remainData);

        AppearRight(stageParent, del);
    }

    /// <summary>
    /// Swaps stages with the drop-in intro instead of a slide; the intro waits 0.5 seconds only
    /// when an old stage was there to banish.
    /// </summary>
    public void ChangeStage(StageInfo info,voidDelNoArg del)
    {
        float time = 0;
        if (stageParent != null)
        {
            stageParent.parent = null;
            BanishLeft(stageParent);
            time = 0.5f;
        }

        Clear();

        LoadStage(info);

        StartCoroutine(PlayStartAnimationB(time,false, del));
    }

    public void DoBanishDown()
    {
        if (stageParent != null)
        {
            StartCoroutine(BanishDown(stageParent));
        }
    }

    /// <summary>
    /// Drops the blocks of a detached stage under physics, then destroys the stage a second later.
    /// Everything before the first yield runs synchronously inside StartCoroutine, so callers that
    /// call Clear right afterwards still have the blocks list filled for this loop.
    /// </summary>
    IEnumerator BanishDown(Transform tm, bool exceptTarget = false)
    {
        tm.parent = null;
        if (wall != null)
        {
            wall.gameObject.SetActive(false);
            if (wall.GoalObj != null)
            {
                wall.GoalObj.SetActive(false);
            }
        }

        for (int i = 0; i < blocks.Count; i++)
        {
            // With exceptTarget set, the target block stays put while the rest fall.
            if (exceptTarget && blocks[i].IsTarget)
                continue;

            Rigidbody rigid = blocks[i].GetComponent<Rigidbody>();
            // Switching to a non-kinematic, gravity-driven body with a random spin and push of up
            // to 2 and 1 per axis makes each block tumble differently.
            rigid.isKinematic = false;
            rigid.useGravity = true;

            float torqueFactor = 2;
            Vector3 randomTorque = new Vector3(Random.Range(-torqueFactor, torqueFactor),
                Random.Range(-torqueFactor, torqueFactor),
                Random.Range(-torqueFactor, torqueFactor));
            rigid.AddTorque(randomTorque, ForceMode.VelocityChange);

            float forceFactor = 1;
            Vector3 randomForce = new Vector3(Random.Range(-forceFactor, forceFactor),
                Random.Range(-forceFactor, forceFactor),
                Random.Range(-forceFactor, forceFactor));
            rigid.AddForce(randomForce, ForceMode.VelocityChange);

            BoxCollider col = blocks[i].GetComponent<BoxCollider>();
            // Colliders become solid so falling blocks bounce off each other instead of passing
            // through.
            col.isTrigger = false;
        }

        StartCoroutine(CallBlurNeedUpdateForTime(1f));
        yield return new WaitForSeconds(1);
        Destroy(tm.gameObject);
    }

    void BanishLeft(Transform tm)
    {
        Camera camera = Camera.main;
        Vector3 direction = -camera.transform.right;

        StartCoroutine(BanishTo(tm, direction));
    }
    void BanishRight(Transform tm)
    {
        Camera camera = Camera.main;
        Vector3 direction = camera.transform.right;

        StartCoroutine(BanishTo(tm, direction));
    }

    void AppearRight(Transform tm, voidDelNoArg del = null)
    {
        Camera camera = Camera.main;
        Vector3 direction = camera.transform.right;

        StartCoroutine(AppearFrom(tm, direction, del));
    }
    void AppearLeft(Transform tm, voidDelNoArg del = null)
    {
        Camera camera = Camera.main;
        Vector3 direction = -camera.transform.right;

        StartCoroutine(AppearFrom(tm, direction,del));
    }

    /// <summary>
    /// Slides a detached stage 1.3 units sideways from the zoomed-out position and destroys it
    /// after one second.
    /// </summary>
    IEnumerator BanishTo(Transform tm, Vector3 direction)
    {
        // A scale above 0.8 means the stage is at play scale (0.95), so it zooms out for 0.3
        // seconds before sliding.
        if (tm.transform.localScale.x > 0.8f)
        {
            // ZoomOut acts on stageParent, which by now may already be the new stage rather than
            // tm.
            ZoomOut(0.5f);

            StartCoroutine(CallBlurNeedUpdateForTime(0.3f));
            yield return new WaitForSeconds(0.3f);
        }

        iTween.Stop(tm.gameObject);
        iTween.MoveTo(tm.gameObject, iTween.Hash("position", BeforePlayPosition + direction * 1.3f, "time", 1f
            , "easeType", iTween.EaseType.easeOutExpo, "loopType", iTween.LoopType.none));
        StartCoroutine(CallBlurNeedUpdateForTime(1f));

        yield return new WaitForSeconds(1f);
        Destroy(tm.gameObject);
    }

    /// <summary>
    /// Asks UIBlur to refresh on every frame for the given number of seconds, covering the length
    /// of a tween.
    /// </summary>
    IEnumerator CallBlurNeedUpdateForTime(float time)
    {
        while (time > 0f)
        {
            UIBlur.NeedUpdate();
            time -= Time.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// Slides a new stage in from 1.3 units to the side. Block activation and wall creation run
    /// only when no newer stage was built in the 0.3 second lead-in, and only then does the state
    /// become BeforePlay.
    /// </summary>
    IEnumerator AppearFrom(Transform tm, Vector3 direction, voidDelNoArg del)
    {
        int NowMadeIdx = MadeIdx;

        StartCoroutine(CallBlurNeedUpdateForTime(0.3f));
        yield return new WaitForSeconds(0.3f);

        // MoveFrom starts the object at the offset position and tweens it back to where it
        // currently is.
        iTween.MoveFrom(tm.gameObject, iTween.Hash("position", BeforePlayPosition + direction * 1.3f, "time", 1f
            , "easeType", iTween.EaseType.easeOutExpo, "loopType", iTween.LoopType.none));

        if (NowMadeIdx == MadeIdx)
        {
            bool existTargetBlock = false;
            for (int i = 0; i < blocks.Count; i++)
            {
                blocks[i].gameObject.SetActive(true);
                if (blocks[i].IsTarget)
                {
                    existTargetBlock = true;
                }
            }
            // Only a stage with a target block gets a wall and goal; otherwise wall is set to
            // null.
            if (existTargetBlock)
            {
                wall = CreateWall(tm);
                if (wall)
                {
                    wall.Init(stageData);
                    wall.CreateGoal();
                }
            }
            else
            {
                wall = null;
            }
        }

        StartCoroutine(CallBlurNeedUpdateForTime(1f));
        yield return new WaitForSeconds(1f);
        
        if (NowMadeIdx == MadeIdx)
        {
            state = State.BeforePlay;
        }

        // The callback runs even when a newer stage replaced this one.
        if (del != null)
            del();
    }

    /// <summary>
    /// Creates StageData on demand so a size can be set before any stage is loaded.
    /// </summary>
    public void SetSize(Int3 size)
    {
        if (stageData == null)
            stageData = new StageData();
        stageData.size = size;
    }

    /// <summary>
    /// Tweens the stage to play scale and position. finishDel runs at once, while the tween is
    /// still running, not when it ends.
    /// </summary>
    public void ZoomIn(float time,voidDelNoArg finishDel = null)
    {
        StartCoroutine(CallBlurNeedUpdateForTime(time));
        iTween.ScaleTo(stageParent.gameObject, iTween.Hash("scale", Vector3.one * PlayScale, "time", time
            , "easeType", iTween.EaseType.easeOutExpo, "loopType", iTween.LoopType.none));
        iTween.MoveTo(stageParent.gameObject, iTween.Hash("position", PlayPosition, "time", time
            , "easeType", iTween.EaseType.easeOutExpo, "loopType", iTween.LoopType.none));

        if (finishDel != null)
            finishDel();
    }
    public void ZoomOut(float time)
    {
        StartCoroutine(CallBlurNeedUpdateForTime(time));
        iTween.ScaleTo(stageParent.gameObject, iTween.Hash("scale", Vector3.one * BeforePlayScale, "time", time
            , "easeType", iTween.EaseType.easeOutExpo, "loopType", iTween.LoopType.none));
        iTween.MoveTo(stageParent.gameObject, iTween.Hash("position", BeforePlayPosition, "time", time
            , "easeType", iTween.EaseType.easeOutExpo, "loopType", iTween.LoopType.none));
    }

    public bool IsFirstPlay { get; private set; }


    /// <summary>
    /// Starts play from BeforePlay or resumes it from Pause, returning true in both cases and false
    /// in any other state. A fresh start resets time and rotation counts, starts the game music and
    /// sends start analytics per mode. A resume restores the hint ghost and GIF recording.
    /// </summary>
    public bool Play()
    {
        if (state == State.BeforePlay)
        {
            state = State.Play;

            voidDelNoArg del = null;
            // In the tutorial, the zoom-in callback shows the drag or camera guide for the
            // matching tutorial stage.
            if (StageInfo.mode == GameMode.Tutorial)
            {
                del = delegate
                {
                    
                    if (StageInfo.StageIdx == TutorialManager.StepDragStageIdx)
                    {
                        MainUI.Instance.TutorialUI.ShowStepDrag();
                    }
                    else if (StageInfo.StageIdx == TutorialManager.StepCamearStageIdx)
                    {
                        MainUI.Instance.TutorialUI.ShowStepCamera();
                        // Restarts the angle total that SetRotation adds up during the camera
                        // tutorial step.
                        tutorialCameraMove = 0;
                    }
                };
            }

            ZoomIn(0.5f, del);

            ElapsedTime = 0f;
            RotateCount = 0;

            IsFirstDaily = false;

            if (MainUI)
            {
                MainUI.GameUI.Init(StageInfo);
                MainUI.GameUI.ShowAnim();
            }

            AudioManager.Instance.PlayGameBGM(StageInfo.mode);

            if (StageInfo.mode == GameMode.Tutorial)
            {
                AnalyticsManager.Instance.StageStartTutorialEvent(StageInfo.SetName, StageInfo.analyticsKey, StageInfo.StageIdx + 1);

                AnalyticsManager.Instance.ScreenEventFirebase("stage_play", StageInfo.analyticsKey);
                // The stage path uses a 1-based, three-digit index, e.g. StageIdx 6 gives
                // "/key/007".
                AnalyticsManager.Instance.ScreenEventGoogleAnalytics("stage", string.Format("/{0}/{1:000}", StageInfo.analyticsKey, StageInfo.StageIdx + 1));
            }
            else if (StageInfo.mode == GameMode.Main)
            {
                AnalyticsManager.Instance.StageStartMainEvent(StageInfo.SetName, StageInfo.analyticsKey, StageInfo.StageIdx + 1);
                // A Main stage that is already cleared also reports a restart event.
                if (UserData.Instance.GetStageClear(StageInfo.stage.name))
                {
                    AnalyticsManager.Instance.StageRestartMainEvent(StageInfo.analyticsKey, StageInfo.StageIdx + 1);
                }
                // Read before PlayStage records the play, so it is true only on the first play of
                // this stage.
                IsFirstPlay = !UserData.Instance.IsStagePlayed(StageInfo.stage.name);

                AnalyticsManager.Instance.ScreenEventFirebase("stage_play", StageInfo.analyticsKey);
                AnalyticsManager.Instance.ScreenEventGoogleAnalyticsWithDimension("stage", string.Format("/{0}/{1:000}", StageInfo.analyticsKey, StageInfo.StageIdx + 1), 3, IsFirstPlay.ToString());

                ReviewPopupManager.CheckShowPopup();
                UserData.Instance.PlayStage(this.StageInfo.stage.name);
            }
            else if (StageInfo.mode == GameMode.Daily)
            {
                AnalyticsManager.Instance.StageStartDailyEvent(StageInfo.SetName, StageInfo.StageIdx + 1, StageInfo.dateStr, StageInfo.stage.move);
                AnalyticsManager.Instance.ScreenEventFirebase("daily_play", StageInfo.dateStr);
                AnalyticsManager.Instance.ScreenEventGoogleAnalytics("daily", string.Format("/{0}", StageInfo.dateStr));
                

                // start Recording of the Gif.
                if (GifManager.IsOn)
                {
                    GifManager.Instance.StartRecord();
                }

                // A daily start while the first-daily flow was ignored or not shown counts as the
                // first daily; it is stored as Failed now and becomes Cleared only when Finish
                // runs.
                if (UserData.Instance.FirstDailyState == FirstDailyState.Ignored
                    || UserData.Instance.FirstDailyState == FirstDailyState.Not_Shown)
                {
                    IsFirstDaily = true;
                    UserData.Instance.SetDaliyFirstState(FirstDailyState.Failed);
                }
            }

            lastMoveBlockTime = 0;
            return true;
        }
        else if (state == State.Pause)
        {
            state = State.Play;
            ZoomIn(0.5f);

            if (MainUI)
            {
                MainUI.GameUI.UpdateUI();
                MainUI.GameUI.ShowAnim();
            }
            // Pause hid the hint ghost, so it is shown again here.
            if (IsHintNow)
            {
                ShowHintObj();
            }
            // Pause stopped the recording of a daily.
            if (StageInfo.mode == GameMode.Daily && GifManager.IsOn)
            {
                GifManager.Instance.StartRecord();
            }

            AudioManager.Instance.PlayGameBGM(StageInfo.mode);

            if (StageInfo.mode == GameMode.Tutorial)
            {
                AnalyticsManager.Instance.ScreenEventFirebase("stage_play", StageInfo.analyticsKey);
                AnalyticsManager.Instance.ScreenEventGoogleAnalytics("stage", string.Format("/{0}/{1:000}", StageInfo.analyticsKey, StageInfo.StageIdx + 1));
            }
            else if (StageInfo.mode == GameMode.Main)
            {
                AnalyticsManager.Instance.ScreenEventFirebase("stage_play", StageInfo.analyticsKey);
                AnalyticsManager.Instance.ScreenEventGoogleAnalyticsWithDimension("stage", string.Format("/{0}/{1:000}", StageInfo.analyticsKey, StageInfo.StageIdx + 1), 3, IsFirstPlay.ToString());

                ReviewPopupManager.CheckShowPopup();
            }
            else if (StageInfo.mode == GameMode.Daily)
            {
                AnalyticsManager.Instance.ScreenEventFirebase("daily_play", StageInfo.dateStr);
                AnalyticsManager.Instance.ScreenEventGoogleAnalytics("daily", string.Format("/{0}", StageInfo.dateStr));
            }

            lastMoveBlockTime = 0;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Leaves play only from Play: it switches to UI music, zooms out, hides the hint ghost and
    /// pauses a daily GIF recording.
    /// </summary>
    public void Pause()
    {
        if (state == State.Play)
        {
            AudioManager.Instance.PlayUIBGM(StageInfo.mode);

            ZoomOut(0.5f);
            if (IsHintNow)
            {
                HideHintObj();

            }
            if (StageInfo.mode == GameMode.Daily && GifManager.IsOn)
            {
                GifManager.Instance.PauseRecord();
            }

            state = State.Pause;
        }
    }

    /// <summary>
    /// Drops the current stage data, the block list, the occupied cells, the move history and any
    /// hint. It destroys only Block objects still under this transform, so a detached stage that is
    /// animating away is left alone.
    /// </summary>
    public void Clear()
    {
        this.StageInfo = null;

        stageData = null;

        filledPositions.Clear();

        blocks.Clear();

        Block[] blockObjs = GetComponentsInChildren<Block>();
        for (int i = 0; i < blockObjs.Length; i++)
        {
            Destroy(blockObjs[i].gameObject);
        }

        if (gameStatus != null)
            gameStatus.Clear();

        if(IsHintNow)
        {
            MainUI.GameUI.HideHints();
        }
        hintState = null;
        ClearHintObj();
    }

    /// <summary>
    /// Unlike Clear, this destroys the whole stage parent and leaves hint state and hint objects
    /// untouched.
    /// </summary>
    public void ClearAll()
    {
        this.StageInfo = null;

        stageData = null;

        filledPositions.Clear();

        blocks.Clear();

        if (stageParent)
            Destroy(stageParent.gameObject);

        if (gameStatus != null)
            gameStatus.Clear();
    }

    // restart reset the stage again
    public void Restart()
    {
        // A restart only applies during play; Main mode reports it with the current move count and
        // time, and the run no longer counts as a first play.
        if (state != State.Play)
        {
            return;
        }

        if (StageInfo.mode == GameMode.Main)
        {
            AnalyticsManager.Instance.StageResetMainEvent(StageInfo.SetName, StageInfo.analyticsKey, StageInfo.StageIdx + 1, MoveCount, (int)ElapsedTime, IsFirstPlay);
            IsFirstPlay = false;
        }

        StageInfo restartStageInfo = this.StageInfo;


        // The falling-blocks coroutine runs its setup at once, before Clear empties the lists, so
        // the old blocks fall while RestartStage builds new ones in place.
        StartCoroutine(BanishDown(stageParent));
        Clear();
        RestartStage(restartStageInfo);

        // The intro sets BeforePlay when it ends; this callback then moves straight to Play, since
        // the stage is already at play scale.
        StartCoroutine(PlayStartAnimationB(0.5f,true, delegate
        {
            state = State.Play;
        }));
    }

    /// <summary>
    /// Builds a fresh StageData from the asset, creates one block object per block in order, fills
    /// the occupied cells and resets the move history and counters. It leaves the state at
    /// StartAnimation until the intro finishes.
    /// </summary>
    void InitStage()
    {
        stageData = new StageData();
        stageData.Load(stageFile.stage);
        stageData.BestMove = stageFile.move;
        targetblock = null;

        for (int i = 0; i < stageData.blocks.Count; i++)
        {
            BlockData b = stageData.blocks[i];
            createBlockObj(stageData, b, i);

            if (b.isTarget)
            {
                // blocks[i] is the object just created for stageData.blocks[i], given the index
                // order createBlockObj keeps.
                targetblock = blocks[i];
            }

            for (int j = 0; j < b.positions.Count; j++)
            {
                filledPositions.Add(b.positions[j]);
            }
        }

        gameStatus = new GameStatus();

        state = State.StartAnimation;

        ElapsedTime = 0f;
        RotateCount = 0;

        IsFirstDaily = false;

    }

    /// <summary>
    /// Same as InitStage, but it adopts the given StageData object itself, with its current block
    /// positions, and keeps the asset's best move count out of it.
    /// </summary>
    void InitStageFromData(StageData data)
    {
        stageData = data;

        for (int i = 0; i < stageData.blocks.Count; i++)
        {
            BlockData b = stageData.blocks[i];
            createBlockObj(stageData, b, i);
            
            if (b.isTarget)
            {
                targetblock = blocks[i];
            }

            for (int j = 0; j < b.positions.Count; j++)
            {
                filledPositions.Add(b.positions[j]);
            }
        }
        gameStatus = new GameStatus();

        state = State.StartAnimation;
        ElapsedTime = 0f;
        RotateCount = 0;

        IsFirstDaily = false;
    }

    /// <summary>
    /// Drops blocks in one at a time from three units above, ordered by position, then waits, adds
    /// the wall with a wave and sound at the grid centre, and enters BeforePlay. It stops at each
    /// wait if a newer stage was built meanwhile.
    /// </summary>
    IEnumerator PlayStartAnimationB(float delay = 0f,bool preExistTargetBlock = true, voidDelNoArg del = null)
    {
        int nowMadeIdx = MadeIdx;
        yield return new WaitForSeconds(delay);

        int xScore = 1;
        int yScore = 3;
        int zScore = -1;
        //easy pos+ => far 
        // hard pos- => far => fail

        List<BlockAnimUnit> blockAnims = new List<BlockAnimUnit>();
        for (int i = 0; i < stageData.blocks.Count; i++)
        {
            BlockData b = stageData.blocks[i];
            // A block facing +z is scored by its last cell, any other block by its first cell.
            Int3 p = b.Direction.z > 0 ? b.positions[b.positions.Count - 1] : b.positions[0];

            // Score is x + 3y − z, e.g. cell (2,0,1) scores 1 and cell (0,1,0) scores 3, so lower
            // and nearer blocks appear first.
            int score = p.x * xScore + p.y * yScore + p.z * zScore;

            blockAnims.Add(new BlockAnimUnit(i, score));
        }

        //List sort
        blockAnims.Sort((BlockAnimUnit A, BlockAnimUnit B) => {
            return A.score - B.score;
        }
        );

        float totalTime = BlockAppearTotalTime;

        Vector3 Dir = new Vector3(0, 1, 0);
        for (int i = 0; i < blockAnims.Count; i++)
        {
            if (nowMadeIdx != MadeIdx)
            {
                yield break;
            }

            int idx = blockAnims[i].idx;

            Block block = blocks[idx];

            Vector3 targetPosition = block.transform.position;
            block.transform.localPosition += Dir * 3;
            block.gameObject.SetActive(true);

            block.TweenPosition(stageData.size, BlockScale, blockMargin,BlockStartAnimCurve,true);
            
            // The interval spreads the total time over all blocks but never exceeds the cap, e.g.
            // 0.8 s over 10 blocks gives 0.08 s, while 4 blocks give 0.2 s capped to 0.1 s.
            float waitTime = Mathf.Min(totalTime / (float)blockAnims.Count,BlockAppearIntervalMax);


            StartCoroutine(CallBlurNeedUpdateForTime(waitTime));
            yield return new WaitForSeconds(waitTime);
        }

        StartCoroutine(CallBlurNeedUpdateForTime(WallAppearWaitTime));
        yield return new WaitForSeconds(WallAppearWaitTime);

        if (nowMadeIdx != MadeIdx)
        {
            yield break;
        }

        wall = CreateWall(stageParent);
        if (wall)
        {
            wall.Init(stageData);

            // Centre of the grid in local space: (size − 1) / 2 in block coordinates converted to
            // a position.
            Vector3 tempVec = BlockHelper.blockPosToWorldPos(stageData.size, (stageData.size - Int3.One).ToVec3() / 2f, BlockScale);

            wall.createWave(tempVec, 1f, Color.white, true);
            AudioManager.Instance.PlayCubeMakeSound(transform.TransformPoint(tempVec), AudioManager.SEVolume);
            wall.CreateGoal();
        }

        state = State.BeforePlay;

        if (del != null)
            del();
    }

    /// <summary>
    /// Creates the scene object for one block. It picks the target prefab or the 2- or 3-cell
    /// prefab, taking skin prefabs first, strips the prefab's own Block and Collider, and wraps the
    /// mesh in a new empty parent carrying a fresh Block. The block starts inactive and is appended
    /// to blocks.
    /// </summary>
    void createBlockObj(StageData stageData, BlockData data, int index)
    {
        GameObject prefab = null;
        
        if (data.isTarget)
        {
            prefab = BlockPrefab_T;
        }
        else if (data.positions.Count == 2)
        {
            prefab = StageInfo != null && StageInfo.skin != null ? StageInfo.skin.Block2 : BlockPrefab_2_1;
        }
        else if (data.positions.Count == 3)
        {
            prefab = StageInfo != null && StageInfo.skin != null ? StageInfo.skin.Block3 : BlockPrefab_3_1;
        }

        if (prefab == null)
        {
            Debug.LogError("null prefab");
            return;
        }

        GameObject obj = Instantiate(prefab);
        Block b = obj.GetComponent<Block>();
        // DestroyImmediate removes the components in this frame, so no stray Block or Collider on
        // the mesh can take part in selection.
        if (b)
            DestroyImmediate(b);
        Collider c = obj.GetComponent<Collider>();
        if (c)
            DestroyImmediate(c);


        // 가림 방지 을 위해 별도 부모

        GameObject empty = new GameObject(string.Format("Block {0}", index));

        obj.transform.parent = empty.transform;

        Block block = empty.AddComponent<Block>();
        empty.transform.parent = stageParent;
        block.Init(index, data, obj);
        block.ResetTransform(stageData.size, BlockScale, blockMargin);
        block.gameObject.SetActive(false);

        blocks.Add(block);
    }

    

    /// <summary>
    /// Time counts only during Play; in Main mode the hint button shines once 15 seconds pass
    /// without a move while no hint is active.
    /// </summary>
    void Update()
    {
        if (state == State.Play)
        {
            ElapsedTime += Time.deltaTime;
            
            if(StageInfo != null && StageInfo.mode == GameMode.Main)
            {
                lastMoveBlockTime += Time.deltaTime;
                if (!IsHintNow && lastMoveBlockTime > hintShineTimeCut)
                {
                    MainUI.Instance.GameUI.ShineHintButton(true);
                }
                else
                {
                    MainUI.Instance.GameUI.ShineHintButton(false);
                }
            }
        }
    }

    public bool IsBlockSelected()
    {
        return selectedBlock != null;
    }

    /// <summary>
    /// Movement axis of the selected block converted into world space through the stage rotation
    /// and scale.
    /// </summary>
    public Vector3 BlockMovableDirection()
    {
        return stageParent.TransformVector(selectedBlockDirection.ToVec3());
    }

    /// <summary>
    /// Selects a block for dragging only during play when nothing else is selected. It is refused
    /// while the camera tutorial step is showing, and on success it computes the drag limits.
    /// </summary>
    public bool SelectBlock(Block block)
    {
        if (selectedBlock)
            return false;

        if (!block)
            return false;


        if (!IsPlay)
            return false;

        if (StageInfo != null && StageInfo.mode == GameMode.Tutorial
            && StageInfo.StageIdx == TutorialManager.StepCamearStageIdx
            && MainUI.Instance.TutorialUI.IsStepCamera)
        {
            return false;
        }

        selectedBlock = block;
        selectedBlock.Selected = true;
        checkSelectedBlock();
        return true;
    }

    /// <summary>
    /// Adds a drag step and clamps the total to the limits, moving the block by only the clamped
    /// change. With moved 0.3, max 0.42 and a step of 0.2, the block moves 0.12.
    /// </summary>
    public void MoveBlock(float magnitude)
    {
        float next = Mathf.Clamp(moved + magnitude, movableMin, movableMax);

        BlockSpeed = Mathf.Abs(magnitude / Time.deltaTime / 5f);

        selectedBlock.transform.localPosition += (next - moved) * selectedBlockDirection.ToVec3();

        moved = next;
    }

    /// <summary>
    /// Reverses the latest move: it needs play, no active hint, at least one move, and an undo left
    /// unless undos are free. It moves the block back by the negated delta at once and then tweens
    /// it to match.
    /// </summary>
    public void UndoBlock()
    {
        
        if (!IsPlay)
            return;

        if (IsHintNow)
            return;
        if (gameStatus.MoveCount > 0)
        {
            if (!GameIAPManager.IsUndoFree && UserData.Instance.UndoCount <= 0)
                return;

            AnalyticsManager.Instance.StageUndoOkay(StageInfo.SetName, StageInfo.analyticsKey, StageInfo.StageIdx + 1, MoveCount, (int)ElapsedTime, IsFirstPlay);

            UserData.Instance.UseUndo();

            Move moved = gameStatus.PopMove();

            Block block = blocks[moved.index];


            // 의도적으로 tween을 적용하지 않고 바로 이동 시킨다, TweenFinish에서 위치에 따른 높이 조정이 있기 때문
            // TweenPosition -> Move 순으로 호출 해야 한다면, delay을 추가하거나 destroy을 막아야 함
            List<Int3> poss = block.GetPositions();
            for (int i = 0; i < poss.Count; i++)
            {
                filledPositions.Remove(poss[i]);
            }

            // A recorded move of delta 2 moves the block −2 cells along its own direction.
            Int3 direction = -moved.delta * block.Direction;

            block.Move(direction);
            // tween 을 양방향 으로 적용
            block.TweenPosition(stageData.size, BlockScale, blockMargin);

            poss = block.GetPositions();
            for (int i = 0; i < poss.Count; i++)
            {
                filledPositions.Add(poss[i]);
            }

        }
    }

    /// <summary>
    /// Snapshot of the board for the solver: a copy of every block's data shifted by that block's
    /// Moved offset, optionally without the target. It depends on blocks and stageData.blocks
    /// sharing one index order.
    /// </summary>
    public StageData CurrentStateStageData(bool addTargetblock = true)
    {
        StageData newStageData = new StageData();

        newStageData.size = stageData.size;

        for (int i = 0; i < stageData.blocks.Count; i++)
        {
            BlockData data = new BlockData(stageData.blocks[i]);
            for (int j = 0; j < data.positions.Count; j++)
            {
                data.positions[j] = data.positions[j] + blocks[i].Moved;
            }


            if (!addTargetblock && data.isTarget)
            {
                continue;
            }
                

            newStageData.blocks.Add(data);
        }

        return newStageData;
    }

    public bool IsHintNow { get { return hintState != null; } }


    HintState hintState = null;
    /// <summary>
    /// Longest solution seen so far in the tutorial, starting at 3; it only decreases, so each
    /// shorter distance reports its design event once.
    /// </summary>
    int hintStep = 3;
    /// <summary>
    /// Tutorial hint: solves the current board synchronously after every move and rebuilds the hint
    /// with a budget of 10.
    /// </summary>
    void TutorialHint()
    {
        StageData newStageData = CurrentStateStageData(true);

        SolveResult result = StageSolver.SolveStage(newStageData);

        if (hintState != null)
        {
            int preCount = hintState.result.solution.Count;

            if (result.solution.Count > 0 && result.solution.Count < hintStep)
            {
                // The event number counts progress, e.g. a solution of 2 moves logs stage_002 and
                // one move logs stage_003.
                GameAnalytics.NewDesignEvent(string.Format("tutorial:stage_002:stage_{0:000}",4 - result.solution.Count));
                hintStep = result.solution.Count;
            }
        }

        hintState = new HintState(result, 10);

        MakeHintObj();
    }

    /// <summary>
    /// Starts an asynchronous solve of the current board behind a busy indicator. A hint is used
    /// only when a solution comes back; a failed solve shows an error popup instead. The hint
    /// covers the number of moves that RushHourHelper derives from the stage's best move count.
    /// </summary>
    public void Hint()
    {
        if (!IsPlay)
            return;

        if (IsHintNow)
            return;

        if (!GameIAPManager.IsHintFree)
        {
            // I dont have hint.
            if (UserData.Instance.HintCount <= 0)
            {
                return;
            }
        }

        StageData newStageData = CurrentStateStageData(true);


        MainUI.Instance.IndicatorUI.SetDesc(LanguageManager.Instance.GetText(FintSolutionStrKey));

        MainUI.Instance.IndicatorUI.ShowUI();
        StartCoroutine(StageSolver.SolveStageInGame(newStageData, newHintSystem ? StageInfo.stage : null, delegate (SolveResult result)
        {
            MainUI.Instance.IndicatorUI.HideUI();

            if (!result.isClear)
            {
                MainUI.CommonPopupUI.ShowPopup(LanguageManager.Instance.GetText(FailHintStrKey));
                return;
            }


            UserData.Instance.UseHint();
            AnalyticsManager.Instance.StageHintOkay(StageInfo.SetName, StageInfo.analyticsKey, StageInfo.StageIdx + 1, MoveCount, (int)ElapsedTime, IsFirstPlay);


            hintState = new HintState(result, RushHourHelper.HintMoveCount(stageData.BestMove));


            MakeHintObj();
            MainUI.GameUI.ShowHint();
            MainUI.GameUI.UpdateHintButton();
        })
        );
    }

    /// <summary>
    /// Shows the next hinted move: a ghost of the block, sized like it and flattened for the
    /// target, loops from the block's position to where the move ends, while the real block shines.
    /// </summary>
    void MakeHintObj()
    {
        ClearHintObj();
        if (hintState == null)
            return;
        if (hintState.result.solution.Count == 0)
            return;
        int blockIdx = hintState.result.solution[0].index;
        int movePos = hintState.result.solution[0].delta;

        // Offset of the move in local units, e.g. delta 2 with BlockScale 0.2 gives 0.4 along the
        // block direction.
        Vector3 dir = blocks[blockIdx].Direction.ToVec3() * movePos * BlockScale;

        // obj 생성
        if (blocks[blockIdx].Length == 2)
        {
            hintObj = Instantiate(HintPrefab_2);
        }
        else
        {
            hintObj = Instantiate(HintPrefab_3);
        }
        hintObj.transform.parent = stageParent;


        // pos 설정
        Vector3 start = blocks[blockIdx].GetWorldPosition(Size, BlockScale);

        hintObj.transform.localPosition = start;
        hintObj.transform.rotation = blocks[blockIdx].MeshObj.transform.rotation;
        hintObj.transform.localScale = blocks[blockIdx].transform.localScale * 0.9f * Block.blockModelScaleFactor;

        if (blocks[blockIdx].IsTarget)
        {
            hintObj.transform.localScale = new Vector3(hintObj.transform.localScale.x, hintObj.transform.localScale.y*0.8f, hintObj.transform.localScale.z);
        }


        // 힌트 object 작동
        shineBlock = blocks[blockIdx];
        shineBlock.HintShine();
        iTween.MoveTo(hintObj, iTween.Hash("position"
            , start + dir, "islocal", true,"time", 1f, "easeType", "easeInOutExpo", "loopType", iTween.LoopType.loop,"delay",0.1));
    }

    /// <summary>
    /// Removes the ghost and stops the shine. Clear, Finish and MakeHintObj call this so that only
    /// one ghost ever exists.
    /// </summary>
    void ClearHintObj()
    {
        if (hintObj != null)
        {
            Destroy(hintObj);
            hintObj = null;
        }

        if (shineBlock != null)
        {
            shineBlock.StopShine();
            shineBlock = null;
        }
    }

    /// <summary>
    /// Pause hides the hint without discarding it, so ShowHintObj can bring back the same ghost.
    /// </summary>
    void HideHintObj()
    {
        if (hintObj)
            hintObj.SetActive(false);
        if (shineBlock != null)
        {
            shineBlock.StopShine();
        }
    }

    void ShowHintObj()
    {
        if (hintObj)
            hintObj.SetActive(true);
        if(shineBlock != null)
        {
            shineBlock.HintShine();
        }
    }

    GameObject hintObj;
    Block shineBlock;

    /// <summary>
    /// Runs after the hinted move has been applied. The tutorial re-solves from scratch; other
    /// modes drop the completed step and spend one from the budget, ending the hint when the budget
    /// or the solution runs out.
    /// </summary>
    void HintMove(Move move)
    {
        if (!IsHintNow)
        {
            
            return;
        }

        if (hintState.result.solution.Count == 0)
        {
            // there is no solution. but the result.isClear..?
            hintState = null;
            return;
        }

        if (StageInfo.mode == GameMode.Tutorial)
        {
            TutorialHint();
            return;
        }

        hintState.result.solution.RemoveAt(0);
        hintState.remainCount--;

        if (hintState.remainCount == 0 || hintState.result.solution.Count == 0)
        {
            ClearHintObj();
            MainUI.GameUI.UseHint(hintState.remainCount);
            hintState = null;
            MainUI.GameUI.HideHints();
        }
        else
        {
            MainUI.GameUI.UseHint(hintState.remainCount);
            MakeHintObj();
        }
    }

    /// <summary>
    /// Degrees of rotation added up during the camera tutorial step.
    /// </summary>
    float tutorialCameraMove = 0f;
    /// <summary>
    /// Sets the stage rotation. During the camera tutorial step it adds up the angle turned on each
    /// call, and once the total passes 45 degrees it ends that step and starts the tutorial hint.
    /// </summary>
    public void SetRotation(Quaternion rotation)
    {
        if (StageInfo != null && StageInfo.mode == GameMode.Tutorial
            && StageInfo.StageIdx == TutorialManager.StepCamearStageIdx
            && MainUI.Instance.TutorialUI.IsStepCamera)
        {
            float angle = Quaternion.Angle(this.rotation, rotation);
            tutorialCameraMove += angle;

            if (tutorialCameraMove > 45f)
            {
                GameAnalytics.NewDesignEvent("tutorial:stage_002:stage_001");

                MainUI.Instance.TutorialUI.HideStepCamera();
                TutorialHint();
            }

        }

        this.rotation = rotation;
        if (stageParent)
        {
            stageParent.rotation = rotation;
        }
    }

    /// <summary>
    /// Commits the drag. It turns the accumulated offset into a whole-cell delta, moves the block
    /// to match, and records a Move whenever the block changed cell, which also resets the idle
    /// hint timer. It refreshes filledPositions around the move.
    /// </summary>
    public void DoMove()
    {
        for (int i = 0; i < selectedBlockPositions.Count; i++)
        {
            filledPositions.Remove(selectedBlockPositions[i]);
        }

        // moved 값을 블록의 방향 * BlockScale 의배수로 변경한다.
        Int3 delta = new Int3(selectedBlockDirection.ToVec3() * moved / BlockScale);

        // After a clear the block keeps its cells and only the occupied set is refreshed.
        if (!IsFinish)
        {
            selectedBlock.Move(delta);
            selectedBlock.TweenPosition(stageData.size, BlockScale, blockMargin);
        }

        // delta와 방향의 내적으로 블록이 이동한 칸 수를 계산하여 move에 넣는다.
        int dotResult = Int3.Dot(delta, selectedBlockDirection);

        if (dotResult != 0)
        {
            Move move = new Move(selectedBlockIdx, dotResult);
            gameStatus.PushMove(move);
            lastMoveBlockTime = 0;

            if (this.StageInfo != null)
            {
                if (this.StageInfo.mode == GameMode.Tutorial)
                {
                    AnalyticsManager.Instance.InStageTutoMoveEvent();
                }
                else if (StageInfo.mode == GameMode.Daily)
                {
                    AnalyticsManager.Instance.InDailyMoveEvent();
                }
                else
                {
                    AnalyticsManager.Instance.InStageMoveEvent(IsFirstPlay);
                }
            }
        }

        List<Int3> newPositions = selectedBlock.GetPositions();
        for (int i = 0; i < newPositions.Count; i++)
        {
            filledPositions.Add(newPositions[i]);
        }
    }


    /// <summary>
    /// Ends a drag. With a hint active outside the tutorial, only the hinted block dragged in the
    /// hinted direction moves, snapped to the exact hinted distance; any other drag tweens back
    /// without changing cells. Afterwards it checks whether the target reached the far side and
    /// clears the selection before Finish runs.
    /// </summary>
    public void ReleaseSelectedBlock()
    {
        if (!selectedBlock)
            return;

        if (IsHintNow && StageInfo.mode != GameMode.Tutorial)
        {
            // check 
            if (selectedBlockIdx == hintState.result.solution[0].index)
            {
                Int3 delta = new Int3(selectedBlockDirection.ToVec3() * moved / BlockScale);
                int dotResult = Int3.Dot(delta, selectedBlockDirection);
                
                Move hintMove = hintState.result.solution[0];
                // Same sign means same direction: with hint delta 2 and a drag of 1 cell, 2 × 1 >
                // 0, so moved becomes 2 × BlockScale and the block moves the full 2 cells.
                if (hintMove.delta*dotResult > 0)
                {
                    moved = BlockScale * hintMove.delta;
                    DoMove();
                    HintMove(hintMove);
                }
                else
                {
                    // Move was never called, so the block's cells are unchanged and the tween
                    // returns it to them.
                    selectedBlock.TweenPosition(stageData.size, BlockScale, blockMargin);
                }
            }
            else
            {
                selectedBlock.TweenPosition(stageData.size, BlockScale, blockMargin);
            }
        }
        else
        {
            DoMove();

            if (StageInfo != null && StageInfo.mode == GameMode.Tutorial
                && IsHintNow)
                TutorialHint();
        }

        bool  isFinish = false;

        if (selectedBlock.IsTarget)
        {
            // Far edge of the grid along the target's direction, e.g. direction (1,0,0) and size x
            // 6 give 6; a last cell at 5 reaches 5 ≥ 5 and finishes.
            int goalPos = Int3.Dot(selectedBlock.Direction, Size);
            List<Int3> poss = selectedBlock.GetPositions();

            int currentPos = Int3.Dot(selectedBlock.Direction, poss[poss.Count - 1]);

            // The selection fields are reset before Finish runs. Finish then sees no selected
            // block and does not call ReleaseSelectedBlock again. The last hint move pushes the
            // block one cell further, so a cell at or past the wall finishes.
            if (currentPos >= goalPos - 1)
            {
                isFinish = true;
            }
        }

        selectedBlockPositions.Clear();
        selectedBlockIdx = -1;
        selectedBlock.Selected = false;
        selectedBlock = null;
        movableMin = 0;
        movableMax = 0;

        if (isFinish)
        {
            Finish();
        }
    }

    /// <summary>
    /// Maps a world point into stage-local grid coordinates by removing the parent position,
    /// rotation and scale, then returns the first block holding that cell, or null. Only the x
    /// scale is used, since the stage is scaled uniformly.
    /// </summary>
    public Block GetBlockAtPosition(Vector3 position)
    {
        position = Quaternion.Inverse(stageParent.rotation) * (position - stageParent.position) / stageParent.localScale.x;
        Int3 b = BlockHelper.WorldPosToblockpos(stageData.size, position, BlockScale);
        for (int i = 0; i < blocks.Count; i++)
        {
            List<Int3> poss = blocks[i].GetPositions();
            if (poss.Contains(b))
                return blocks[i];
        }
        return null;
    }

    /// <summary>
    /// Stage rotation kept apart from the transform, so RestartStage can reapply it and SetRotation
    /// can measure tutorial turns against it.
    /// </summary>
    Quaternion rotation = Quaternion.identity;
    public void InitRotation()
    {
        rotation = Quaternion.identity;
        if (stageParent)
        {
            stageParent.rotation = rotation;
        }
    }

    public Quaternion GetRotation()
    {
        return rotation;
    }

    public void RotateEvent()
    {
        if (this.StageInfo != null)
        {
            if (this.StageInfo.mode == GameMode.Tutorial)
            {
                AnalyticsManager.Instance.InStageTutoRotateEvent();
            }
            else if (StageInfo.mode == GameMode.Daily)
            {
                AnalyticsManager.Instance.InDailyRotateEvent();
            }
            else
            {
                AnalyticsManager.Instance.InStageRotateEvent(IsFirstPlay);
            }

        }

        RotateCount++;
    }

    /// <summary>
    /// Computes how far the selected block may slide. It orders its cells along the axis, counts
    /// empty cells behind it while they stay at or above coordinate 0, and counts empty cells ahead
    /// of it while they stay below the grid size. It also resets moved.
    /// </summary>
    private void checkSelectedBlock()
    {
        if (!selectedBlock)
            return;

        selectedBlockIdx = -1;

        for (int i = 0; i < blocks.Count; i++)
        {
            if (blocks[i] == selectedBlock)
            {
                selectedBlockIdx = i;
                break;
            }
        }

        selectedBlockPositions.Clear();

        selectedBlockPositions = selectedBlock.GetPositions();
        selectedBlockDirection = selectedBlock.Direction;

        // Reversing puts the rearmost cell first, so the backward scan starts at index 0 and the
        // forward scan at the last index.
        if (Int3.Dot(selectedBlockPositions[0], selectedBlockDirection) >
            Int3.Dot(selectedBlockPositions[selectedBlockPositions.Count - 1], selectedBlockDirection))
        {
            selectedBlockPositions.Reverse();
        }

        int nearCount = 0;
        Int3 tempInt = selectedBlockPositions[0] + (nearCount - 1) * selectedBlockDirection;

        while (Int3.Dot(tempInt, selectedBlockDirection) >= 0 && !filledPositions.Contains(tempInt))
        {
            nearCount--;
            tempInt = selectedBlockPositions[0] + (nearCount - 1) * selectedBlockDirection;
        }

        int movableCount = 0;
        tempInt = selectedBlockPositions[selectedBlockPositions.Count - 1] + (movableCount + 1) * selectedBlockDirection;

        while (Int3.Dot(tempInt, selectedBlockDirection) < Int3.Dot(stageData.size, selectedBlockDirection)
            && !filledPositions.Contains(tempInt))
        {
            movableCount++;
            tempInt = selectedBlockPositions[selectedBlockPositions.Count - 1] + (movableCount + 1) * selectedBlockDirection;
        }

        // Each limit adds a 0.1-cell overshoot, e.g. cells x=2,3 in an empty 6-wide row give
        // counts −2 and 2, so the range is −0.42 to 0.42 with BlockScale 0.2.
        movableMin = (nearCount - blockMargin * 2) * BlockScale;
        movableMax = (movableCount + blockMargin * 2) * BlockScale;

        moved = 0;
    }

    // called when a stage finish
    public void Finish()
    {
        if (IsFinish)
            return;

        // The wall is used without a null check here, even though a wall only exists when the
        // stage has a target.
        wall.CreateClearEffect();

        state = State.Finish;
        int fromStar = 0;

        if (selectedBlock != null)
        {
            ReleaseSelectedBlock();
        }

        int moveCount = gameStatus.MoveCount;

        // Read before this clear is saved; comparing it with the value afterwards shows whether
        // this clear opened the daily puzzle.
        bool beforeDailyPuzzleOpen = DailyPuzzleManager.IsDailyPuzzleOpen;

        if (StageInfo == null)
            return;

        if (StageInfo.mode == GameMode.Tutorial)
        {
            UserData.Instance.SetTutorialStep(StageInfo.StageIdx + 1);

            AnalyticsManager.Instance.StageCompleteTutorialEvent(StageInfo.SetName, StageInfo.analyticsKey, 
                StageInfo.StageIdx + 1, moveCount, RotateCount, (int)ElapsedTime);

            MainUI.Instance.TutorialUI.HideAll();
        }
        else if (StageInfo.mode == GameMode.Main)
        {

            testClearCount++;


            // The star rating from before this clear, read before ClearChallenge stores the new
            // move count; toStar then comes from this run's moves against the stage's move value.
            fromStar = StageManager.ChallengeStar(StageInfo);
            UserData.Instance.ClearChallenge(stageFile.name, moveCount);
            int toStar = StageManager.ChallengeStar(StageInfo.stage.move, moveCount);

            string averageStar = UserData.Instance.AverageStarTier;

            AnalyticsManager.Instance.StageCompleteMainEvent(StageInfo.SetName, StageInfo.analyticsKey, StageInfo.StageIdx + 1, moveCount,
                fromStar, toStar, (int)ElapsedTime, IsFirstPlay, averageStar);
        }
        else if (StageInfo.mode == GameMode.Daily)
        {
            int dScore = DailyPuzzleManager.TimeToScore(ElapsedTime);

            AnalyticsManager.Instance.StageCompleteDailyEvent(StageInfo.SetName, StageInfo.StageIdx + 1, StageInfo.stage.move, StageInfo.dateStr, dScore, moveCount, (int)ElapsedTime);

            string saveDateStr = StageInfo.dateStr;

            // A daily clear shows its result from the rank callback, on success or failure,
            // instead of from the two-second timer below.
            DailyPuzzleManager.SendRankAndUpdateRank(StageInfo.dailyPuzzleDateTime.DayOfWeek, dScore, delegate
            {
                showResultPopup(fromStar, moveCount, ElapsedTime);
                DailyPuzzleManager.CheckRecordAchievement();
            }, delegate
            {
                showResultPopup(fromStar, moveCount, ElapsedTime);
            });

            DailyPuzzleManager.ClearDailyPuzzle(StageInfo.dateStr);

            if (IsFirstDaily)
            {
                UserData.Instance.SetDaliyFirstState(FirstDailyState.Cleared);
                IsFirstDaily = false;
            }
        }

        StageManager.Instance.CheckAchievement(StageInfo);

        AudioManager.Instance.PlayGameClear();

        StartCoroutine(finishBlockAnimation());

        if (wall)
        {
            wall.HideAnim();
        }


        MainUI.Instance.HideForFinish();

        bool afterOpen = DailyPuzzleManager.IsDailyPuzzleOpen;

        if (!beforeDailyPuzzleOpen && afterOpen)
        {
            //popup active data puzzle
            DailyPuzzleManager.DailyPuzzleOpenNow = true;
        }

        if(StageInfo.mode != GameMode.Daily)
            StartCoroutine(showResultPopupAfterSeconds(fromStar, moveCount, ElapsedTime, 2.0f));


        if (StageInfo.mode == GameMode.Tutorial)
        {
            GameAdManager.Instance.ClearTuto();
        }
        else
        {
            // The ad manager gets true for the set named THE EARTH and false for every other set
            // outside the tutorial.
            if (StageInfo.SetName == "THE EARTH")
            {
                GameAdManager.Instance.ClearStage(true);
            }
            else
            {
                GameAdManager.Instance.ClearStage(false);
            }
        }

        AudioManager.Instance.StopBGM();

        if (IsHintNow)
        {
            ClearHintObj();
            hintState = null;
        }
    }

    /// <summary>
    /// Waits one frame, moves the target block 12 cells along x using the finish curve, waits for
    /// the curve's last key, hides the block and then pauses a daily GIF recording.
    /// </summary>
    IEnumerator<object> finishBlockAnimation()
    {
        yield return null;

        Vector3 startBlockPos = targetblock.transform.localPosition;

        targetblock.Move(new Int3(12, 0, 0));
        targetblock.TweenPosition(Size, BlockScale, blockMargin, BlockFinishAnimCurve, false);

        float waitTime = BlockFinishAnimCurve.keys[BlockFinishAnimCurve.length - 1].time;

        yield return new WaitForSeconds(waitTime);

        targetblock.gameObject.SetActive(false);
        yield return null;

        if (StageInfo.mode == GameMode.Daily && GifManager.IsOn)
        {
            GifManager.Instance.PauseRecord(0.2f);
        }
    }

    IEnumerator<object> showResultPopupAfterSeconds(int fromStar,int moveCount,float clearTime,float seconds)
    {
        yield return new WaitForSeconds(seconds);
        showResultPopup(fromStar,moveCount, clearTime);
    }

    /// <summary>
    /// Opens the result screen for the mode. For a daily, it first saves the GIF when there is no
    /// usable last score (zero or less, or at least the maximum) or when the last score is greater
    /// than this run's score.
    /// </summary>
    void showResultPopup(int fromStar,int moveCount, float clearTime)
    {
        if (MainUI)
        {
            if (StageInfo.mode == GameMode.Tutorial || StageInfo.mode == GameMode.Main)
                MainUI.ShowResult(StageInfo, fromStar, moveCount);
            else if (StageInfo.mode == GameMode.Daily)
            {
                if (GifManager.IsOn)
                {
                    // recordGif
                    int newScore = DailyPuzzleManager.TimeToScore(clearTime);
                    bool needRecord = false;
                    if (DailyPuzzleManager.LastScore <= 0 || DailyPuzzleManager.LastScore >= DailyPuzzleManager.DailyPuzzleScoreMax)
                    {
                        needRecord = true;
                    } else if (DailyPuzzleManager.LastScore > newScore)
                    {
                        needRecord = true;
                    }

                    if (needRecord)
                    {
                        string filename = string.Format(RushHourHelper.DailyGifFilenameFormat,StageInfo.dateStr);
                        GifManager.Instance.SaveRecord(filename);
                    }
                }

                ZoomOut(0.5f);
                MainUI.ShowResultDaily(clearTime);
            }

        }
    }

    /// <summary>
    /// Creates the wall as a child of the given stage parent with an identity local transform, so
    /// it follows the stage's position, rotation and scale.
    /// </summary>
    Wall CreateWall(Transform parent)
    {
        Wall obj = Instantiate(WallPrefab);

        Transform objTm = obj.transform;
        objTm.parent = parent;
        objTm.localPosition = Vector3.zero;
        objTm.localRotation = Quaternion.identity;
        objTm.localScale = Vector3.one;

        return obj;
    }


    public void SaveDailyRemain()
    {
    }
}
