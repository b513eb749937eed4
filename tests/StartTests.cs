using System;
using System.IO;
using Xunit;

public class StartTests
{
    const string Play = "click Canvas/MainUI/CenterButtons/PlayButton/Button";
    const string TutoNext = "click Canvas/MainUI/resultUI/TutoNextButton/Button";

    // Issue 3: the start command brings up the tutorial's first stage with the play button and the title,
    // signed in and with the clock synced; a second start with the same data folder comes back to the
    // stage the player was on; with the server stopped the game still comes up, unsynced.
    [Fact]
    public void StartBringsUpTheTutorialAndComesBackToTheSameStage()
    {
        string dir = Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N"));
        string data = Path.Combine(dir, "data");
        string cloud = Path.Combine(dir, "cloud");

        string first = HostRun.Run("wait 3\nshow\n" + Play + "\nwait 1\nmove 0 2\nwait 2\n" + TutoNext + "\nwait 2\nquit", data, cloud);
        Assert.DoesNotContain("Exception", first);
        Assert.Contains("Google Play Game Service Login Success", first);
        Assert.Contains("clock: synced", first);
        Assert.Contains("TitleTextUI Canvas/MainUI/TitleText", first);
        Assert.Contains("  Canvas/MainUI/CenterButtons/PlayButton/Button", first);
        Assert.Contains("board: set=Tutorial idx=0 mode=Tutorial", first);
        Assert.Matches(@"block 0( target)? cells \(\d+,\d+,\d+\) \(\d+,\d+,\d+\)", first);
        Assert.Contains("clicked " + TutoNext.Substring(6), first);

        string second = HostRun.Run("wait 3\nshow\nquit", data, cloud);
        Assert.DoesNotContain("Exception", second);
        Assert.Contains("board: set=Tutorial idx=1 mode=Tutorial", second);

        string offline = HostRun.Run("wait 3\nshow\nquit", server: false);
        Assert.DoesNotContain("Exception", offline);
        Assert.Contains("get time www error", offline);
        Assert.Contains("clock: not synced", offline);
        Assert.Contains("board: set=Tutorial idx=0 mode=Tutorial", offline);
    }
}
