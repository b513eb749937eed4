using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>
/// Game services (issue 11) and the player's data rules they rest on: records kept across the
/// cloud merge, the hint refill and the ad-opened rows.
/// </summary>
public class ServicesTests
{
    /// <summary>
    /// A clean engine on an empty data folder, with a StageManager (UserData scores stars through
    /// it) and a new player's UserData.
    /// </summary>
    static void NewPlayer()
    {
        EngineHost.Reset();
        EngineHost.DataFolder = Path.Combine(Path.GetTempPath(), "services-" + Guid.NewGuid().ToString("N"));
        new GameObject("StageManager").AddComponent<StageManager>();
        UserData.Load();
    }

    /// <summary>
    /// Rewrites the saved data as if it had been saved with edit applied, then loads it again.
    /// </summary>
    static void EditSavedData(Action<UserData.SaveData> edit)
    {
        var saved = JsonUtility.FromJson<UserData.SaveData>(UserDataSaveLoad.Load());
        edit(saved);
        UserDataSaveLoad.Save(JsonUtility.ToJson(saved));
        UserData.Load();
    }

    static string CloudData(params UserData.StageRecord[] records)
    {
        var data = new UserData.SaveData();
        data.stages.AddRange(records);
        return JsonUtility.ToJson(data);
    }

    [Fact]
    public void FewestMovesAreKeptAcrossClearsAndTheCloudMerge()
    {
        NewPlayer();
        UserData user = UserData.Instance;

        user.ClearChallenge("earth_01", 12);
        user.ClearChallenge("earth_01", 15);
        Assert.Equal(12, user.GetChallengeMove("earth_01"));

        // The cloud has a better record of earth_01, a worse one of earth_02, and earth_03 only
        // played (no clear, no moves).
        user.ClearChallenge("earth_02", 4);
        user.MergeData(CloudData(
            new UserData.StageRecord { name = "earth_01", clear = true, move = 9, played = true },
            new UserData.StageRecord { name = "earth_02", clear = true, move = 7, played = true },
            new UserData.StageRecord { name = "earth_03", clear = false, move = 0, played = true }));

        Assert.Equal(9, user.GetChallengeMove("earth_01"));
        Assert.Equal(4, user.GetChallengeMove("earth_02"));
        Assert.False(user.GetStageClear("earth_03"));
        Assert.True(user.IsStagePlayed("earth_03"));
        Assert.Equal(2, user.TotalClear);

        // A record the cloud has but this device lacks comes in; a cloud copy without moves leaves
        // this device's record alone.
        user.MergeData(CloudData(
            new UserData.StageRecord { name = "earth_01", clear = false, move = 0, played = true },
            new UserData.StageRecord { name = "earth_04", clear = true, move = 5, played = true }));
        Assert.Equal(9, user.GetChallengeMove("earth_01"));
        Assert.True(user.GetStageClear("earth_01"));
        Assert.Equal(5, user.GetChallengeMove("earth_04"));

        // The merge is saved: a restart reads the merged records.
        UserData.Load();
        Assert.Equal(9, UserData.Instance.GetChallengeMove("earth_01"));
        Assert.Equal(3, UserData.Instance.TotalClear);
    }

    [Fact]
    public void HintsComeBackOnlyOnceTheRefillPeriodHasPassed()
    {
        NewPlayer();
        int start = UserData.Instance.HintCount;
        for (int i = 0; i < start; i++)
        {
            UserData.Instance.UseHint();
        }
        Assert.Equal(0, UserData.Instance.HintCount);
        Assert.True(UserData.Instance.HasHintZeroTime);

        UserData.Instance.CheckRefillHint();
        Assert.Equal(0, UserData.Instance.HintCount);

        // A minute short of the period: still nothing.
        long period = TimeSpan.FromSeconds(UserData.HintGiveTimeSec).Ticks;
        EditSavedData(d => d.hintZeroTime -= period - TimeSpan.FromMinutes(1).Ticks);
        UserData.Instance.CheckRefillHint();
        Assert.Equal(0, UserData.Instance.HintCount);

        // Past the period: the starting count comes back and the timer stops.
        EditSavedData(d => d.hintZeroTime -= TimeSpan.FromMinutes(2).Ticks);
        UserData.Instance.CheckRefillHint();
        Assert.Equal(start, UserData.Instance.HintCount);
        Assert.False(UserData.Instance.HasHintZeroTime);

        // The undo count was never touched.
        UserData.Instance.CheckRefillUndo();
        Assert.Equal(start, UserData.Instance.UndoCount);
    }

    [Fact]
    public void AnAdOpensTheWholeRowOfItsStageAndNoOther()
    {
        NewPlayer();
        StageSet set = ScriptableObject.CreateInstance<StageSet>();
        set.stages = new List<StageAsset>();
        for (int i = 0; i < 12; i++)
        {
            StageAsset stage = ScriptableObject.CreateInstance<StageAsset>();
            stage.name = "s" + i;
            set.stages.Add(stage);
        }

        UserData.Instance.ShowStageAd(set, 7);

        int row = StageManager.StageInRow;
        for (int i = 0; i < set.stages.Count; i++)
        {
            Assert.Equal(i / row == 7 / row, UserData.Instance.IsShowStageAd(set, i));
        }
    }

    static readonly string Play = "click Canvas/MainUI/CenterButtons/PlayButton/Button";

    /// <summary>
    /// A data folder whose player has done the tutorial and cleared every THE EARTH stage but
    /// the first, each at its best move count.
    /// </summary>
    static string EightClearsDataFolder(out List<Move> firstSolution)
    {
        string dir = Path.Combine(Path.GetTempPath(), "services-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        var set = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "Stages", "TheEarth.json")));
        var stages = set["stages"].AsArray();
        var data = new UserData.SaveData { tutorialStep = 2, hintCount = 3, undoCount = 3 };
        data.rewardBox.lastOpenTime = DateTime.Now.Ticks;
        foreach (var stage in stages.Skip(1))
            data.stages.Add(new UserData.StageRecord { name = (string)stage["name"], clear = true, played = true, move = (int)stage["move"] });
        firstSolution = stages[0]["solution"].AsArray().Select(m => new Move((int)m["index"], (int)m["delta"])).ToList();
        var prefs = new JsonObject { ["ints"] = new JsonObject(), ["floats"] = new JsonObject(),
            ["strings"] = new JsonObject { ["USER_DATA"] = JsonUtility.ToJson(data) } };
        File.WriteAllText(Path.Combine(dir, "prefs.json"), prefs.ToJsonString());
        return dir;
    }

    static UserData.SaveData SavedData(string dataDir)
    {
        var prefs = JsonNode.Parse(File.ReadAllText(Path.Combine(dataDir, "prefs.json")));
        return JsonUtility.FromJson<UserData.SaveData>((string)prefs["strings"]["USER_DATA"]);
    }

    /// <summary>
    /// Issue 11: the ninth clear sends its achievement and both leaderboards, the review popup
    /// follows and takes the answer, the back key pauses, asks to quit and quits; every analytics
    /// stand-in hears the start and the clear; a second device of the same player gets the records.
    /// </summary>
    [Fact]
    public void NinthClearReportsAndReviewsAndASecondDeviceGetsTheRecords()
    {
        List<Move> solution;
        string device1 = EightClearsDataFolder(out solution);
        string cloud = Path.Combine(device1, "..", Path.GetFileName(device1) + "-cloud");
        // The last move of a solution stops at the wall; one cell more sends the target out, as a
        // hint does.
        var moves = solution.Select((m, i) => string.Format("move {0} {1}\nwait 1", m.index, i == solution.Count - 1 ? m.delta + Math.Sign(m.delta) : m.delta));

        string log = HostRun.Run(string.Join("\n",
            "wait 3", Play, "wait 1", string.Join("\n", moves), "wait 7",
            "click Canvas/MainUI/resultUI/NextButton/Button", "wait 3", Play, "wait 1",
            "popup later", "key Escape", "wait 1", "show", "key Escape", "wait 1",
            "click Canvas/MainUI/CommonPopupUI/OKButton/Button", "wait 1"), device1, cloud);

        Assert.Contains("[PlayGames] achievement ACHIEVEMENT_THE_EARTH_CLEAR_ID 100%", log);
        Assert.Contains("[PlayGames] score 9 to BASIC_CLEAR_BOARD_ID", log);
        Assert.Contains("[PlayGames] score 27 to CHALLENGE_STAR_BOARD_ID", log);
        foreach (string line in new[] { "[Firebase] LogEvent stage_start", "[GameAnalytics] progression Start",
            "[Toast] traceEvent STAGE_START STAGE_START_MAIN", "[GAv4] event category=stage action=play",
            "[Firebase] LogEvent stage_complete", "[GameAnalytics] progression Complete",
            "[Toast] traceEvent STAGE_CLEAR STAGE_CLEAR_MAIN", "[GAv4] event category=in-stage action=complete" })
            Assert.Contains(line, log);
        Assert.Contains("[NativePopup] answered later", log);
        Assert.Contains("[Toast] traceEvent REVIEW_POPUP LATER '9'", log);
        Assert.Contains("stage=earth_02 state=Pause", log);
        Assert.Contains("[Host] application quit", log);
        Assert.DoesNotContain("Exception", log);

        string device2 = Path.Combine(Path.GetTempPath(), "services-" + Guid.NewGuid().ToString("N"));
        log = HostRun.Run("wait 3\nshow", device2, cloud);
        Assert.Contains("set=THE EARTH idx=0 mode=Main", log);
        UserData.SaveData merged = SavedData(device2);
        Assert.Equal(9, merged.stages.Count(r => r.clear));
        Assert.Equal(2, merged.tutorialStep);
    }

    /// <summary>Points the game at a free port of this machine, where a server may be started.</summary>
    static int ServerAddressOnAFreePort()
    {
        var port = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        port.Start();
        int free = ((System.Net.IPEndPoint)port.LocalEndpoint).Port;
        port.Stop();
        EngineHost.ServerBaseUrl = "http://127.0.0.1:" + free;
        return free;
    }

    /// <summary>
    /// Frames until done, for at most 20 s of real time (the requests run on other threads).
    /// </summary>
    static void RunUntil(Func<bool> done)
    {
        var watch = System.Diagnostics.Stopwatch.StartNew();
        while (!done() && watch.Elapsed < TimeSpan.FromSeconds(20))
        {
            EngineHost.Frame();
            System.Threading.Thread.Sleep(5);
        }
    }

    /// <summary>
    /// Issue 11: UserController's calls reach the server stand-in through NetworkManager, and
    /// come back through the fail delegates when it is stopped.
    /// </summary>
    [Fact]
    public void VersionAndIapGetTheServersAnswersAndFailWithoutIt()
    {
        EngineHost.Reset();
        int free = ServerAddressOnAFreePort();

        string[] answers = new string[4];
        using (GameServer.Start(free))
        {
            UserController.Version(r => answers[0] = r, e => answers[0] = "fail " + e);
            UserController.IAP(new pIAP { Package = "test.package", PurchaseToken = "token" }, r => answers[1] = r, e => answers[1] = "fail " + e);
            RunUntil(() => answers[0] != null && answers[1] != null);
        }
        UserController.Version(r => answers[2] = "success " + r, e => answers[2] = "fail");
        UserController.IAP(new pIAP(), r => answers[3] = "success " + r, e => answers[3] = "fail");
        RunUntil(() => answers[2] != null && answers[3] != null);

        Assert.Equal(GameServer.VersionString, answers[0]);
        pIAP iap = JsonUtility.FromJson<pIAP>(answers[1]);
        Assert.Equal("token", iap.PurchaseToken);
        Assert.Equal(0, iap.Result);
        Assert.Equal("fail", answers[2]);
        Assert.Equal("fail", answers[3]);
    }

    /// <summary>Runs as on a device set to that culture.</summary>
    static void OnADeviceIn(string culture, Action run)
    {
        CultureInfo device = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo(culture);
        try
        {
            run();
        }
        finally
        {
            CultureInfo.CurrentCulture = device;
        }
    }

    /// <summary>
    /// The daily and gift reminders are stored and read back the same way on a device whose dates
    /// are written otherwise (day.month.year).
    /// </summary>
    [Fact]
    public void RemindersAreScheduledOnADeviceWithAnotherDateFormat()
    {
        NewPlayer();
        var log = new List<string>();
        Application.logMessageReceived += (message, stack, type) => log.Add(message);
        new GameObject("LanguageManager").AddComponent<LanguageManager>().data = ScriptableObject.CreateInstance<LanguageData>();

        OnADeviceIn("de-DE", () =>
        {
            LocalPushManager.PlayDailyFirst();
            LocalPushManager.OpenBox();
        });

        // The daily one, then both again when the gift one is added.
        Assert.Equal(3, log.Count(l => l.StartsWith("[Notifications] scheduled")));
    }

    static void SetMember(object target, string name, object value)
    {
        const BindingFlags any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        FieldInfo field = target.GetType().GetField(name, any);
        if (field != null) field.SetValue(target, value);
        else target.GetType().GetProperty(name, any).SetValue(target, value);
    }

    /// <summary>
    /// The clock synced in the last frame: synced time runs offset ahead of the device's, the
    /// last frame was gap ago and its synced time lastSynced.
    /// </summary>
    static void SyncedClock(TimeManager clock, TimeSpan offset, TimeSpan gap, Func<DateTime, DateTime> lastSynced)
    {
        SetMember(clock, "IsSync", true);
        SetMember(clock, "SyncNow", false);
        SetMember(clock, "DiffTime", offset);
        SetMember(clock, "prevFrameTime", DateTime.Now - gap);
        SetMember(clock, "prevFrameSyncTime", lastSynced(clock.SynchronizedTime));
        clock.NeedReset = false;
    }

    /// <summary>
    /// The daily reset comes with a new date, a week later too; a long frame gap whose resync
    /// drops back to the device clock does not bring it when the synced time is already past midnight.
    /// </summary>
    [Fact]
    public void TheDailyResetComesOnANewDateAndNotWithAResync()
    {
        NewPlayer();
        TimeManager clock = TimeManager.Instance;
        EngineHost.Frame();

        SyncedClock(clock, DateTime.Today.AddDays(1).AddMinutes(1) - DateTime.Now, TimeSpan.FromMinutes(4), synced => synced);
        EngineHost.Frame();
        Assert.False(clock.IsSync);
        Assert.False(clock.NeedReset);

        // No main screen here: the flag stays up.
        SyncedClock(clock, TimeSpan.Zero, TimeSpan.Zero, synced => synced.AddDays(-7));
        EngineHost.Frame();
        Assert.True(clock.NeedReset);
    }

    /// <summary>The clock syncs on a device whose calendar is not the Gregorian one.</summary>
    [Fact]
    public void TheClockSyncsOnADeviceWithAnotherCalendar()
    {
        NewPlayer();
        int free = ServerAddressOnAFreePort();

        bool? synced = null;
        OnADeviceIn("th-TH", () =>
        {
            using (GameServer.Start(free))
            {
                TimeManager.Instance.Sync(() => synced = false, time => synced = true);
                RunUntil(() => synced != null);
            }
        });

        Assert.True(synced);
        Assert.True(TimeManager.Instance.IsSync);
    }
}
