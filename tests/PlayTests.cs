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
    // On THE EARTH 1: a turn left and down that leaves every block in sight.
    const string TurnMain = "drag 300 300 100 400";

    // THE EARTH 1 (best 2, solution 4 +1, 3 +2): block 0 (2,0,0)-(2,0,1) runs along z; the target,
    // block 3 (0,1,3)-(1,1,3), runs along x to the exit, block 4 (2,1,3)-(2,2,3) along y in its way.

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

    /// <summary>Every block's cells, without where they show on the screen.</summary>
    static string Board(string show)
    {
        return string.Join("\n", Regex.Matches(show, @"^  block .*? cells [^s]*", RegexOptions.Multiline).Select(m => m.Value));
    }

    static string Text(string show, string name)
    {
        return Regex.Match(show, @"^\s+(?:\S+/)?" + name + @": ""(.*)""", RegexOptions.Multiline).Groups[1].Value;
    }

    // A new player's tutorial from the start, its two stages each followed by next, made once: the
    // first test reads its output, and every test plays on from a copy of what it leaves.
    static readonly Lazy<(string dir, string output)> tutorial = new Lazy<(string, string)>(() =>
    {
        string dir = Path.Combine(Path.GetTempPath(), "playtests-" + Guid.NewGuid().ToString("N"));
        return (dir, RunIn(dir, Script(
            "wait 3", Play, "wait 1", "move 0 2", "wait 3", "show",
            TutoNext, "wait 3", Play, "wait 1", "move 0 1", "wait 1", "show",
            TurnBoard, "wait 1", "move 2 1", "wait 1", "move 1 1", "wait 1", "move 0 2", "wait 3", "show",
            TutoNext, "wait 3", "show", "quit")));
    });

    static string Copy()
    {
        string dir = Path.Combine(Path.GetTempPath(), "playtests-" + Guid.NewGuid().ToString("N"));
        foreach (string sub in new[] { "data", "cloud" })
        {
            Directory.CreateDirectory(Path.Combine(dir, sub));
            foreach (string f in Directory.GetFiles(Path.Combine(tutorial.Value.dir, sub)))
                File.Copy(f, Path.Combine(dir, sub, Path.GetFileName(f)));
        }
        return dir;
    }

    static string RunIn(string dir, string script)
    {
        return HostRun.Run(script, Path.Combine(dir, "data"), Path.Combine(dir, "cloud"));
    }

    // ------------------------------------------------------------ issue 4

    [Fact]
    public void ANewPlayerPlaysTheTutorialIntoTheFirstSetAndClearsAStageForItsStars()
    {
        string tuto = tutorial.Value.output;
        List<string> t = Shows(tuto);
        Assert.Contains("[TutorialUI] step drag", After(tuto, Play));
        Assert.Contains("set=Tutorial idx=0 mode=Tutorial stage=tuto_01 state=Finish moves=1", BoardLine(t[0]));

        // The camera step: the target can't be picked up until the board has turned 45°; then the
        // tutorial hint shows block 2 first, and following it clears the stage.
        Assert.Contains("[TutorialUI] step camera", After(tuto, Play, 1));
        Assert.Contains("idx=1 mode=Tutorial stage=tuto_02 state=Play moves=0", BoardLine(t[1]));
        Assert.Equal("(0,1,0) (1,1,0)", Cells(t[1], 0));
        Assert.Contains("[TutorialUI] step camera done", After(tuto, TurnBoard));
        Assert.Contains("[Block] 2 hint shine", After(tuto, TurnBoard));
        Assert.Contains("stage=tuto_02 state=Finish moves=3", BoardLine(t[2]));
        Assert.Contains("set=THE EARTH idx=0 mode=Main stage=earth_01 state=BeforePlay", BoardLine(t[3]));

        string dir = Copy();
        string output = RunIn(dir, Script(
            "wait 3", Play, "wait 1", "show",
            TurnMain, "wait 1", "move 4 -1", "wait 1", "move 0 3", "wait 1", "show",
            InGameRestart, "wait 3", "show",
            "move 4 -1", "wait 1", "move 4 2", "wait 1", "move 3 2", "wait 8", "show",
            ResultNext, "wait 3", "show"));
        List<string> shows = Shows(output);

        // Turned, the board shows its blocks elsewhere; block 0 moved three cells stops at block 4.
        Assert.NotEqual(Regex.Match(shows[0], "block 1 .*").Value, Regex.Match(shows[1], "block 1 .*").Value);
        Assert.Equal("(2,0,1) (2,0,2)", Cells(shows[1], 0));
        Assert.Equal("(2,0,3) (2,1,3)", Cells(shows[1], 4));
        Assert.Contains("moves=2", BoardLine(shows[1]));

        // The in-game restart drops the board and plays it again from the start.
        Assert.Contains("state=Play moves=0", BoardLine(shows[2]));
        Assert.Equal(Board(shows[0]), Board(shows[2]));

        // Three moves against a best of 2: two stars (3 <= 2 * 1.5).
        Assert.Contains("stage=earth_01 state=Finish moves=3", BoardLine(shows[3]));
        Assert.Equal("3", Text(shows[3], "MoveText"));
        Assert.Equal(2, Regex.Matches(After(output, "wait 8"), @"se StarClips\d").Count);

        Assert.Contains("set=THE EARTH idx=1 mode=Main", BoardLine(shows[4]));

        // After a restart of the program the cleared stage shows its record.
        string again = Shows(RunIn(dir, Script("wait 3", "click Canvas/MainUI/LeftRightUI/LeftButton/Button", "wait 3", "show")))[0];
        Assert.Contains("stage=earth_01", BoardLine(again));
        Assert.Contains("ChallengeUI Canvas/MainUI/ChallengeUI", again);
    }

    // ------------------------------------------------------------ issue 5

    [Fact]
    public void UndosGiveTheBoardBackAndHintsLeadToTheClearUntilTheHintStoreOpens()
    {
        string output = RunIn(Copy(), Script(
            "wait 3", Play, "wait 1", "show", "move 4 -1", "wait 1", "move 0 3", "wait 1", "show",
            Undo, "wait 1", Undo, "wait 1", "show",
            // Off the stored solution: the hint moves block 4 two cells on a drag of one, then the target.
            "move 4 -1", "wait 1", Hint, "wait 2", "move 4 1", "wait 1", "show", "move 3 1", "wait 6", "show",
            // Midway on the stored solution: the hint shows the target's move next.
            ResultRestart, "wait 3", Play, "wait 1", "move 4 1", "wait 1", Hint, "wait 2",
            InGameRestart, "wait 3", Hint, "wait 2", InGameRestart, "wait 3", Hint, "wait 1", "show"));
        List<string> shows = Shows(output);

        Assert.Contains("moves=2", BoardLine(shows[1]));
        Assert.Contains("state=Play moves=0", BoardLine(shows[2]));
        Assert.Equal(Board(shows[0]), Board(shows[2]));
        Assert.Equal(int.Parse(Text(shows[0], "UndoCountText")) - 2, int.Parse(Text(shows[2], "UndoCountText")));

        Assert.Contains("[Block] 4 hint shine", After(output, Hint));
        Assert.Equal("(2,2,3) (2,3,3)", Cells(shows[3], 4));
        Assert.Equal(int.Parse(Text(shows[0], "HintCountText")) - 1, int.Parse(Text(shows[3], "HintCountText")));
        Assert.Contains("[Block] 3 hint shine", After(output, "move 4 1"));
        Assert.Contains("stage=earth_01 state=Finish", BoardLine(shows[4]));
        Assert.Contains("[Block] 3 hint shine", After(output, Hint, 1));

        // No hint left: the hint store opens and the button counts the refill time down on the
        // synced clock from the moment the count reached 0 (the full 30:00 would mean no count down).
        Assert.Contains("IngameStoreUI Canvas/MainUI/HintStore", shows[5]);
        Assert.Matches(@"^29:5\d$", Text(shows[5], "HintDescText"));
    }

    // ------------------------------------------------------------ the board's rules

    [Fact]
    public void OnATurnedBoardABlockStopsAtTheBlockInItsWayAndAtTheEdgeAndOnlyARealMoveCounts()
    {
        List<string> shows = Shows(RunIn(Copy(), Script(
            "wait 3", Play, "wait 1", TurnMain, "wait 1",
            "move 4 -5", "wait 1", "show",
            "move 4 -1", "wait 1", "show",
            "move 0 3", "wait 1", "show")));

        Assert.Equal("(2,0,3) (2,1,3)", Cells(shows[0], 4));
        Assert.Contains("moves=1", BoardLine(shows[0]));
        Assert.Equal("(2,0,3) (2,1,3)", Cells(shows[1], 4));
        Assert.Contains("moves=1", BoardLine(shows[1]));
        Assert.Equal("(2,0,1) (2,0,2)", Cells(shows[2], 0));
        Assert.Contains("moves=2", BoardLine(shows[2]));
    }

    [Fact]
    public void UndoTakesBackTheCellsABlockReallyMovedAndCostsNothingWithNoMove()
    {
        List<string> shows = Shows(RunIn(Copy(), Script(
            "wait 3", Play, "wait 1", "show",
            Undo, "wait 1", "show",
            "move 0 3", "wait 1", Undo, "wait 1", "show")));

        int undos = int.Parse(Text(shows[0], "UndoCountText"));
        Assert.Equal(undos, int.Parse(Text(shows[1], "UndoCountText")));
        Assert.Equal(Board(shows[0]), Board(shows[2]));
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
