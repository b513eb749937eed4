using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The stage model and solver of the first commit, and the small value types they rely on.
/// </summary>
public class ModelTests
{
    // 4x4x4; the last line is z=0. The target '*' lies on row y=0 and block 'a' (along y) stands
    // in its way at x=2: 'a' must move up once, then the target slides to the wall, 2 moves.
    const string OneBlocker =
        "....\t....\t....\t....\n" +
        "....\t....\t....\t....\n" +
        "....\t....\t....\t....\n" +
        "**a.\t..a.\t....\t....\n";

    // As above, but 'b' (along x) stops 'a' from moving up until it slides left: 3 moves.
    const string TwoBlockers =
        "....\t....\t....\t....\n" +
        "....\t....\t....\t....\n" +
        "....\t....\t....\t....\n" +
        "**a.\t..a.\t..bb\t....\n";

    // TwoBlockers with 'c' (along x) in the far layer z=3, out of everyone's way.
    const string TwoBlockersAndAFreeBlock =
        "cc..\t....\t....\t....\n" +
        "....\t....\t....\t....\n" +
        "....\t....\t....\t....\n" +
        "**a.\t..a.\t..bb\t....\n";

    static StageData Load(string text)
    {
        var data = new StageData();
        data.Load(text);
        return data;
    }

    /// <summary>
    /// Plays the moves one by one on a Stage, each one among the moves the board allows, and tells
    /// whether the board ends cleared.
    /// </summary>
    static bool ReplayClears(StageData data, List<Move> moves)
    {
        var stage = new Stage(data);
        ulong hash = stage.GetStateHash();
        foreach (var move in moves)
        {
            Assert.Contains(move, stage.AvailableMoves());
            hash = StageSolver.HashMove(hash, move, stage.HASH_BASE);
            stage.SetStateHash(hash);
        }
        return stage.IsClear();
    }

    static List<string> Cells(StageData data)
    {
        return data.blocks
            .Select(b => (b.isTarget ? "*" : "") + string.Join(";", b.positions.Select(p => p.ToString()).OrderBy(s => s)))
            .OrderBy(s => s).ToList();
    }

    [Fact]
    public void SavedLayoutLoadsBackToTheSameBoard()
    {
        var first = Load(TwoBlockers);
        var again = Load(first.Save());

        Assert.Equal(first.size, again.size);
        Assert.Equal(Cells(first), Cells(again));
        Assert.Single(again.blocks, b => b.isTarget);
    }

    [Fact]
    public void SolveStageFindsTheFewestMovesAndTheyClearTheBoard()
    {
        var data = Load(OneBlocker);
        Assert.False(new Stage(data).IsClear());

        SolveResult result = StageSolver.SolveStage(data);

        Assert.True(result.isClear);
        Assert.Equal(2, result.moveCount);
        Assert.Equal(2, result.solution.Count);
        Assert.True(ReplayClears(data, result.solution));
        Assert.Equal(3, StageSolver.SolveStage(Load(TwoBlockers)).moveCount);
    }

    static StageAsset Asset(string layout)
    {
        var asset = ScriptableObject.CreateInstance<StageAsset>();
        asset.stage = layout;
        SolveResult best = StageSolver.SolveStage(Load(layout));
        asset.solution = best.solution;
        asset.move = best.moveCount;
        asset.otherStates = new List<StateForHint>();
        return asset;
    }

    /// <summary>The board of the layout after the moves.</summary>
    static StageData After(string layout, params Move[] moves)
    {
        var stage = new Stage(Load(layout));
        foreach (Move move in moves)
            stage.SetStateHash(StageSolver.HashMove(stage.GetStateHash(), move, stage.HASH_BASE));
        return stage.ToStageData();
    }

    static SolveResult SolveInGame(StageData data, StageAsset asset)
    {
        SolveResult found = default(SolveResult);
        bool called = false;
        IEnumerator run = StageSolver.SolveStageInGame(data, asset, r => { found = r; called = true; });
        while (run.MoveNext()) { }
        Assert.True(called);
        return found;
    }

    [Fact]
    public void SolveStageInGameFinishesFromAStateOnTheStoredSolution()
    {
        StageAsset asset = Asset(TwoBlockers);
        StageData midway = After(TwoBlockers, asset.solution[0]);

        SolveResult found = SolveInGame(midway, asset);

        Assert.True(found.isClear);
        Assert.Equal(found.solution.Count, found.moveCount);
        Assert.True(ReplayClears(midway, found.solution));
    }

    [Fact]
    public void SolveStageInGameTakesHintPathsThatShareAStartState()
    {
        StageAsset asset = Asset(TwoBlockers);
        var start = new Stage(Load(TwoBlockers));
        var hint = new StateForHint { stateHash = start.GetStateHash(), solution = asset.solution };
        asset.otherStates.Add(hint);
        asset.otherStates.Add(hint);

        SolveResult found = SolveInGame(Load(TwoBlockers), asset);

        Assert.True(found.isClear);
        Assert.True(ReplayClears(Load(TwoBlockers), found.solution));
    }

    [Fact]
    public void SolveStageInGameDropsAMoveTheClearDoesNotNeed()
    {
        // The free block slid two cells away from the stored start: moving it back is not needed.
        StageAsset asset = Asset(TwoBlockersAndAFreeBlock);
        int free = Load(TwoBlockersAndAFreeBlock).blocks.FindIndex(b => b.positions.Contains(new Int3(0, 0, 3)));
        StageData moved = After(TwoBlockersAndAFreeBlock, new Move(free, 2));

        SolveResult found = SolveInGame(moved, asset);

        Assert.True(found.isClear);
        Assert.Equal(3, found.moveCount);
        Assert.DoesNotContain(found.solution, m => m.index == free);
        Assert.True(ReplayClears(moved, found.solution));
    }

    [Fact]
    public void ALineOfThreeCountsTwoBlocksAndALineOfTwoOrTheGoalOne()
    {
        Assert.Equal(0, LineConfig.BlockCount(BlockConfig.NONE));
        Assert.Equal(1, LineConfig.BlockCount(BlockConfig.TWO));
        Assert.Equal(1, LineConfig.BlockCount(BlockConfig.GOAL));
        Assert.Equal(2, LineConfig.BlockCount(BlockConfig.THREE));
    }

    [Fact]
    public void Int3HasValueEqualityAndRoundsVectors()
    {
        var cells = new HashSet<Int3> { new Int3(1, 2, 3) };
        Assert.Contains(new Int3(1, 2, 3), cells);
        Assert.DoesNotContain(new Int3(3, 2, 1), cells);
        Assert.True(new Int3(1, 2, 3) == new Int3(0, 1, 2) + Int3.One);

        Assert.Equal(new Int3(1, -1, 2), new Int3(new Vector3(0.6f, -1.4f, 1.9f)));
    }

    [Fact]
    public void BlockHelperWorldPositionMapsBackToItsCell()
    {
        var size = new Int3(4, 4, 5);
        const float scale = 0.5f;

        Vector3 centre = BlockHelper.blockPosToWorldPos(size, (size - Int3.One).ToVec3() / 2f, scale);
        Assert.Equal(Int3.Zero, new Int3(centre * 1000f));

        for (int x = 0; x < size.x; x++)
            for (int y = 0; y < size.y; y++)
                for (int z = 0; z < size.z; z++)
                {
                    var cell = new Int3(x, y, z);
                    Vector3 world = BlockHelper.blockPosToWorldPos(size, cell.ToVec3(), scale);
                    Assert.Equal(cell, BlockHelper.WorldPosToblockpos(size, world, scale));
                }
    }
}
