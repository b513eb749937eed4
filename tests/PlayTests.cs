using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Playing a stage on the board (issue 4) and its hints and undos (issue 5), through the host: the
/// player's drags go through CameraController into GamePlayer, and `show` prints the board.
/// </summary>
public class PlayTests
{
    const string Play = "click Canvas/MainUI/CenterButtons/PlayButton/Button";
    const string TutoNext = "click Canvas/MainUI/resultUI/TutoNextButton/Button";
    const string ResultNext = "click Canvas/MainUI/resultUI/NextButton/Button";
    const string ResultRestart = "click Canvas/MainUI/resultUI/RestartButton/Button";
    const string InGameRestart = "click Canvas/MainUI/RestartButton/Button";
    const string Hint = "click Canvas/MainUI/GameUI/HintButton/Button";
    const string Undo = "click Canvas/MainUI/GameUI/UndoButton/Button";
    // A drag low on the screen, off the blocks: it turns the board (400 of 1080 pixels, about 67°).
    const string TurnBoard = "drag 100 300 500 300";
    // On THE EARTH 1: a turn left and down that leaves blocks 2, 3 and 7 in sight.
    const string TurnMain = "drag 300 300 100 400";

    // THE EARTH 1 (best 2): the target (block 2) at (0,0,1)-(1,0,1) runs along x into block 3 at
    // x=3; block 3 goes up one, then the target two to the wall. Block 7 lies along x on the far edge.
    const string EarthStart = "(0,0,1) (1,0,1)";

    static string Script(params string[] lines)
    {
        return string.Join("\n", lines);
    }

    /// <summary>The output of each command, in order; "show" ones start with "show".</summary>
    static List<string> Sections(string output)
    {
        return Regex.Split(output, @"^> ", RegexOptions.Multiline).ToList();
    }

    static List<string> Shows(string output)
    {
        return Sections(output).Where(s => s.StartsWith("show")).ToList();
    }

    /// <summary>What a command printed, with the waits right after it (skip: its earlier uses).</summary>
    static string After(string output, string command, int skip = 0)
    {
        List<string> sections = Sections(output);
        int i = sections.FindIndex(s => s.StartsWith(command) && skip-- == 0);
        string text = sections[i];
        while (++i < sections.Count && sections[i].StartsWith("wait"))
            text += sections[i];
        return text;
    }

    static string BoardLine(string show)
    {
        return Regex.Match(show, @"^board: .*$", RegexOptions.Multiline).Value;
    }

    static string Cells(string show, int block)
    {
        Match m = Regex.Match(show, @"^  block " + block + @"(?: target)? cells ((?:\(-?\d+,-?\d+,-?\d+\) ?)+)", RegexOptions.Multiline);
        return m.Groups[1].Value.Trim();
    }

    static string Screen(string show, int block)
    {
        return Regex.Match(show, @"^  block " + block + @" .* screen (\(\d+,\d+\))", RegexOptions.Multiline).Groups[1].Value;
    }

    static string Text(string show, string name)
    {
        return Regex.Match(show, @"^\s+(?:\S+/)?" + name + @": ""(.*)""", RegexOptions.Multiline).Groups[1].Value;
    }

    static int Count(string text, string pattern)
    {
        return Regex.Matches(text, pattern).Count;
    }

    // The tutorial's two stages, each started from the program's start (its Play button is up then),
    // leave a player at the first stage of the first set. Made once, copied for each test.
    static readonly Lazy<string> afterTutorial = new Lazy<string>(() =>
    {
        string dir = Path.Combine(Path.GetTempPath(), "playtests-" + Guid.NewGuid().ToString("N"));
        string data = Path.Combine(dir, "data"), cloud = Path.Combine(dir, "cloud");
        HostRun.Run(Script("wait 3", Play, "wait 1", "move 0 2", "wait 3", "quit"), data, cloud);
        string output = HostRun.Run(Script("wait 3", Play, "wait 1", TurnBoard, "wait 1",
            "move 1 -1", "wait 1", "move 3 -2", "wait 1", "move 2 2", "wait 3", "quit"), data, cloud);
        Assert.Contains("[Wall] clear effect", output);
        return dir;
    });

    static string RunAfterTutorial(string script)
    {
        string dir = Path.Combine(Path.GetTempPath(), "playtests-" + Guid.NewGuid().ToString("N"));
        foreach (string sub in new[] { "data", "cloud" })
        {
            string from = Path.Combine(afterTutorial.Value, sub), to = Path.Combine(dir, sub);
            Directory.CreateDirectory(to);
            foreach (string f in Directory.GetFiles(from))
                File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
        }
        return HostRun.Run(script, Path.Combine(dir, "data"), Path.Combine(dir, "cloud"));
    }

    // ------------------------------------------------------------ issue 4

    [Fact]
    public void ANewPlayerPlaysTheTutorialIntoTheFirstSetAndClearsAStageForItsStars()
    {
        string output = HostRun.Run(Script(
            "wait 3", Play, "wait 1", "move 0 2", "wait 3", "show",
            // After next the second tutorial stage starts (by itself or from its Play button).
            TutoNext, "wait 3", Play, "wait 1", "move 2 1", "wait 1", "show",
            TurnBoard, "wait 1", "move 1 -1", "wait 1", "move 3 -2", "wait 1", "move 2 2", "wait 3", "show",
            TutoNext, "wait 3", Play, "wait 1", "show",
            TurnMain, "wait 1", "move 2 2", "wait 1", "show",
            InGameRestart, "wait 3", "show",
            "move 2 2", "wait 1", "move 3 1", "wait 1", "move 2 1", "wait 8", "show",
            ResultNext, "wait 3", "show"));
        List<string> shows = Shows(output);

        Assert.Contains("[TutorialUI] step drag", After(output, Play));
        Assert.Contains("set=Tutorial idx=0 mode=Tutorial stage=tuto_01 state=Finish moves=1", BoardLine(shows[0]));

        // The camera step: the target can't be picked up until the board has turned 45°; then the
        // tutorial hint shows block 1 first, and following it clears the stage.
        Assert.Contains("[TutorialUI] step camera", output);
        Assert.Contains("idx=1 mode=Tutorial stage=tuto_02 state=Play moves=0", BoardLine(shows[1]));
        Assert.Equal("(0,2,2) (1,2,2)", Cells(shows[1], 2));
        Assert.Contains("[TutorialUI] step camera done", After(output, TurnBoard));
        Assert.Contains("[Block] 1 hint shine", After(output, TurnBoard));
        Assert.Contains("stage=tuto_02 state=Finish moves=3", BoardLine(shows[2]));

        Assert.Contains("set=THE EARTH idx=0 mode=Main stage=earth_01 state=Play moves=0", BoardLine(shows[3]));
        // Turned, the board shows its blocks elsewhere; the target moved two cells stops at block 3.
        Assert.NotEqual(Screen(shows[3], 7), Screen(shows[4], 7));
        Assert.Equal("(1,0,1) (2,0,1)", Cells(shows[4], 2));
        Assert.Contains("moves=1", BoardLine(shows[4]));
        Assert.Equal("(3,0,1) (3,1,1)", Cells(shows[4], 3));

        // The in-game restart drops the board and plays it again from the start.
        Assert.Contains("state=Play moves=0", BoardLine(shows[5]));
        Assert.Equal(EarthStart, Cells(shows[5], 2));

        // Three moves against a best of 2: two stars (3 <= 2 * 1.5).
        Assert.Contains("stage=earth_01 state=Finish moves=3", BoardLine(shows[6]));
        Assert.Equal("3", Text(shows[6], "MoveText"));
        Assert.Equal(2, Count(After(output, "wait 8"), @"se StarClips\d"));

        Assert.Contains("set=THE EARTH idx=1 mode=Main", BoardLine(shows[7]));
    }

    // ------------------------------------------------------------ issue 5

    [Fact]
    public void UndosGiveTheBoardBackAndHintsLeadToTheClearUntilTheHintStoreOpens()
    {
        string output = RunAfterTutorial(Script(
            "wait 3", Play, "wait 1", "move 2 2", "wait 1", "move 7 -1", "wait 1", "show",
            Undo, "wait 1", Undo, "wait 1", "show",
            // Midway on the stored solution: the hint shows the target's move next.
            "move 3 1", "wait 1", Hint, "wait 2", "show",
            InGameRestart, "wait 3",
            // Off the stored solution: still a path, block 3 first, then the target.
            "move 7 -1", "wait 1", Hint, "wait 2", "move 3 1", "wait 1", "move 2 2", "wait 6", "show",
            ResultRestart, "wait 3", Play, "wait 1", Hint, "wait 2", InGameRestart, "wait 3",
            Hint, "wait 1", "show"));
        List<string> shows = Shows(output);

        Assert.Contains("moves=2", BoardLine(shows[0]));
        int undos = int.Parse(Text(shows[0], "UndoCountText"));
        Assert.Contains("state=Play moves=0", BoardLine(shows[1]));
        Assert.Equal(EarthStart, Cells(shows[1], 2));
        Assert.Equal("(2,3,2) (3,3,2)", Cells(shows[1], 7));
        Assert.Equal(undos - 2, int.Parse(Text(shows[1], "UndoCountText")));

        int hints = int.Parse(Text(shows[0], "HintCountText"));
        Assert.Contains("[Block] 2 hint shine", After(output, Hint));
        Assert.Equal(hints - 1, int.Parse(Text(shows[2], "HintCountText")));

        Assert.Contains("[Block] 3 hint shine", After(output, Hint, 1));
        Assert.Contains("[Block] 2 hint shine", After(output, "move 3 1", 1));
        Assert.Contains("stage=earth_01 state=Finish", BoardLine(shows[3]));

        // No hint left: the hint store opens and the button counts the refill time down on the
        // synced clock from the moment the count reached 0 (the full 30:00 would mean no count down).
        Assert.Contains("IngameStoreUI Canvas/MainUI/HintStore", shows[4]);
        Assert.Matches(@"^29:5\d$", Text(shows[4], "HintDescText"));
    }

    // ------------------------------------------------------------ the board's rules

    [Fact]
    public void OnATurnedBoardABlockStopsAtTheBlockInItsWayAndAtTheEdgeAndOnlyARealMoveCounts()
    {
        string output = RunAfterTutorial(Script(
            "wait 3", Play, "wait 1", TurnMain, "wait 1",
            "move 2 3", "wait 1", "show",
            "move 7 2", "wait 1", "show",
            "move 7 -5", "wait 1", "show"));
        List<string> shows = Shows(output);

        Assert.Equal("(1,0,1) (2,0,1)", Cells(shows[0], 2));
        Assert.Contains("moves=1", BoardLine(shows[0]));
        Assert.Equal("(2,3,2) (3,3,2)", Cells(shows[1], 7));
        Assert.Contains("moves=1", BoardLine(shows[1]));
        Assert.Equal("(0,3,2) (1,3,2)", Cells(shows[2], 7));
        Assert.Contains("moves=2", BoardLine(shows[2]));
    }

    [Fact]
    public void UndoTakesBackTheCellsABlockReallyMovedAndCostsNothingWithNoMove()
    {
        string output = RunAfterTutorial(Script(
            "wait 3", Play, "wait 1", "show",
            Undo, "wait 1", "show",
            "move 2 3", "wait 1", Undo, "wait 1", "show"));
        List<string> shows = Shows(output);

        int undos = int.Parse(Text(shows[0], "UndoCountText"));
        Assert.Equal(undos, int.Parse(Text(shows[1], "UndoCountText")));
        Assert.Equal(EarthStart, Cells(shows[2], 2));
        Assert.Contains("moves=0", BoardLine(shows[2]));
        Assert.Equal(undos - 1, int.Parse(Text(shows[2], "UndoCountText")));
    }

    [Theory]
    [InlineData(10, 10, 3)]
    [InlineData(10, 11, 2)]
    [InlineData(10, 15, 2)]
    [InlineData(10, 16, 1)]
    [InlineData(3, 5, 2)]
    [InlineData(3, 6, 1)]
    [InlineData(10, 0, 0)]
    public void StarsAreThreeAtTheBestMoveTwoUpToHalfAgainAndOneAbove(int best, int moves, int stars)
    {
        Assert.Equal(stars, StageManager.ChallengeStar(best, moves));
    }
}
