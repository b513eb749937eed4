/*
 * Checks the daily puzzle, the store and the ad rules in two ways. Whole scenarios run the game
 * through HostRun on a seeded data folder and assert on what it prints. In-process tests call the
 * engine's statics directly inside an Engine, which resets EngineHost, points it at a fresh
 * temporary folder and collects every log message; its Dispose turns payment off and resets again,
 * so no purchase reaches the next test. SeedPlayer writes a save through WithPrefs, which swaps
 * the data folder only for the writes. Stage and Solve read the stage files copied beside the
 * tests, and the last test posts records and rank queries to the game server over HTTP.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using UnityEngine;
using Xunit;

/// <summary>
/// The daily puzzle (issue 7) and the store and ads (issue 8): one scenario each through the host,
/// then the rules they rest on.
/// </summary>
public class DailyStoreTests
{
    // ---------------------------------------------------------------- in-process helpers

    /// <summary>A clean engine on a fresh data folder, the log collected; the store unpaid again after.</summary>
    sealed class Engine : IDisposable
    {
        /// <summary>
        /// The handler adds to this list and Count reads it, both under a lock on the list, so a
        /// message logged while Count scans cannot disturb the search.
        /// </summary>
        public readonly List<string> Log = new List<string>();
        /// <summary>
        /// The temporary data folder made for this engine; Dispose deletes it with everything in
        /// it.
        /// </summary>
        readonly string folder;

        public Engine()
        {
            // Resetting first clears whatever an earlier test left in the engine's statics before
            // the new folder is assigned.
            EngineHost.Reset();
            folder = Path.Combine(Path.GetTempPath(), "dailystore-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            EngineHost.DataFolder = folder;
            // Only the message text is kept; stack and type are ignored.
            Application.logMessageReceived += (message, stack, type) => { lock (Log) Log.Add(message); };
        }

        /// <summary>
        /// Counts log lines that contain the text anywhere, so two "interstitial shown" lines give
        /// 2 even if their other words differ.
        /// </summary>
        public int Count(string text)
        {
            lock (Log) return Log.FindAll(l => l.Contains(text)).Count;
        }

        public void Dispose()
        {
            // Payment goes back to unpaid so the next test's Engine starts with purchases refused.
            Store.StoreService.SetPayForTests(false);
            EngineHost.Reset();
            // A failed delete, such as a file still open, is swallowed so cleanup never fails a
            // test.
            try { Directory.Delete(folder, true); } catch (Exception) { }
        }
    }

    /// <summary>
    /// The manager and the ad component sit on one GameObject; the tests then call the manager's
    /// methods themselves.
    /// </summary>
    static GameAdManager AdsObject()
    {
        GameObject go = new GameObject("GameAdManager");
        go.AddComponent<SoldeFen.AdMob>();
        return go.AddComponent<GameAdManager>();
    }

    /// <summary>
    /// Each pass reports one clear with false and then asks the manager to check for an ad, so
    /// three passes make the one interstitial the test below expects.
    /// </summary>
    static void ClearStages(GameAdManager ads, int count)
    {
        for (int i = 0; i < count; i++)
        {
            ads.ClearStage(false);
            ads.CheckAdShow();
        }
    }

    // ---------------------------------------------------------------- scenarios through the host

    /// <summary>A player's data folder as the game keeps it: tutorial done, each "stage+k" cleared in its best moves + k.</summary>
    static string SeedPlayer(int stageIndex, params string[] records)
    {
        // The folder gets the prefs written through WithPrefs and is then handed to HostRun as the
        // game's data folder.
        string dir = Path.Combine(Path.GetTempPath(), "dailystore-" + Guid.NewGuid().ToString("N"));
        // The save starts with no stage records; each record string adds one.
        var data = new UserData.SaveData { tutorialStep = 2, firstDailyState = (int)FirstDailyState.Not_Shown };
        foreach (string r in records)
        {
            // A record reads "name+extra": "earth_04+1" saves earth_04 as cleared in its stored
            // best move count plus one.
            string[] nameExtra = r.Split('+');
            // The best move count comes from the TheEarth stage file, so the saved moves stay in
            // step with the shipped data.
            int move = Stage("TheEarth", nameExtra[0]).GetProperty("move").GetInt32() + int.Parse(nameExtra[1]);
            data.stages.Add(new UserData.StageRecord { name = nameExtra[0], clear = true, played = true, move = move });
        }
        // The prefs are written while the engine points at the player's folder, where the game run
        // reads them through GAME_DATA.
        WithPrefs(dir, () =>
        {
            PlayerPrefs.SetString(UserDataSaveLoad.UserDataKey, JsonUtility.ToJson(data));
            // LAST_STAGE_SET and LAST_STAGE_INDEX pick the stage the game opens on; 0 is the set's
            // first stage.
            PlayerPrefs.SetString("LAST_STAGE_SET", "THE EARTH");
            PlayerPrefs.SetInt("LAST_STAGE_INDEX", stageIndex);
        });
        return dir;
    }

    /// <summary>
    /// Swaps the data folder to dir and resets, runs set, then restores the previous folder and
    /// resets again so the caller goes on with its own folder.
    /// </summary>
    static void WithPrefs(string dir, Action set)
    {
        string old = EngineHost.DataFolder;
        EngineHost.DataFolder = dir;
        EngineHost.Reset();
        set();
        EngineHost.DataFolder = old;
        EngineHost.Reset();
    }

    /// <summary>
    /// Reads the stage file again on each call and returns the entry whose name matches exactly; an
    /// unknown name throws ArgumentException carrying it.
    /// </summary>
    static JsonElement Stage(string set, string name)
    {
        string file = Path.Combine(AppContext.BaseDirectory, "Data", "Stages", set + ".json");
        foreach (JsonElement stage in JsonDocument.Parse(File.ReadAllText(file)).RootElement.GetProperty("stages").EnumerateArray())
            if (stage.GetProperty("name").GetString() == name) return stage;
        throw new ArgumentException(name);
    }

    /// <summary>
    /// Turns the stored solution into host script, one "move index delta" then "wait 1" per step;
    /// index 3 with delta -1 gives "move 3 -1".
    /// </summary>
    static string Solve(string set, string name)
    {
        var script = new StringBuilder();
        foreach (JsonElement m in Stage(set, name).GetProperty("solution").EnumerateArray())
            script.AppendFormat("move {0} {1}\nwait 1\n", m.GetProperty("index").GetInt32(), m.GetProperty("delta").GetInt32());
        return script.ToString();
    }

    /// <summary>
    /// Path prefix of the main screen's centre buttons in the host's object paths.
    /// </summary>
    const string Center = "Canvas/MainUI/CenterButtons/";

    [Fact]
    public void Issue7_TheClearThatReachesTheCutOpensTheDailyWhoseClearIsRankedByTheServer()
    {
        // 3 + 3 + 2 stars: the first stage's clear in its best moves reaches the cut of 9.
        string dir = SeedPlayer(0, "earth_02+0", "earth_03+0", "earth_04+1");
        // Plays the first stage by its stored solution from the main screen and then presses Next
        // on the result panel.
        string unlock = HostRun.Run("wait 4\nclick " + Center + "PlayButton/Button\nwait 2\n" + Solve("TheEarth", "earth_01") +
            "wait 5\nclick Canvas/MainUI/resultUI/NextButton/Button\nwait 3\nshow\nquit", dir);
        Assert.Contains("[Firebase] LogEvent daily_unlocked", unlock);
        Assert.Contains("DailyUnlockPopupUI Canvas/MainUI/DailyUnlockPopupUI", unlock);

        // Today's board, as if left after a give-up: the target alone, two cells from the exit.
        string today = DateTime.Now.ToString("yyyyMMdd");
        var board = new StageData();
        // Rows end with newlines and layers are split by tabs; the two '*' cells in the last line
        // are the target.
        board.Load("....\t....\t....\t....\n....\t....\t....\t....\n....\t....\t....\t....\n**..\t....\t....\t....\n");
        // Saved into the player's folder before the second run, so the daily opens on this board.
        WithPrefs(dir, () => StageManager.SaveDailyPuzzleRemainStage(today, board.Save()));

        // Given up once (the board is kept) and played on.
        string daily = HostRun.Run("wait 3\nclick " + Center + "DailyPuzzleButton/Button\nwait 6\nshow\nclick " + Center +
            "DailyPuzzleButton/Button\nwait 3\nkey Escape\nwait 1\nclick Canvas/MainUI/CommonPopupUI/OKButton/Button\nwait 2\n" +
            "click " + Center + "DailyPuzzleButton/Button\nwait 3\nmove 0 2\nwait 8\nshow\nclick Canvas/MainUI/dailyResultUI/ShareButton/Button\n" +
            "click Canvas/MainUI/dailyResultUI/CheckButton/Button\nwait 3\nshow\nquit", dir);
        // The first show comes before the board is played, so its time still reads "-".
        string panel = daily.Substring(daily.IndexOf("> show"));
        Assert.Matches("InfoDifficultyText: \"(NORMAL|HARD)\"", panel);
        Assert.Contains("TimeText: \"-\"", panel);
        Assert.Contains("/daily/record", daily);
        // Between the clearing move and the next click the result panel must already be listed, so
        // it opens on the clear itself.
        string cleared = daily.Substring(daily.IndexOf("> move 0 2"));
        Assert.Contains("DailyResultUI Canvas/MainUI/dailyResultUI", cleared.Substring(0, cleared.IndexOf("> click")));
        Assert.Contains("[Firebase] LogEvent daily_complete", daily);
        Assert.Contains("[Firebase] SetUserProperty first_daily=cleared", daily);
        // The recording paused at the give-up goes on when play does.
        Assert.Matches(@"\[GIF\] recording paused[\s\S]*\[GIF\] recording \d+x\d+", daily);
        Assert.Contains("[GIF] share ", daily);
        // The GIF file name is the format filled with today's key, in the player's data folder.
        Assert.True(File.Exists(Path.Combine(dir, string.Format(RushHourHelper.DailyGifFilenameFormat, today))));
        // The last show follows the Check button; with one player on the server the rank is 1 and
        // the share 100%.
        string result = daily.Substring(daily.LastIndexOf("> show"));
        Assert.Contains("WorldRankText: \"1\"", result);
        Assert.Contains("PercentageText: \"100%\"", result);
        // Minutes and seconds come before the hundredths in the size-30 tag; "00:0\d" keeps the
        // clear under ten seconds.
        Assert.Matches("  TimeText: \"00:0\\d<size=30>", result);
    }

    [Fact]
    public void Issue8_AnUnpaidStoreRefusesEveryPurchaseAndNothingIsKept()
    {
        // A player with no cleared records, opening on the first stage.
        string dir = SeedPlayer(0);
        string store = HostRun.Run("wait 4\nclick Canvas/MainUI/CommonButtons/ShopButton/Button\nwait 2\n" +
            "click Canvas/MainUI/StoreUI/AllThemeButton/Button\nwait 1\nshow\nclick Canvas/MainUI/CommonPopupUI/SingleOKButton/Button\n" +
            "click Canvas/MainUI/StoreUI/AdFreeButton/Button\nwait 1\nclick Canvas/MainUI/CommonPopupUI/SingleOKButton/Button\n" +
            "click Canvas/MainUI/TitleUI/backButton/Button\nwait 2\nshow\nquit", dir);
        Assert.Contains("[AdMob] banner shown", store);
        Assert.Contains("[Store] purchase all_theme refused", store);
        Assert.Contains("[Store] purchase ad_free refused", store);
        Assert.Contains("DescText: \"The purchase failed.\"", store);
        // After the back button the last show must no longer list the store panel.
        Assert.DoesNotContain("StoreUI Canvas", store.Substring(store.LastIndexOf("> show")));

        // A second run on the same folder reads the purchase flags back, both false, and the
        // banner is still shown.
        string again = HostRun.Run("wait 2\nquit", dir);
        Assert.Contains("[IAP] purchased: all theme False, ad free False", again);
        Assert.Contains("[AdMob] banner shown", again);
    }

    [Fact]
    public void Issue8_EachButtonOfTheAdTestScreenReachesItsNetwork()
    {
        var script = new StringBuilder();
        // Fifteen buttons, each clicked by its path under the test canvas with a one second wait
        // after it.
        foreach (string b in new[] { "ShowVideo", "Interstitial", "InitUnityAds", "ShowUnityAds", "InitVungle", "ShowVungle", "LoadAppLovin",
            "ShowAppLovin", "LoadAdColony", "ShowAdColony", "LoadFacebook", "ShowFacebook", "InitIronSource", "ShowIronSourceInterstitial", "ShowIronSourceVideo" })
            script.Append("click Canvas/AdMobTest/" + b + "\nwait 1\n");
        // The run has no server and loads the AdTest scene instead of the default one.
        string log = HostRun.Run(script + "show\nquit", server: false, scene: "AdTest");

        Assert.DoesNotContain("host error", log);
        // One log prefix per network is enough; the last one is matched by prefix alone.
        foreach (string network in new[] { "[AdMob] rewarded video shown", "[AdMob] interstitial shown", "[UnityAds] Show", "[Vungle] playAd",
            "[AppLovin] rewarded interstitial shown", "[AdColony] interstitial shown", "[AudienceNetwork] interstitial shown", "[IronSource]" })
            Assert.Contains(network, log);
        Assert.Contains("txtStatus: \"Show interstitial\"", log);
    }

    // ---------------------------------------------------------------- store and ads (issue 8)

    [Fact]
    public void APaidStoreBuysAllThemesAndKeepsThemAfterARestart()
    {
        using (var engine = new Engine())
        {
            // Payment is turned on before the buy; Engine.Dispose turns it off again.
            Store.StoreService.SetPayForTests(true);
            bool success = false, fail = false;

            GameIAPManager.BuyAllTheme(() => success = true, () => fail = true);

            Assert.True(success);
            Assert.False(fail);
            Assert.True(GameIAPManager.IsAllTheme);
            // All themes take the ads away too.
            Assert.True(GameIAPManager.IsAdFree);
            // Stage 8 of a set keyed "mars" must read Free once all themes are bought.
            StageSet paid = ScriptableObject.CreateInstance<StageSet>();
            paid.key = "mars";
            Assert.Equal(StageManager.StageState.Free, new GameObject().AddComponent<StageManager>().GetStageState(paid, 8));

            // Reset drops in-memory state while the data folder stays, so IsAllTheme still true
            // shows the purchase was saved.
            EngineHost.Reset();
            Assert.True(GameIAPManager.IsAllTheme);
        }
    }

    [Fact]
    public void AnUnpaidStoreCallsFailAndKeepsNothing()
    {
        using (var engine = new Engine())
        {
            bool success = false, fail = false;

            // With payment never turned on, each buy calls its fail action and success stays false
            // across both.
            GameIAPManager.BuyAdFree(() => success = true, () => fail = true);
            GameIAPManager.BuyStage("mars", () => success = true, () => fail = true);

            Assert.False(success);
            Assert.True(fail);
            Assert.False(GameIAPManager.IsAdFree);
            Assert.False(GameIAPManager.GetPurchased("mars"));
        }
    }

    [Fact]
    public void TheInterstitialComesEveryThirdClearAndNeverOnceAdFree()
    {
        using (var engine = new Engine())
        {
            GameAdManager ads = AdsObject();

            // Two clears show no interstitial and the third shows one.
            ClearStages(ads, 2);
            Assert.Equal(0, engine.Count("[AdMob] interstitial shown"));
            ClearStages(ads, 1);
            Assert.Equal(1, engine.Count("[AdMob] interstitial shown"));

            // Buying ad-free hides the banner, seen once in the log.
            Store.StoreService.SetPayForTests(true);
            GameIAPManager.BuyAdFree(() => { }, () => { });
            Assert.Equal(1, engine.Count("[AdMob] banner hidden"));

            // Six more clears, two full cycles of three, leave the count at one.
            ClearStages(ads, 6);
            Assert.Equal(1, engine.Count("[AdMob] interstitial shown"));
        }
    }

    [Fact]
    public void TheFirstThemesFreeStagesAndTheTutorialShowNoInterstitial()
    {
        using (var engine = new Engine())
        {
            GameAdManager ads = AdsObject();

            // The tutorial clear and FreeStageCount clears passed true come first; none of them
            // shows an ad.
            ads.ClearTuto();
            for (int i = 0; i < StageManager.FreeStageCount; i++)
            {
                ads.ClearStage(true);
                ads.CheckAdShow();
            }
            Assert.Equal(0, engine.Count("[AdMob] interstitial shown"));

            // Three clears after the free ones bring the first interstitial.
            for (int i = 0; i < 3; i++)
            {
                ads.ClearStage(true);
                ads.CheckAdShow();
            }
            Assert.Equal(1, engine.Count("[AdMob] interstitial shown"));
        }
    }

    [Fact]
    public void AnAdFreePlayerGetsTheVideoRewardWithoutTheVideo()
    {
        using (var engine = new Engine())
        {
            Store.StoreService.SetPayForTests(true);
            GameIAPManager.BuyAdFree(() => { }, () => { });
            GameAdManager ads = AdsObject();
            int rewarded = 0;

            // With ad-free bought, the reward callback runs once and no rewarded video appears in
            // the log.
            ads.ShowAdVideo("RESET_DAILY", "DAILY", "daily_reset", string.Empty, string.Empty, () => rewarded++, true);

            Assert.Equal(1, rewarded);
            Assert.Equal(0, engine.Count("[AdMob] rewarded video shown"));
        }
    }

    // ---------------------------------------------------------------- daily rules (issue 7)

    [Theory]
    [InlineData(83.456f, 8345, "01:23<size=30>.45</size>")]
    [InlineData(0.07f, 7, "00:00<size=30>.07</size>")]
    [InlineData(3599.99f, 359999, "59:59<size=30>.99</size>")]
    public void TimeToScoreAndBackShowsMinutesSecondsAndHundredths(float seconds, int score, string text)
    {
        // The score is the time in hundredths with the fraction cut off: 83.456 s gives 8345,
        // printed as 01:23 with .45 in the size-30 tag.
        Assert.Equal(score, DailyPuzzleManager.TimeToScore(seconds));
        Assert.Equal(text, DailyPuzzleManager.ScoreToTimeStr(score, 30f));
    }

    [Fact]
    public void ATimeOverTheMaximumIsKeptAsNoRecord()
    {
        // 200 minutes, 12000 s, lies past the maximum, so the score equals DailyPuzzleScoreMax.
        Assert.Equal(DailyPuzzleManager.DailyPuzzleScoreMax, DailyPuzzleManager.TimeToScore(200 * 60f));
    }

    // ---------------------------------------------------------------- the server stand-in

    static int FreePort()
    {
        // Port 0 lets the system pick a free loopback port; the listener stops at once so the
        // server can bind it.
        var l = new TcpListener(System.Net.IPAddress.Loopback, 0);
        l.Start();
        int port = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    static JsonElement Post(HttpClient http, string path, object body)
    {
        var content = new StringContent(JsonSerializer.Serialize(body), Encoding.UTF8, "application/json");
        // Blocks on both async calls and parses the reply body as JSON whatever its status code.
        string text = http.PostAsync(path, content).Result.Content.ReadAsStringAsync().Result;
        return JsonDocument.Parse(text).RootElement;
    }

    [Fact]
    public void TheServerRanksASlowerSecondPlayerSecond()
    {
        int port = FreePort();
        using (GameServer.Start(port))
        using (var http = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:" + port) })
        {
            // Two records for the same weekday and date, 4200 then 6100; the lower score ranks
            // first.
            Post(http, "/daily/record", new { UserId = "first", DayOfWeek = 3, DateStr = "20260107", Score = 4200 });
            Post(http, "/daily/record", new { UserId = "second", DayOfWeek = 3, DateStr = "20260107", Score = 6100 });

            JsonElement second = Post(http, "/daily/rank", new { UserId = "second", DayOfWeek = 3, DateStr = "20260107" });
            Assert.Equal(2, second.GetProperty("Rank").GetInt32());
            Assert.Equal(2, second.GetProperty("ClearCount").GetInt32());
            // WorldAverage is the mean of the two scores, (4200 + 6100) / 2 = 5150, and FirstScore
            // is the best one.
            Assert.Equal(5150, second.GetProperty("WorldAverage").GetInt32());
            Assert.Equal(4200, second.GetProperty("FirstScore").GetInt32());

            // A better time later the same day takes the lead; the next week's same weekday starts empty.
            Post(http, "/daily/record", new { UserId = "second", DayOfWeek = 3, DateStr = "20260107", Score = 3000 });
            // A later 3000 for "second" beats 4200 and moves it to rank 1.
            Assert.Equal(1, Post(http, "/daily/rank", new { UserId = "second", DayOfWeek = 3, DateStr = "20260107" }).GetProperty("Rank").GetInt32());
            // The same weekday a week later has its own date string, so no record counts there.
            Assert.Equal(0, Post(http, "/daily/rank", new { UserId = "second", DayOfWeek = 3, DateStr = "20260114" }).GetProperty("TotalCount").GetInt32());
        }
    }
}
