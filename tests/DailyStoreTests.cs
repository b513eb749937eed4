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
        public readonly List<string> Log = new List<string>();
        readonly string folder;

        public Engine()
        {
            EngineHost.Reset();
            folder = Path.Combine(Path.GetTempPath(), "dailystore-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            EngineHost.DataFolder = folder;
            Application.logMessageReceived += (message, stack, type) => { lock (Log) Log.Add(message); };
        }

        public int Count(string text)
        {
            lock (Log) return Log.FindAll(l => l.Contains(text)).Count;
        }

        public void Dispose()
        {
            Store.StoreService.SetPayForTests(false);
            EngineHost.Reset();
            try { Directory.Delete(folder, true); } catch (Exception) { }
        }
    }

    static GameAdManager AdsObject()
    {
        GameObject go = new GameObject("GameAdManager");
        go.AddComponent<SoldeFen.AdMob>();
        return go.AddComponent<GameAdManager>();
    }

    static void ClearStages(GameAdManager ads, int count)
    {
        for (int i = 0; i < count; i++)
        {
            ads.ClearStage(false);
            ads.CheckAdShow();
        }
    }

    // ---------------------------------------------------------------- store and ads (issue 8)

    [Fact]
    public void APaidStoreBuysAllThemesAndKeepsThemAfterARestart()
    {
        using (var engine = new Engine())
        {
            Store.StoreService.SetPayForTests(true);
            bool success = false, fail = false;

            GameIAPManager.BuyAllTheme(() => success = true, () => fail = true);

            Assert.True(success);
            Assert.False(fail);
            Assert.True(GameIAPManager.IsAllTheme);
            // All themes take the ads away too.
            Assert.True(GameIAPManager.IsAdFree);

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

            ClearStages(ads, 2);
            Assert.Equal(0, engine.Count("[AdMob] interstitial shown"));
            ClearStages(ads, 1);
            Assert.Equal(1, engine.Count("[AdMob] interstitial shown"));

            Store.StoreService.SetPayForTests(true);
            GameIAPManager.BuyAdFree(() => { }, () => { });
            Assert.Equal(1, engine.Count("[AdMob] banner hidden"));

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

            ads.ClearTuto();
            for (int i = 0; i < StageManager.FreeStageCount; i++)
            {
                ads.ClearStage(true);
                ads.CheckAdShow();
            }
            Assert.Equal(0, engine.Count("[AdMob] interstitial shown"));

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
        Assert.Equal(score, DailyPuzzleManager.TimeToScore(seconds));
        Assert.Equal(text, DailyPuzzleManager.ScoreToTimeStr(score, 30f));
    }

    [Fact]
    public void ATimeOverTheMaximumIsKeptAsNoRecord()
    {
        Assert.Equal(DailyPuzzleManager.DailyPuzzleScoreMax, DailyPuzzleManager.TimeToScore(200 * 60f));
    }

    // ---------------------------------------------------------------- the server stand-in

    static int FreePort()
    {
        var l = new TcpListener(System.Net.IPAddress.Loopback, 0);
        l.Start();
        int port = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    static JsonElement Post(HttpClient http, string path, object body)
    {
        var content = new StringContent(JsonSerializer.Serialize(body), Encoding.UTF8, "application/json");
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
            Post(http, "/daily/record", new { UserId = "first", DayOfWeek = 3, DateStr = "20260107", Score = 4200 });
            Post(http, "/daily/record", new { UserId = "second", DayOfWeek = 3, DateStr = "20260107", Score = 6100 });

            JsonElement second = Post(http, "/daily/rank", new { UserId = "second", DayOfWeek = 3, DateStr = "20260107" });
            Assert.Equal(2, second.GetProperty("Rank").GetInt32());
            Assert.Equal(2, second.GetProperty("ClearCount").GetInt32());
            Assert.Equal(5150, second.GetProperty("WorldAverage").GetInt32());
            Assert.Equal(4200, second.GetProperty("FirstScore").GetInt32());

            // A better time later the same day takes the lead; the next week's same weekday starts empty.
            Post(http, "/daily/record", new { UserId = "second", DayOfWeek = 3, DateStr = "20260107", Score = 3000 });
            Assert.Equal(1, Post(http, "/daily/rank", new { UserId = "second", DayOfWeek = 3, DateStr = "20260107" }).GetProperty("Rank").GetInt32());
            Assert.Equal(0, Post(http, "/daily/rank", new { UserId = "second", DayOfWeek = 3, DateStr = "20260114" }).GetProperty("TotalCount").GetInt32());
        }
    }
}
