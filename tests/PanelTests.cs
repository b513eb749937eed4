/*
 * Drives stage navigation, the gift box and the option panels through the game process, then
 * checks a few panel rules in process. Player writes prefs.json straight into a fresh folder, with
 * the save serialized as a string under USER_DATA and optionally the stage to resume; EditSaved
 * rewrites that string between runs. Run joins script lines, adds quit, runs the host on the
 * folder and fails on any "Exception" in its output. Shows cuts the output at each echoed "> "
 * line and keeps the "show" blocks, which Text, Board and Clickable then search for a named text,
 * the board line and a listed button path.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Stage navigation (issue 6), the gift box (issue 9) and the options with languages (issue 10),
/// through the host; then rules those rest on.
/// </summary>
public class PanelTests
{
    /// <summary>
    /// Host script lines; Clickable strips the "click " prefix to look the path up in a show
    /// listing.
    /// </summary>
    const string Right = "click Canvas/MainUI/LeftRightUI/RightButton/Button";
    const string Left = "click Canvas/MainUI/LeftRightUI/LeftButton/Button";
    const string List = "click Canvas/MainUI/TitleUI/listButton/Button";
    const string Back = "click Canvas/MainUI/TitleUI/backButton/Button";
    const string Play = "click Canvas/MainUI/CenterButtons/PlayButton/Button";
    const string PlayAd = "click Canvas/MainUI/LockedStageUI/PlayAdButton/Button";
    const string Present = "click Canvas/MainUI/CommonButtons/PresentButton/Button";
    const string Box = "click Canvas/MainUI/GiftUI/BoxButton/Button";
    const string OneMore = "click Canvas/MainUI/GiftUI/OneMoreButton/Button";
    const string Shop = "click Canvas/MainUI/CommonButtons/ShopButton/Button";
    const string Options = "click Canvas/MainUI/CommonButtons/OptionButton/Button";
    const string Graphics = "click Canvas/MainUI/OptionUI/GraphicStep/Button";
    const string Music = "click Canvas/MainUI/OptionUI/BGMToggle/Button";
    const string Sound = "click Canvas/MainUI/OptionUI/SEToggle/Button";
    const string LanguagePage = "click Canvas/MainUI/OptionUI/LanguageButton";
    const string Korean = "click Canvas/MainUI/LanguageUI/KOButton/Button";
    const string Escape = "key Escape";

    /// <summary>
    /// StageButton(2) opens idx 2, titled stage 3 in the navigation test below.
    /// </summary>
    static string SetButton(int i) { return "click Canvas/MainUI/SelectPuzzleUI/SetButtons" + i + "/Button"; }
    static string StageButton(int i) { return "click Canvas/MainUI/SelectPuzzleUI/StageButtons" + i + "/Button"; }

    /// <summary>
    /// A data folder of a player past the tutorial whose gift period began now; edit changes the
    /// saved data, lastSet/lastIdx the stage the game comes back to.
    /// </summary>
    static string Player(Action<UserData.SaveData> edit = null, string lastSet = null, int lastIdx = 0)
    {
        // The folder is created here because the save goes in as a file, without the engine.
        string dir = Path.Combine(Path.GetTempPath(), "panels-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        // Three hints and three undos, so one box giving +1 hint and +2 undos reads 4 and 5.
        var data = new UserData.SaveData { tutorialStep = 2, hintCount = 3, undoCount = 3 };
        // A last open of now starts the gift period, so the box is not yet full.
        data.rewardBox.lastOpenTime = DateTime.Now.Ticks;
        if (edit != null) edit(data);
        // The prefs file holds ints, floats and strings; the save is a JSON string nested inside
        // the strings object.
        var prefs = new JsonObject { ["ints"] = new JsonObject(), ["floats"] = new JsonObject(),
            ["strings"] = new JsonObject { ["USER_DATA"] = JsonUtility.ToJson(data) } };
        if (lastSet != null)
        {
            prefs["strings"]["LAST_STAGE_SET"] = lastSet;
            prefs["ints"]["LAST_STAGE_INDEX"] = lastIdx;
        }
        File.WriteAllText(Path.Combine(dir, "prefs.json"), prefs.ToJsonString());
        return dir;
    }

    /// <summary>Changes the data the game saved in the folder, as moving a saved value by hand.</summary>
    static void EditSaved(string dir, Action<UserData.SaveData> edit)
    {
        string file = Path.Combine(dir, "prefs.json");
        JsonNode prefs = JsonNode.Parse(File.ReadAllText(file));
        // The save is read back through JsonUtility, edited and written back as a string; other
        // prefs stay as read.
        var data = JsonUtility.FromJson<UserData.SaveData>((string)prefs["strings"]["USER_DATA"]);
        edit(data);
        prefs["strings"]["USER_DATA"] = JsonUtility.ToJson(data);
        File.WriteAllText(file, prefs.ToJsonString());
    }

    static string Run(string dir, params string[] lines)
    {
        string output = HostRun.Run(string.Join("\n", lines) + "\nquit", dir);
        // Any "Exception" in the output fails the test, whatever the asserts after it.
        Assert.DoesNotContain("Exception", output);
        return output;
    }

    /// <summary>The output of each "show", in order.</summary>
    static string[] Shows(string output)
    {
        // Splitting at lines that start with "> " gives one piece per echoed command, so shows[0]
        // is the script's first "show".
        return Regex.Split(output, @"^> ", RegexOptions.Multiline).Where(s => s.StartsWith("show")).ToArray();
    }

    static string Text(string show, string name)
    {
        // Matches an indented "name: \"...\"" line, maybe behind a path, and returns the quoted
        // text, or an empty string when none matches.
        return Regex.Match(show, @"^\s+(?:\S+/)?" + name + @": ""(.*)""", RegexOptions.Multiline).Groups[1].Value;
    }

    static string Board(string show)
    {
        // Returns the whole board line up to its state word, or empty; checks use "idx=6 " with
        // the space so idx=60 cannot match.
        return Regex.Match(show, @"^board: set=(.*) idx=(\d+) .* state=(\w+)", RegexOptions.Multiline).Value;
    }

    static bool Clickable(string show, string click)
    {
        // A button counts as clickable when its path stands alone on a line indented by two
        // spaces.
        return show.Contains("\n  " + click.Substring("click ".Length) + "\n");
    }

    // ---------------------------------------------------------------- issue 6

    [Fact]
    public void ArrowsAndTheStageListNavigateAndAnAdOpensALockedRowForGood()
    {
        // The first stage name comes from the shipped TheEarth file so the saved record matches
        // it.
        string earth1 = (string)JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "Stages", "TheEarth.json")))["stages"][0]["name"];
        // One cleared record with move 1, which the list shows as three stars.
        string dir = Player(d => d.stages.Add(new UserData.StageRecord { name = earth1, clear = true, played = true, move = 1 }));

        string output = Run(dir, "wait 4", "show", Right, "wait 3", "show", Left, "wait 3", "show",
            List, "wait 1", "show", StageButton(2), "wait 3", "show", List, "wait 1", Back, "wait 3", "show",
            List, "wait 1", SetButton(1), "wait 1", StageButton(6), "wait 3", "show", Play, PlayAd, "wait 3", Play, "wait 1", "show");
        // shows[0] to shows[2] are start, Right and Left; shows[3] to shows[7] follow the list and
        // locked-stage steps in script order.
        string[] shows = Shows(output);

        Assert.Contains("set=THE EARTH idx=0 ", Board(shows[0]));
        Assert.False(Clickable(shows[0], Left));
        Assert.True(Clickable(shows[0], Right));
        Assert.Contains("set=THE EARTH idx=1 ", Board(shows[1]));
        Assert.True(Clickable(shows[1], Left));
        Assert.Equal("THE EARTH 2", Text(shows[1], "TitleText"));
        Assert.Contains("set=THE EARTH idx=0 ", Board(shows[2]));
        Assert.False(Clickable(shows[2], Left));

        // The list opens on the set of the stage, with the stars earned so far.
        Assert.Contains("SelectPuzzleUI Canvas/MainUI/SelectPuzzleUI", shows[3]);
        Assert.Equal("★★★", Text(shows[3], "StageStarTexts0"));
        Assert.Equal("☆☆☆", Text(shows[3], "StageStarTexts1"));
        Assert.Contains("set=THE EARTH idx=2 ", Board(shows[4]));
        Assert.Equal("THE EARTH 3", Text(shows[4], "TitleText"));
        Assert.DoesNotContain("SelectPuzzleUI", shows[4]);
        Assert.DoesNotContain("SelectPuzzleUI", shows[5]);
        Assert.True(Clickable(shows[5], List));

        // MARS 7 needs an ad: the lock is up and play does nothing until the video has played.
        Assert.Contains("set=MARS idx=6 ", Board(shows[6]));
        Assert.Contains("LockedStageUI Canvas/MainUI/LockedStageUI", shows[6]);
        Assert.False(Clickable(shows[6], Play));
        Assert.Contains("[AdMob] rewarded video shown", output);
        Assert.Contains("set=MARS idx=6 ", Board(shows[7]));
        Assert.Contains("state=Play", Board(shows[7]));

        // After a restart the row (stages 7 to 9) stays open: the game comes back to MARS 7, unlocked.
        string again = Run(dir, "wait 4", "show", Right, "wait 3", "show", Right, "wait 3", "show");
        string[] restarted = Shows(again);
        for (int i = 0; i < 3; i++)
        {
            Assert.Contains("set=MARS idx=" + (6 + i) + " ", Board(restarted[i]));
            Assert.DoesNotContain("LockedStageUI", restarted[i]);
            Assert.True(Clickable(restarted[i], Play));
        }
    }

    // ---------------------------------------------------------------- issue 9

    // LocalPushManager.OpenBox: the period from now, moved into 10:00 to 22:00.
    static DateTime GiftReminder(DateTime now)
    {
        // Adds the period to now, then moves a time before 10:00 to 10:00 that day and one at
        // 22:00 or later to 10:00 the next day; 23:30 becomes 10:00 tomorrow.
        DateTime t = now + new TimeSpan(RushHourHelper.RewardPeriodHour, RushHourHelper.RewardPeriodMinute, 0);
        if (t.Hour < 10) return t.Date.AddHours(10);
        if (t.Hour >= 22) return t.Date.AddDays(1).AddHours(10);
        return t;
    }

    // Moves the box's last open back past its period (with a minute for the synced clock's lag).
    static readonly long Passed = (RewardBox.RewardPeriod + TimeSpan.FromMinutes(1)).Ticks;

    // The present button's time left, just after the period began (the synced clock may trail by a second).
    const string AlmostFullPeriod = @"^(3:5\d|4:00):\d\d$";

    [Fact]
    public void AFullGiftBoxGivesHintsAndUndosAndSchedulesTheReminderButNotBeforeItsPeriod()
    {
        // A player whose gift period began now, so the box is not full.
        string dir = Player();
        // The shop's show lists the hint and undo counts after the box was pressed.
        string early = Run(dir, "wait 4", "show", Present, "wait 1", Box, "wait 1", Escape, "wait 1", Shop, "wait 1", "show");
        string[] shows = Shows(early);
        Assert.Matches(AlmostFullPeriod, Text(shows[0], "TimeText"));
        // Before the period is up the box gives nothing.
        Assert.Contains("[Firebase] LogEvent gift_popup", early);
        Assert.DoesNotContain("gift_available", early);
        Assert.DoesNotContain("gift_open", early);
        Assert.DoesNotContain("scheduled 'Gift'", early);
        Assert.Equal("3", Text(shows[1], "HintCountText"));
        Assert.Equal("3", Text(shows[1], "UndoCountText"));

        // Moving the last open back past the period makes the box full on the next run.
        EditSaved(dir, d => d.rewardBox.lastOpenTime -= Passed);
        // The scheduled time must fall between the times computed before and after the run, two
        // seconds slack each way.
        DateTime before = GiftReminder(DateTime.Now);
        string full = Run(dir, "wait 4", "show", Present, "wait 1", Box, "wait 1", "show", Escape, "wait 1", Shop, "wait 1", "show");
        DateTime after = GiftReminder(DateTime.Now);
        shows = Shows(full);

        // "GET" marks a full box before it is opened.
        Assert.Equal("GET", Text(shows[0], "TimeText"));
        Assert.Contains("[Firebase] LogEvent gift_open hint=1 undo=2 value=3", full);
        Assert.Matches(AlmostFullPeriod, Text(shows[1], "TimeText"));
        Match m = Regex.Match(full, @"\[Notifications\] scheduled 'Gift' at (\S+ \S+)");
        Assert.True(m.Success);
        DateTime at = DateTime.Parse(m.Groups[1].Value);
        Assert.InRange(at, before.AddSeconds(-2), after.AddSeconds(2));
        // 3 + 1 hints and 3 + 2 undos after one open.
        Assert.Equal("4", Text(shows[2], "HintCountText"));
        Assert.Equal("5", Text(shows[2], "UndoCountText"));
    }

    [Fact]
    public void TheOneMoreOfferGivesTheRewardAgainOnlyForTheVideo()
    {
        string dir = Player(d => d.rewardBox.lastOpenTime -= Passed);
        string output = Run(dir, "wait 4", Present, "wait 1", Box, "wait 1", OneMore, "wait 1", "show", Escape, "wait 1", Shop, "wait 1", "show");
        string[] shows = Shows(output);

        Assert.Contains("[Firebase] LogEvent gift_more", output);
        Assert.Contains("[AdMob] rewarded video shown", output);
        // Two gift_open events: the box itself and the reward given again after the video.
        Assert.Equal(2, Regex.Matches(output, "gift_open hint=1 undo=2").Count);
        Assert.Equal("+2 hints  +4 undos", Text(shows[0], "RewardText"));
        // The offer is taken once.
        Assert.False(Clickable(shows[0], OneMore));
        // 3 + 1 + 1 = 5 hints and 3 + 2 + 2 = 7 undos.
        Assert.Equal("5", Text(shows[1], "HintCountText"));
        Assert.Equal("7", Text(shows[1], "UndoCountText"));
    }

    // ---------------------------------------------------------------- issue 10

    [Fact]
    public void OptionsSwitchGraphicsMusicSoundAndKoreanAndKeepThemAfterARestart()
    {
        string dir = Player();
        // Graphics is pressed twice, then music and sound are switched off before the language
        // page.
        string output = Run(dir, "wait 4", Options, "wait 2", Graphics, "wait 0.5", Graphics, "wait 0.5", Music, Sound, "wait 0.5",
            LanguagePage, "wait 2", "show", Escape, "wait 2", "show", LanguagePage, "wait 2", Korean, "wait 2", "show", Escape, "wait 2", "show");
        string[] shows = Shows(output);

        // From the first Graphics press: ambient occlusion on with level 2, then off with level 0.
        string high = output.Substring(output.IndexOf("> " + Graphics));
        Assert.Matches(@"\[Camera\] AO on[\s\S]*\[QualitySettings\] level 2[\s\S]*\[Camera\] AO off[\s\S]*\[QualitySettings\] level 0", high);
        Assert.Contains("[Audio] bgm stop", output.Substring(output.IndexOf("> " + Music)));
        // Sound off: the clicks after it make no sound.
        string afterSound = output.Substring(output.IndexOf("> " + Sound) + Sound.Length + 2);
        Assert.DoesNotContain("[Audio] se", afterSound);

        // Back from the language page returns to the options, back again to the main screen.
        Assert.Contains("LanguageUI Canvas/MainUI/LanguageUI", shows[0]);
        Assert.Contains("OptionUI Canvas/MainUI/OptionUI", shows[1]);
        Assert.DoesNotContain("LanguageUI", shows[1]);
        Assert.Contains("OptionUI Canvas/MainUI/OptionUI", shows[2]);
        // After choosing Korean, the option title and stage title must read their Korean strings.
        Assert.Equal("설정", Text(shows[2], "Title"));
        Assert.Equal("지구 1", Text(shows[2], "TitleText"));
        Assert.DoesNotContain("OptionUI", shows[3]);
        Assert.Contains("CenterButtonsUI", shows[3]);

        // A restart keeps Korean, the music off and the sound off.
        string again = Run(dir, "wait 4", "show", Options, "wait 2", "show");
        // After the restart neither the main music nor the button sounds start, so both off
        // settings were saved.
        Assert.DoesNotContain("[Audio] bgm MainUIBGM", again);
        Assert.DoesNotContain("[Audio] se ButtonSounds", again);
        Assert.Equal("지구 1", Text(Shows(again)[0], "TitleText"));
        Assert.Equal("데일리", Text(Shows(again)[0], "TextDaily"));
        Assert.Equal("음악", Text(Shows(again)[1], "MusicLabel"));
    }

    // ---------------------------------------------------------------- panels' own rules

    static BaseUI WithClips<T>() where T : BaseUI
    {
        // The anim field is set by reflection to the Animation added on the same object, so
        // ShowAnim and HideAnim use it.
        GameObject go = new GameObject(typeof(T).Name);
        Animation clips = go.AddComponent<Animation>();
        T ui = go.AddComponent<T>();
        typeof(T).GetField("anim").SetValue(ui, clips);
        return ui;
    }

    [Fact]
    public void AStoreButtonShownAgainWhileItHidesStaysShown()
    {
        // Clears the engine's statics so the three buttons run alone.
        EngineHost.Reset();
        foreach (BaseUI button in new[] { WithClips<BuyThemeButtonUI>(), WithClips<BuyAllThemeButtonUI>(), WithClips<BuyAdFreeButtonUI>() })
        {
            // Show, a second, hide, one frame, show again, a second: the show during hiding must
            // win and leave the object active.
            button.ShowAnim();
            EngineHost.Run(1f);
            button.HideAnim();
            EngineHost.Frame();
            button.ShowAnim();
            EngineHost.Run(1f);

            Assert.True(button.IsShow);
            Assert.True(button.gameObject.activeSelf, button.GetType().Name);
        }
    }

    [Fact]
    public void OnlyTheDailyPanelOfTheLoadedSceneHearsTheDailyScores()
    {
        // A fresh data folder and registered scenes; Loading runs first, then Game loads on the
        // second pass.
        EngineHost.Reset();
        EngineHost.DataFolder = Path.Combine(Path.GetTempPath(), "panels-" + Guid.NewGuid().ToString("N"));
        Example.Scenes.Register();
        EngineHost.LoadScene("Loading");
        for (int load = 0; load < 2; load++)
        {
            if (load > 0) EngineHost.LoadScene("Game");
            EngineHost.Run(3f);
            // The panel starts when it is first shown.
            MainUI.Instance.DailyPuzzleUI.gameObject.SetActive(true);
            EngineHost.Frame();
        }

        // Reads the private static ScoreChanged delegate by reflection; after two scene loads only
        // one DailyPuzzleUI may be among its targets.
        var handlers = (Delegate)typeof(DailyPuzzleManager).GetField("ScoreChanged", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        DailyPuzzleUI panel = Assert.Single(handlers.GetInvocationList().Select(h => h.Target).OfType<DailyPuzzleUI>());
        // A Unity Object converts to true only while it is not destroyed, so the listener left is
        // a live panel.
        Assert.True(panel);
        // Resets afterwards so the loaded scenes do not reach the next test.
        EngineHost.Reset();
    }
}
