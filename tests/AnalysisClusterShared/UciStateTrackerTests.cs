/*
 * Feeds UCI command lines to UciStateTracker and checks the commands it gives back for replay.
 * Options come first and keep only their last value, followed by the last position and the last
 * search. stop, ucinewgame and a setoption without name and value change that list, as the second
 * test traces step by step.
 */
using AnalysisCluster.Shared.Proxy;
using Xunit;

namespace Tests.AnalysisClusterShared;

public class UciStateTrackerTests
{
    [Fact]
    public void ReplayGivesOptionsThenLastPositionThenLastGo()
    {
        var tracker = new UciStateTracker();
        tracker.TrackCommand("position startpos");
        tracker.TrackCommand("setoption name Threads value 2");
        tracker.TrackCommand("go depth 5");
        tracker.TrackCommand("setoption name Threads value 4");
        tracker.TrackCommand("position startpos moves e2e4");
        tracker.TrackCommand("go infinite");

        // Options come first even when sent later. Threads keeps only its last value, 4, and the
        // first position and go are dropped in favour of the last ones.
        Assert.Equal(new[] { "setoption name Threads value 4", "position startpos moves e2e4", "go infinite" },
            tracker.GetReplayCommands());
        Assert.Equal("4", tracker.GetSetOptionValue("Threads"));
    }

    [Fact]
    public void StopNewGameAndMalformedSetOptionAreHandled()
    {
        var tracker = new UciStateTracker();
        // A setoption without the name and value words is not kept at all.
        tracker.TrackCommand("setoption Threads 4");
        tracker.TrackCommand("position startpos");
        tracker.TrackCommand("go depth 5");
        tracker.TrackCommand("stop");
        // stop removes the pending go and keeps the position.
        Assert.Equal(new[] { "position startpos" }, tracker.GetReplayCommands());

        // ucinewgame drops the position. With no option kept, nothing is left, so HasState is
        // false.
        tracker.TrackCommand("ucinewgame");
        Assert.False(tracker.HasState);
        Assert.Empty(tracker.GetReplayCommands());

        tracker.TrackCommand("setoption name UCI_ShowWDL value true");
        tracker.TrackCommand("position startpos");
        tracker.TrackCommand("ucinewgame");
        // ucinewgame drops the position but keeps options that were set before it.
        Assert.Equal(new[] { "setoption name UCI_ShowWDL value true" }, tracker.GetReplayCommands());
        Assert.Equal("true", tracker.GetSetOptionValue("UCI_ShowWDL"));
    }
}
