/*
 * Forwards game events to four analytics back ends through one singleton that survives scene
 * loads. The back ends are Toast Analytics (through the GameAnalytics alias), the
 * GameAnalyticsSDK, Google Analytics v4 and Firebase. Awake registers the instance and starts the
 * Toast and Google sessions, so Instance is usable only after that Awake and until OnDestroy
 * clears it. Each event method derives per-back-end names and payloads from the same arguments and
 * sends them one after another, and many of them skip some back ends. Screen tracking keeps a
 * mutable current-screen record and a stack of copied snapshots, so a caller can push before an
 * overlay and pop afterwards to re-report the earlier screen.
 */
using System.Collections.Generic;
using UnityEngine;
using GameAnalyticsSDK;
using Firebase.Analytics;
using GameAnalytics = Toast.Analytics.GameAnalytics;

/// <summary>
/// In this class a bare GameAnalytics means the Toast type because of the using alias, while
/// GameAnalyticsSDK calls are always written fully qualified. Dropping the qualifier on one of them
/// would send that event to the wrong back end or fail to compile.
/// </summary>
public class AnalyticsManager : MonoBehaviour
{
    /// <summary>
    /// Keeps the screen and detail separately for Firebase and Google. The halves can be reported
    /// independently, so they can diverge. Fields start as empty strings rather than null.
    /// </summary>
    public class ScreenState
    {
        public string screen_fb = string.Empty;
        public string screen_ga = string.Empty;
        public string detail_fb = string.Empty;
        public string detail_ga = string.Empty;

        /// <summary>
        /// A field-by-field copy is needed because the ScreenEvent methods overwrite
        /// currentScreen's fields in place. Pushing currentScreen itself would let later screen
        /// events rewrite the saved entry.
        /// </summary>
        public ScreenState Clone()
        {
            return new ScreenState() { screen_fb = screen_fb, screen_ga = screen_ga, detail_fb = detail_fb, detail_ga = detail_ga };
        }
    }

    /// <summary>
    /// Both values go to Toast initializeSdk in InitGameAnalytics, where appKey is passed before
    /// companyId.
    /// </summary>
    private static readonly string companyId = "YOUR_COMPANY_ID";
    private static readonly string appKey = "YOUR_APP_KEY";

    /// <summary>
    /// Each Awake sets this and OnDestroy clears it unconditionally, so Instance is null before the
    /// first Awake and after any AnalyticsManager is destroyed.
    /// </summary>
    private static AnalyticsManager instance;
    static public AnalyticsManager Instance { get { return instance; } }

    /// <summary>
    /// Nothing in this class assigns it, so it must be set from outside before Awake. Nearly every
    /// method calls it without a null check, starting with InitGoogleAnalytics during Awake.
    /// </summary>
    public GoogleAnalyticsV4 googleAnalytics;

    /// <summary>
    /// Holds what was last reported to each back end. Every screen-reporting method updates it, and
    /// PopScreenStack compares against it to avoid re-sending an unchanged screen.
    /// </summary>
    private ScreenState currentScreen = new ScreenState();
    /// <summary>
    /// Receives snapshots from StackCurrentScreen and has no size limit. A push with no matching
    /// pop just leaves its entry on the stack.
    /// </summary>
    private Stack<ScreenState> screenStack = new Stack<ScreenState>();

    /// <summary>
    /// Debug mode is turned off before initialization. The user id is attached only when
    /// initializeSdk returns 0; any other result returns early with nothing set and no error
    /// raised.
    /// </summary>
    private void InitGameAnalytics()
    {
        GameAnalytics.setDebugMode(false);

        int sdkIsInitialized = GameAnalytics.initializeSdk(appKey, companyId, Application.version, true);
        if (sdkIsInitialized != 0)
            return;

        GameAnalytics.setUserId(UserData.UserId, false);
    }

    /// <summary>
    /// The session is started first, and then the ad-free flag goes out as Google custom dimension
    /// 1. It is sent as the text "true" or "false" taken from GameIAPManager.IsAdFree.
    /// </summary>
    private void InitGoogleAnalytics()
    {
        googleAnalytics.StartSession();

        if (GameIAPManager.IsAdFree)
            SetAdFreeDimension("true");
        else
            SetAdFreeDimension("false");
    }

    /// <summary>
    /// A direct pass-through to Firebase with no checking of name or value.
    /// </summary>
    public void Firebase_UserProperties(string name, string property)
    {
        FirebaseAnalytics.SetUserProperty(name, property);
    }

    #region INIT

    /// <summary>
    /// DontDestroyOnLoad keeps this object through scene changes. A second AnalyticsManager that
    /// wakes later replaces instance and runs both initializations again.
    /// </summary>
    void Awake()
    {
        DontDestroyOnLoad(gameObject);

        instance = this;

        Init();
    }

    private void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// Toast is set up before Google. Nothing here sets up Firebase, whose calls in this class are
    /// all static.
    /// </summary>
    private void Init()
    {
        InitGameAnalytics();
        InitGoogleAnalytics();
    }

    /// <summary>
    /// Unity passes true when the app is sent to the background and false when it resumes. Toast
    /// receives a deactivation or activation trace to match.
    /// </summary>
    private void OnApplicationPause(bool paused)
    {
        if (paused)
            GameAnalytics.traceDeactivation();
        else
            GameAnalytics.traceActivation();
    }

    #endregion

    #region Screen Actions

    /// <summary>
    /// Only Toast and Google receive the purchase. The Google item hit reuses itemName as both name
    /// and SKU, with an empty category, the price widened to double and a fixed quantity of 1.
    /// </summary>
    public void PurchaseEvent(string transactionID, string itemName, float price, string currency)
    {
        GameAnalytics.tracePurchase(itemName, price, price, currency, UserData.Instance.LevelForAnalytics);
        googleAnalytics.LogItem(transactionID, itemName, itemName, string.Empty, (double)price, (long)1, currency);
    }

    /// <summary>
    /// Call this before opening a screen that PopScreenStack will later dismiss. The snapshot is a
    /// copy, so later screen events cannot change it.
    /// </summary>
    public void StackCurrentScreen()
    {
        screenStack.Push(currentScreen.Clone());
    }
    
    public void PopScreenStack()
    {
        // Popping an empty stack does nothing, so an unmatched pop neither throws nor reports.
        if (screenStack.Count == 0)
            return;

        ScreenState screen = screenStack.Pop();

        // Each back end is re-sent only if its half differs. For example, if an overlay set
        // screen_fb to "settings" while the snapshot holds "stage", Firebase gets "stage" again.
        // If the Google half is identical, nothing goes to Google. The calls also write the popped
        // values back into currentScreen.
        if ((currentScreen.screen_fb != screen.screen_fb) || (currentScreen.detail_fb != screen.detail_fb))
            ScreenEventFirebase(screen.screen_fb, screen.detail_fb);

        if ((currentScreen.screen_ga != screen.screen_ga) || (currentScreen.detail_ga != screen.detail_ga))
            ScreenEventGoogleAnalytics(screen.screen_ga, screen.detail_ga);
    }

    /// <summary>
    /// Sends the same plain screen to both back ends and clears both details. A later pop to a
    /// detailed screen therefore counts as a change.
    /// </summary>
    public void ScreenEvent(string screen)
    {
        // Google paths get a leading slash, so "stage" is logged as "/stage".
        googleAnalytics.LogScreen("/" + screen);
        // Here the first argument is always the literal text "null", the same fallback the detail
        // overloads use when detail_fb is empty.
        FirebaseAnalytics.SetCurrentScreen("null", screen);

        currentScreen.screen_fb = screen;
        currentScreen.screen_ga = screen;
        currentScreen.detail_fb = string.Empty;
        currentScreen.detail_ga = string.Empty;
    }

    /// <summary>
    /// Only the Firebase half of currentScreen changes, which is how the two halves come to differ.
    /// The detail goes in the first argument and falls back to "null" when empty or null. The
    /// stored detail_fb keeps the value exactly as passed.
    /// </summary>
    public void ScreenEventFirebase(string screen, string detail_fb)
    {
        FirebaseAnalytics.SetCurrentScreen((string.IsNullOrEmpty(detail_fb)) ? "null" : detail_fb, screen);

        currentScreen.screen_fb = screen;
        currentScreen.detail_fb = detail_fb;
    }

    public void ScreenEventGoogleAnalytics(string screen, string detail_ga)
    {
        // Slash, screen and detail are joined with no separator, so detail_ga must carry its own.
        // Screen "stage" with detail "/12" gives "/stage/12".
        googleAnalytics.LogScreen("/" + screen + detail_ga);

        currentScreen.screen_ga = screen;
        currentScreen.detail_ga = detail_ga;
    }

    /// <summary>
    /// Adds one custom dimension to the screen hit, but currentScreen records only screen and
    /// detail. A later PopScreenStack back to this state re-sends the screen without the dimension.
    /// </summary>
    public void ScreenEventGoogleAnalyticsWithDimension(string screen, string detail_ga, int dimension_id, string dimension_desc)
    {
        googleAnalytics.LogScreen(new AppViewHitBuilder().SetScreenName("/" + screen + detail_ga).SetCustomDimension(dimension_id, dimension_desc));

        currentScreen.screen_ga = screen;
        currentScreen.detail_ga = detail_ga;
    }

    /// <summary>
    /// Sends each back end its own detail and overwrites all four fields, like calling the Firebase
    /// and Google variants back to back.
    /// </summary>
    public void ScreenEvent(string screen, string detail_fb, string detail_ga)
    {
        googleAnalytics.LogScreen("/" + screen + detail_ga);
        FirebaseAnalytics.SetCurrentScreen((string.IsNullOrEmpty(detail_fb)) ? "null" : detail_fb, screen);

        currentScreen.screen_fb = screen;
        currentScreen.screen_ga = screen;
        currentScreen.detail_fb = detail_fb;
        currentScreen.detail_ga = detail_ga;
    }

    #region StageStart

    public void StageStartTutorialEvent(string themeName, string analyticsKey, int stageIdx)
    {
        // NOTE : 지역화 되지 않은 스트링 사용했으므로 이 후에 스트링 키 형식이 바뀌면 분석팀에서 수정해 줄 수 있도록 알려줘야 함

        GameAnalytics.traceEvent("STAGE_START", "STAGE_START_TUTORIAL", themeName, stageIdx.ToString(), 0d, UserData.Instance.LevelForAnalytics);
        // The {0:000} format pads the index to three digits, so stage 7 gives
        // "tutorial:stage_007:start". An index of 1000 or more prints all its digits.
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(string.Format("tutorial:stage_{0:000}:start", stageIdx));

        // The Google label joins the key and the padded index, so key "forest" with stage 7
        // becomes "forest/007".
        string analyticsLabel = string.Format("{0}/{1:000}", analyticsKey, stageIdx);
        googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("stage").SetEventAction("play").SetEventLabel(analyticsLabel));

        // Unlike the other names, the Firebase event name is unpadded, so stage 7 sends
        // "tutorial7_start".
        FirebaseAnalytics.LogEvent(string.Format("tutorial{0}_start", stageIdx));
    }

    public void StageStartMainEvent(string themeName, string analyticsKey, int stageIdx)
    {
        // NOTE : 지역화 되지 않은 스트링 사용했으므로 이 후에 스트링 키 형식이 바뀌면 분석팀에서 수정해 줄 수 있도록 알려줘야 함

        GameAnalytics.traceEvent("STAGE_START", "STAGE_START_MAIN", themeName, stageIdx.ToString(), 0d, UserData.Instance.LevelForAnalytics);

        // Spaces become underscores and the text is lowercased, so "Deep Sea" becomes
        // "theme_deep_sea". StageCompleteMainEvent builds the same two progression strings; the
        // start and complete progressions only match while both methods keep the same format. A
        // null themeName throws here, after Toast has already been told.
        string cleandThemeName = themeName.Replace(' ', '_').ToLower();
        string progression1 = $"theme_{cleandThemeName}";
        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, progression1, string.Format("stage_{0:000}", stageIdx));

        string analyticsLabel = string.Format("{0}/{1:000}", analyticsKey, stageIdx);
        googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("stage").SetEventAction("play").SetEventLabel(analyticsLabel));

        // Firebase receives the stage id as a number and analyticsKey as theme_name, not
        // themeName.
        FirebaseAnalytics.LogEvent("stage_start",
                                                             new Parameter("id", stageIdx),
                                                             new Parameter("theme_name", analyticsKey));
    }

    /// <summary>
    /// A restart reaches Firebase only; Toast, the GameAnalyticsSDK and Google receive nothing.
    /// </summary>
    public void StageRestartMainEvent(string analyticsKey, int stageIdx)
    {
        FirebaseAnalytics.LogEvent("stage_restart",
                                                 new Parameter("id", stageIdx),
                                                 new Parameter("theme_name", analyticsKey));
    }

    public void StageStartDailyEvent(string themeName, int stageIdx, string dateStr, int difficulty)
    {
        // NOTE : 지역화 되지 않은 스트링 사용했으므로 이 후에 스트링 키 형식이 바뀌면 분석팀에서 수정해 줄 수 있도록 알려줘야 함

        GameAnalytics.traceEvent("STAGE_START", "STAGE_START_DAILY", themeName, stageIdx.ToString(), 0d, UserData.Instance.LevelForAnalytics);
        // Same padding as the tutorial design event: stage 7 gives "daily:stage_007:start".
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(string.Format("daily:stage_{0:000}:start", stageIdx));
        
        // For daily play the Google label is the date string, not a stage key.
        googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("daily").SetEventAction("play").SetEventLabel(dateStr));

        FirebaseAnalytics.LogEvent("daily_start", new Parameter("date", dateStr), new Parameter("difficulty", difficulty));
    }

    #endregion

    #region StageComplete

    public void StageCompleteTutorialEvent(string themeName, string analyticsKey, int stageIdx, int moveCount, int rotateCount, int time)
    {
        // NOTE : 지역화 되지 않은 스트링 사용했으므로 이 후에 스트링 키 형식이 바뀌면 분석팀에서 수정해 줄 수 있도록 알려줘야 함

        GameAnalytics.traceEvent("STAGE_CLEAR", "STAGE_CLEAR_TUTORIAL", themeName, stageIdx.ToString(), (double)moveCount, UserData.Instance.LevelForAnalytics);
        // The Toast value is moveCount, while Google gets time as the event value with no label.
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(string.Format("tutorial:stage_{0:000}:complete", stageIdx));

        googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("in-stage").SetEventAction("complete").SetEventValue(time));

        // Only tutorial stages 1 and 2 produce a Firebase event. Any other index reaches the other
        // three back ends only, and stage 2 also reports rotateCount.
        if (stageIdx == 1) // 이동하기
        {
            FirebaseAnalytics.LogEvent("tutorial1_complete", new Parameter("value", time));
        }
        else if (stageIdx == 2) // 회전하기
        {
            FirebaseAnalytics.LogEvent("tutorial2_complete", new Parameter("num_rotate", rotateCount), new Parameter("value", time));
        }
    }

    public void StageCompleteMainEvent(string themeName, string analyticsKey, int stageIdx, int moveCount, int starCountBefore, int starCountNow, int time, bool isFirstPlay, string averageStarTier)
    {
        // NOTE : 지역화 되지 않은 스트링 사용했으므로 이 후에 스트링 키 형식이 바뀌면 분석팀에서 수정해 줄 수 있도록 알려줘야 함

        GameAnalytics.traceEvent("STAGE_CLEAR", "STAGE_CLEAR_MAIN", themeName, stageIdx.ToString(), (double)moveCount, UserData.Instance.LevelForAnalytics);

        string cleandThemeName = themeName.Replace(' ', '_').ToLower();
        string progression1 = $"theme_{cleandThemeName}";
        // The completion progression passes time as its score, under the same theme and stage
        // strings that StageStartMainEvent built.
        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, progression1, string.Format("stage_{0:000}", stageIdx), time);

        // Dimension 3 carries isFirstPlay as "true" or "false" (bool text, lowercased), and the
        // reset, undo, hint and in-stage action hits encode it the same way. Star counts go in
        // dimensions 4 and 5 as text, and starCountNow is also sent as numeric metric 2.
        googleAnalytics.LogEvent(new EventHitBuilder().
                                                             SetEventCategory("in-stage").
                                                             SetEventAction("complete").
                                                             SetEventValue(time).
                                                             SetCustomDimension(3, isFirstPlay.ToString().ToLower()).
                                                             SetCustomDimension(4, starCountBefore.ToString()).
                                                             SetCustomDimension(5, starCountNow.ToString()).
                                                             SetCustomDimension(6, averageStarTier).
                                                             SetCustomMetric(1, moveCount).
                                                             SetCustomMetric(2, starCountNow));

        FirebaseAnalytics.LogEvent("stage_complete",
                                                 new Parameter("id", stageIdx),
                                                 new Parameter("theme_name", analyticsKey),
                                                 new Parameter("move", moveCount),
                                                 new Parameter("value", time));
    }

    public void StageCompleteDailyEvent(string themeName, int stageIdx, int stageMove, string dateStr, int score, int moveCount, int time)
    {
        // NOTE : 지역화 되지 않은 스트링 사용했으므로 이 후에 스트링 키 형식이 바뀌면 분석팀에서 수정해 줄 수 있도록 알려줘야 함

        GameAnalytics.traceEvent("STAGE_CLEAR", "STAGE_CLEAR_DAILY", themeName, stageIdx.ToString(), (double)score, UserData.Instance.LevelForAnalytics);

        // This design event carries time as its value, for example "daily:stage_003:complete" with
        // the clear time.
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(string.Format("daily:stage_{0:000}:complete", stageIdx), time);

        // Daily hits use the "in-daily" category, so they stay apart from the main-stage
        // "in-stage" counts. The move count goes in metric 1, the same slot main stages use.
        googleAnalytics.LogEvent(new EventHitBuilder().
                                                             SetEventCategory("in-daily").
                                                             SetEventAction("complete").
                                                             SetEventValue(time).
                                                             SetCustomMetric(1, moveCount));

        // Here stageMove goes in the difficulty slot, and move and value are added.
        FirebaseAnalytics.LogEvent("daily_complete", new Parameter("date", dateStr), new Parameter("difficulty", stageMove), new Parameter("move", moveCount), new Parameter("value", time));
    }

    #endregion

    #region StageReset

    /// <summary>
    /// Toast files a reset under STAGE_RETRY. Google and Firebase both get the elapsed time, and
    /// Firebase also gets the move count.
    /// </summary>
    public void StageResetMainEvent(string themeName, string analyticsKey, int stageIdx, int moveCount, int time, bool isFirstPlay)
    {
        // NOTE : 지역화 되지 않은 스트링 사용했으므로 이 후에 스트링 키 형식이 바뀌면 분석팀에서 수정해 줄 수 있도록 알려줘야 함

        GameAnalytics.traceEvent("STAGE_RETRY", "STAGE_RETRY_MAIN", themeName, stageIdx.ToString(), 0d, UserData.Instance.LevelForAnalytics);

        googleAnalytics.LogEvent(new EventHitBuilder().
                                                             SetEventCategory("in-stage").
                                                             SetEventAction("reset").
                                                             SetEventValue(time).
                                                             SetCustomDimension(3, isFirstPlay.ToString().ToLower()));

        FirebaseAnalytics.LogEvent("stage_reset",
                                                 new Parameter("id", stageIdx),
                                                 new Parameter("theme_name", analyticsKey),
                                                 new Parameter("move", moveCount),
                                                 new Parameter("value", time));
    }

    #endregion

    #region StageUndo

    /// <summary>
    /// Only Google hears about a declined undo. The "nookay" label separates it from
    /// StageUndoOkay's "okay" under the same category and action.
    /// </summary>
    public void StageUndoNookay(int time, bool isFirstPlay)
    {
        googleAnalytics.LogEvent(new EventHitBuilder().
                                                             SetEventCategory("in-stage").
                                                             SetEventAction("undo").
                                                             SetEventLabel("nookay").
                                                             SetEventValue(time).
                                                             SetCustomDimension(3, isFirstPlay.ToString().ToLower()));
    }

    /// <summary>
    /// An accepted undo is also counted in Toast as an item use (USE_ITEM_UNDO) and sent to
    /// Firebase with the stage, key, moves and time.
    /// </summary>
    public void StageUndoOkay(string themeName, string analyticsKey, int stageIdx, int moveCount, int time, bool isFirstPlay)
    {
        // NOTE : 지역화 되지 않은 스트링 사용했으므로 이 후에 스트링 키 형식이 바뀌면 분석팀에서 수정해 줄 수 있도록 알려줘야 함

        GameAnalytics.traceEvent("USE_ITEM", "USE_ITEM_UNDO", themeName, stageIdx.ToString(), 0d, UserData.Instance.LevelForAnalytics);

        googleAnalytics.LogEvent(new EventHitBuilder().
                                                             SetEventCategory("in-stage").
                                                             SetEventAction("undo").
                                                             SetEventLabel("okay").
                                                             SetEventValue(time).
                                                             SetCustomDimension(3, isFirstPlay.ToString().ToLower()));

        FirebaseAnalytics.LogEvent("stage_undo",
                                                 new Parameter("id", stageIdx),
                                                 new Parameter("theme_name", analyticsKey),
                                                 new Parameter("move", moveCount),
                                                 new Parameter("value", time));
    }

    #endregion

    #region StageHint

    /// <summary>
    /// Only Google hears about a declined hint, labelled "nookay" to pair with StageHintOkay.
    /// </summary>
    public void StageHintNookay(int time, bool isFirstPlay)
    {
        googleAnalytics.LogEvent(new EventHitBuilder().
                                                             SetEventCategory("in-stage").
                                                             SetEventAction("hint").
                                                             SetEventLabel("nookay").
                                                             SetEventValue(time).
                                                             SetCustomDimension(3, isFirstPlay.ToString().ToLower()));
    }

    /// <summary>
    /// An accepted hint counts in Toast as an item use (USE_ITEM_HINT) and goes to Firebase with
    /// the same fields as an undo.
    /// </summary>
    public void StageHintOkay(string themeName, string analyticsKey, int stageIdx, int moveCount, int time, bool isFirstPlay)
    {
        // NOTE : 지역화 되지 않은 스트링 사용했으므로 이 후에 스트링 키 형식이 바뀌면 분석팀에서 수정해 줄 수 있도록 알려줘야 함

        GameAnalytics.traceEvent("USE_ITEM", "USE_ITEM_HINT", themeName, stageIdx.ToString(), 0d, UserData.Instance.LevelForAnalytics);

        googleAnalytics.LogEvent(new EventHitBuilder().
                                                             SetEventCategory("in-stage").
                                                             SetEventAction("hint").
                                                             SetEventLabel("okay").
                                                             SetEventValue(time).
                                                             SetCustomDimension(3, isFirstPlay.ToString().ToLower()));

        FirebaseAnalytics.LogEvent("stage_hint",
                                                 new Parameter("id", stageIdx),
                                                 new Parameter("theme_name", analyticsKey),
                                                 new Parameter("move", moveCount),
                                                 new Parameter("value", time));
    }

    #endregion

    #region StageInAction

    /// <summary>
    /// These six Google-only hits count single moves and rotations. The tutorial variants omit
    /// dimension 3, and the daily variants use the "in-daily" category.
    /// </summary>
    public void InStageTutoRotateEvent()
    {
        googleAnalytics.LogEvent(new EventHitBuilder().
                                                             SetEventCategory("in-stage").
                                                             SetEventAction("rotate"));
    }

    public void InStageRotateEvent(bool isFirstPlay)
    {
        googleAnalytics.LogEvent(new EventHitBuilder().
                                                             SetEventCategory("in-stage").
                                                             SetEventAction("rotate").
                                                             SetCustomDimension(3, isFirstPlay.ToString().ToLower()));
    }

    public void InDailyRotateEvent()
    {
        googleAnalytics.LogEvent(new EventHitBuilder().
                                                             SetEventCategory("in-daily").
                                                             SetEventAction("rotate"));
    }

    public void InStageTutoMoveEvent()
    {
        googleAnalytics.LogEvent(new EventHitBuilder().
                                                             SetEventCategory("in-stage").
                                                             SetEventAction("move"));
    }

    public void InStageMoveEvent(bool isFirstPlay)
    {
        googleAnalytics.LogEvent(new EventHitBuilder().
                                                             SetEventCategory("in-stage").
                                                             SetEventAction("move").
                                                             SetCustomDimension(3, isFirstPlay.ToString().ToLower()));
    }

    public void InDailyMoveEvent()
    {
        googleAnalytics.LogEvent(new EventHitBuilder().
                                                             SetEventCategory("in-daily").
                                                             SetEventAction("move"));
    }

    #endregion

    /// <summary>
    /// Unlocking reaches Firebase only, with the same id and theme_name fields as the stage events.
    /// </summary>
    public void UnlockStageEvent(string analyticsKey, int stageIdx)
    {
        FirebaseAnalytics.LogEvent("stage_unlock",
                                                 new Parameter("id", stageIdx),
                                                 new Parameter("theme_name", analyticsKey));
    }

    #region Ad

    /// <summary>
    /// Each back end takes its own label argument. Toast and the GameAnalyticsSDK are always sent.
    /// The Google label and the Firebase event are skipped when their strings are null or empty;
    /// the Google hit is still sent without a label. For example, str_gameAnalytics "hint" yields
    /// "video_ads:hint:start".
    /// </summary>
    public void AdVideoEvent(string str_toast, string str_gameAnalytics, string action_google, string label_google, string name_firebase)
    {
        GameAnalytics.traceEvent("AD", "AD_SHOW", str_toast, string.Empty, 0d, UserData.Instance.LevelForAnalytics);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(string.Format("video_ads:{0}:start", str_gameAnalytics));

        EventHitBuilder builder = new EventHitBuilder().SetEventCategory("ads").SetEventAction(action_google);
        if (!string.IsNullOrEmpty(label_google))
            builder = builder.SetEventLabel(label_google);

        googleAnalytics.LogEvent(builder);

        if (!string.IsNullOrEmpty(name_firebase))
            FirebaseAnalytics.LogEvent(name_firebase);
    }

    /// <summary>
    /// The success counterpart reports AD_SUCCESS to Toast and a ":complete" design event, and
    /// nothing to Google or Firebase.
    /// </summary>
    public void AdVideoSuccessEvent(string str_toast, string str_gameAnalytics)
    {
        GameAnalytics.traceEvent("AD", "AD_SUCCESS", str_toast, string.Empty, 0d, UserData.Instance.LevelForAnalytics);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(string.Format("video_ads:{0}:complete", str_gameAnalytics));
    }

    #endregion

    #region DailyChallenge

    /// <summary>
    /// Firebase only, with no parameters.
    /// </summary>
    public void DailyUnlockedEvent()
    {
        FirebaseAnalytics.LogEvent("daily_unlocked");
    }

    /// <summary>
    /// Toast and the GameAnalyticsSDK get fixed UI events, while Firebase also receives the date
    /// and difficulty.
    /// </summary>
    public void DailyShowEvent(string date, int difficulty)
    {
        GameAnalytics.traceEvent("UI", "UI_DAILY_SHOW", string.Empty, string.Empty, 0d, UserData.Instance.LevelForAnalytics);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("ui:daily:show");

        FirebaseAnalytics.LogEvent("daily_screen", new Parameter("date", date), new Parameter("difficulty", difficulty));
    }

    /// <summary>
    /// Firebase only, with the same date and difficulty pair as the other daily events.
    /// </summary>
    public void DailyResetEvent(string dateStr, int difficulty)
    {
        FirebaseAnalytics.LogEvent("daily_reset", new Parameter("date", dateStr), new Parameter("difficulty", difficulty));
    }

    /// <summary>
    /// The info panel opening reaches all four back ends. The Google "expand" action pairs with
    /// "collapse" in CloseDailyInfoEvent.
    /// </summary>
    public void OpenDailyInfoEvent(string dateStr, int difficulty)
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("ui:daily:info");

        GameAnalytics.traceEvent("UI", "UI_DAILY_INFO", string.Empty, string.Empty, 0d, UserData.Instance.LevelForAnalytics);
        googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("daily").SetEventAction("expand").SetEventLabel("info"));
        FirebaseAnalytics.LogEvent("daily_info", new Parameter("date", dateStr), new Parameter("difficulty", difficulty));
    }

    /// <summary>
    /// Closing the panel reaches Google only.
    /// </summary>
    public void CloseDailyInfoEvent()
    {
        googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("daily").SetEventAction("collapse").SetEventLabel("info"));
    }

    public void DailyShareEvent(string dateStr, int difficulty, string str_toast, string str_gameAnalytics)
    {
        GameAnalytics.traceEvent("UI", "UI_DAILY_SHARE", str_toast, string.Empty, 0d, UserData.Instance.LevelForAnalytics);
        // str_gameAnalytics becomes a fourth segment, so "ui:daily:share:{value}".
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(string.Format("ui:daily:share:{0}", str_gameAnalytics));

        googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("daily").SetEventAction("share"));
        FirebaseAnalytics.LogEvent("daily_share", new Parameter("date", dateStr), new Parameter("difficulty", difficulty));
    }

    /// <summary>
    /// Giving up reaches Google and Firebase only. Firebase receives time as value, alongside date
    /// and difficulty.
    /// </summary>
    public void DailyGiveupEvent(string dateStr, int difficulty, int time)
    {
        googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("in-daily").SetEventAction("giveup"));
        FirebaseAnalytics.LogEvent("daily_giveup", new Parameter("date", dateStr), new Parameter("difficulty", difficulty), new Parameter("value", time));
    }

    #endregion

    public void ReviewAppearEvent()
    {
        FirebaseAnalytics.LogEvent("review_appear");
    }

    public void ReviewPopupButtonEvent(string answer, int totalClear)
    {
        // answer is uppercased for the Toast action but used unchanged for Google and Firebase. A
        // null answer throws here before anything is sent. The totalClear argument becomes the
        // Toast label.
        GameAnalytics.traceEvent("REVIEW_POPUP", answer.ToUpper(), totalClear.ToString(), string.Empty, 0d, UserData.Instance.LevelForAnalytics);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(string.Format("reivew_popup:{0}:{1}", answer, UserData.Instance.TotalClear));

        googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("review").SetEventAction(answer));
        // The Firebase event name is built as "review_" plus the answer, so the answer's text
        // becomes part of the event name.
        FirebaseAnalytics.LogEvent(string.Format("review_{0}", answer));
    }

    public void GiftClickEvent(bool isFull)
    {
        // The Google label is "okay" when isFull is true and "nookay" otherwise.
        googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("gift").SetEventAction("click").SetEventLabel(isFull ? "okay" : "nookay"));

        FirebaseAnalytics.LogEvent("gift_popup");

        // A full click sends two Firebase events: "gift_popup" first, then "gift_available".
        if (isFull)
            FirebaseAnalytics.LogEvent("gift_available");
    }

    public void GiftOpenEvent(bool isOneMore, int hint, int undo, string rewardStr)
    {
        // Toast and the GameAnalyticsSDK count only the first opening, when isOneMore is false.
        // Google and Firebase are sent every time.
        if (!isOneMore)
        {
            GameAnalytics.traceEvent("UI", "UI_GIFT_OPEN", string.Empty, string.Empty, 0d, UserData.Instance.LevelForAnalytics);
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("ui:gift:open");
        }

        googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("gift").SetEventAction("claim").SetEventLabel(rewardStr));

        // The value parameter is the reward total, so 2 hints and 1 undo send value 3.
        FirebaseAnalytics.LogEvent("gift_open", new Parameter("hint", hint), new Parameter("undo", undo), new Parameter("value", hint + undo));
    }

    /// <summary>
    /// Firebase only, with no parameters.
    /// </summary>
    public void GiftMoreEvent()
    {
        FirebaseAnalytics.LogEvent("gift_more");
    }

    public void SetAdFreeDimension(string value)
    {
        // Google sets a custom dimension through a filler event in category "set_dimension" with
        // action text "null". The value goes through unchecked.
        googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("set_dimension").SetEventAction("null").SetCustomDimension(1, value));
    }

    /// <summary>
    /// Maps step to dimension 2: any value of 0 or below gives "null", 1 gives "false", and
    /// anything from 2 up gives "true" (step 3 sends "true"). SetFirstDailyState writes the same
    /// dimension.
    /// </summary>
    public void SetDailySuccessDimension(int step)
    {
        if (step <= 0)
            googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("set_dimension").SetEventAction("null").SetCustomDimension(2, "null"));
        else if(step == 1)
            googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("set_dimension").SetEventAction("null").SetCustomDimension(2, "false"));
        else
            googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("set_dimension").SetEventAction("null").SetCustomDimension(2, "true"));
    }

    /// <summary>
    /// Updates Google dimension 2 and the Firebase user property "first_daily" together. Not_Shown
    /// and Ignored both become "null" in Google but stay separate in Firebase. Any state without
    /// its own branch falls to "undefined", the same as Undefined.
    /// </summary>
    public void SetFirstDailyState(FirstDailyState firstDailyState)
    {
        if (firstDailyState == FirstDailyState.Undefined)
        {
            googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("set_dimension").SetEventAction("null").SetCustomDimension(2, "undefined"));
            FirebaseAnalytics.SetUserProperty("first_daily", "undefined");
        }
        else if (firstDailyState == FirstDailyState.Not_Shown)
        {
            googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("set_dimension").SetEventAction("null").SetCustomDimension(2, "null"));
            FirebaseAnalytics.SetUserProperty("first_daily", "not_shown");
        }
        else if (firstDailyState == FirstDailyState.Ignored)
        {
            googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("set_dimension").SetEventAction("null").SetCustomDimension(2, "null"));
            FirebaseAnalytics.SetUserProperty("first_daily", "ignored");
        }
        else if (firstDailyState == FirstDailyState.Failed)
        {
            googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("set_dimension").SetEventAction("null").SetCustomDimension(2, "false"));
            FirebaseAnalytics.SetUserProperty("first_daily", "failed");
        }
        else if (firstDailyState == FirstDailyState.Cleared)
        {
            googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("set_dimension").SetEventAction("null").SetCustomDimension(2, "true"));
            FirebaseAnalytics.SetUserProperty("first_daily", "cleared");
        }
        else
        {
            googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("set_dimension").SetEventAction("null").SetCustomDimension(2, "undefined"));
            FirebaseAnalytics.SetUserProperty("first_daily", "undefined");
        }
    }

    #endregion
}
