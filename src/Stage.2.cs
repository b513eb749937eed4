/*
 * Models a sliding-block puzzle on a 3D grid. Stage copies the blocks of a StageData, tracks the
 * empty cells and gives each block one axis to slide along. AvailableMoves lists the slides whose
 * path crosses only empty cells, and IsClear tests whether the target block reaches the far edge
 * of its axis. GetStateHash and SetStateHash pack every block's position along its axis into one
 * number and restore it.
 */
using UnityEngine;
using System.Collections.Generic;

public struct LineConfig {
    public BlockConfig blockConfig;
    public Int3 lineSelector;

    public LineConfig(BlockConfig blockConfig, Int3 lineSelector) {
        this.blockConfig = blockConfig;
        this.lineSelector = lineSelector;
    }

    public int BlockCount() {
        return BlockCount (blockConfig);
    }

    public static int BlockCount(BlockConfig config) {
        if (config == BlockConfig.NONE) {
            return 0;    
        }
        if (config == BlockConfig.TWO || config == BlockConfig.GOAL) {
            return 1;
        }
        if (config == BlockConfig.THREE) {
            return 2;
        }
        return 0;
    }

    public override string ToString ()
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder ();
        builder.Append (string.Format ("[{0}] ", blockConfig.ToString ()));

        // A negative component is left out of the text, e.g. selector (2,-1,0) prints "x=2 z=0 "
        // after the bracketed config.
        if (lineSelector.x >= 0) {
            builder.Append (string.Format ("x={0} ", lineSelector.x));
        }
        if (lineSelector.y >= 0) {
            builder.Append (string.Format ("y={0} ", lineSelector.y));
        }
        if (lineSelector.z >= 0) {
            builder.Append (string.Format ("z={0} ", lineSelector.z));
        }

        return builder.ToString ();
    }

    /// <summary>
    /// True when the open axes differ and the selectors agree on the axes both fix. For (2,-1,3)
    /// and (2,4,-1) the open masks are (0,1,0) and (0,0,1), so num is (1,0,0) and both dot products
    /// are 2.
    /// </summary>
    public static bool IsLineCross(Int3 line1, Int3 line2) {
        // Negating the minimum with zero turns a -1 component into 1 and any non-negative one into
        // 0.
        Int3 zero1 = -Int3.Min (line1, Int3.Zero);
        Int3 zero2 = -Int3.Min (line2, Int3.Zero);

        if (zero1 == zero2) {
            return false;
        }

        Int3 num = Int3.One - zero1 - zero2;
        return Int3.Dot (num, line1) == Int3.Dot (num, line2);
    }
}

public class Stage {
    private List<BlockData> blocks;
    /// <summary>
    /// Kept parallel to blocks: entry i is the step from block i's first cell to its second.
    /// </summary>
    private List<Int3> blockMovableDirection;
    private int targetBlockIndex = -1;
    /// <summary>
    /// Empty in-grid cells; off-grid cells are never in the set, so Contains also works as a bounds
    /// check.
    /// </summary>
    private HashSet<Int3> availablePositions;
    private Int3 size;
    /// <summary>
    /// Radix of the state hash: the largest grid dimension minus one, e.g. 6 for a 5x7x4 grid.
    /// </summary>
    public int HASH_BASE;

    public Stage(StageData data) {
        this.size = data.size;
        this.blocks = new List<BlockData>();
        this.availablePositions = new HashSet<Int3>();

        for (int x = 0; x < size.x; x++) {
            for (int y = 0; y < size.y; y++) {
                for (int z = 0; z < size.z; z++) {
                    this.availablePositions.Add(new Int3(x, y, z));
                }
            }
        }

        int max = Mathf.Max(size.x, size.y, size.z);
        HASH_BASE = max - 1;

        this.blockMovableDirection = new List<Int3>();

        for (int i = 0; i < data.blocks.Count; i++)
        {
            BlockData block = new BlockData(data.blocks[i]);
            this.blocks.Add(block);
            if (block.isTarget) {
                this.targetBlockIndex = i;
            }

            for (int j = 0; j < block.positions.Count; j++)
            {
                Int3 position = block.positions[j];
                this.availablePositions.Remove(position);
            }

            // Puts the end with the smaller coordinate sum first, so the direction points toward
            // higher coordinates and the last cell is the high end that IsClear and AvailableMoves
            // rely on; each block needs two or more cells here.
            if (Int3.Dot (block.positions [0], Int3.One) > Int3.Dot (block.positions [1], Int3.One)) {
                block.positions.Reverse ();
            }
            this.blockMovableDirection.Add (block.positions [1] - block.positions [0]);
        }
    }

    public bool IsClear() {
        if (targetBlockIndex < 0 || targetBlockIndex >= blocks.Count) {
            return false;
        }

        BlockData target = blocks [targetBlockIndex];
        Int3 lastPos = target.positions [target.positions.Count - 1];
        Int3 direction = this.blockMovableDirection [targetBlockIndex];

        // Direction (1,0,0), size x 6 and last cell x 5 give 5 == 6 - 1, so the stage is clear.
        if (Int3.Dot (lastPos, direction) == Int3.Dot (size, direction) - 1) {
            return true;
        }

        return false;
    }

    public ulong GetStateHash() {
        ulong hash = 0;
        ulong base_ = 1;
        for (int i = 0; i < blocks.Count; i++) {
            // One digit per block, its first cell's coordinate along its axis: base 5 with digits
            // 2 then 3 gives 2 + 3*5 = 17, which SetStateHash reads back lowest digit first.
            int c = Int3.Dot (this.blockMovableDirection [i], blocks [i].positions [0]);
            hash += (ulong)(base_ * (ulong)c);
            base_ *= (ulong)HASH_BASE;
        }
        return hash;
    }

    public void SetStateHash(ulong stateHash) {
        this.availablePositions.Clear();

        for (int x = 0; x < size.x; x++) {
            for (int y = 0; y < size.y; y++) {
                for (int z = 0; z < size.z; z++) {
                    this.availablePositions.Add(new Int3(x, y, z));
                }
            }
        }

        ulong hash = stateHash;
        for (int i = 0; i < blocks.Count; i++) {
            int c = (int)(hash % (ulong)HASH_BASE);
            hash = hash / (ulong)HASH_BASE;
            int init = Int3.Dot (this.blockMovableDirection [i], blocks [i].positions [0]);

            // Slides the whole block along its axis from its current coordinate to the decoded
            // one.
            Int3 delta = this.blockMovableDirection [i] * (c - init);

            for (int j = 0; j < blocks [i].positions.Count; j++) {
                blocks [i].positions [j] += delta;
                availablePositions.Remove (blocks [i].positions [j]);
            }
        }
    }

    public List<Move> AvailableMoves() {
        List<Move> result = new List<Move>();
        for (int i = 0; i < blocks.Count; i++)
        {
            BlockData block = this.blocks[i];
            Int3 direction = this.blockMovableDirection[i];

            int delta = 1;
            // Walks past the last cell, adding one Move per free cell until a cell is occupied or
            // off the grid; the backward loop mirrors this from the first cell with negative
            // deltas.
            Int3 lastPos = block.positions[block.positions.Count - 1];
            while (availablePositions.Contains(lastPos + delta * direction))
            {
                result.Add(new Move(i, delta));
                delta += 1;
            }

            delta = -1;
            Int3 firstPos = block.positions[0];
            while (availablePositions.Contains(firstPos + delta * direction))
            {
                result.Add(new Move(i, delta));
                delta -= 1;
            }
        }
        return result;
    }

    public StageData ToStageData() {
        StageData data = new StageData();
        data.FromData(size, blocks);
        return data;
    }
}

[System.Serializable]
public struct Move
{
    public int index;
    /// <summary>
    /// Signed step count along the block's axis; positive moves toward higher coordinates.
    /// </summary>
    public int delta;

    public Move(int index, int delta)
    {
        this.index = index;
        this.delta = delta;
    }
}
