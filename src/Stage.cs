/*
 * Holds level data and its text format. In the text, each line is a z layer listed top first, each
 * whitespace-separated word is a y row, and each character is an x cell. '.' marks empty, '*'
 * marks the target block, and any other character groups its cells into one block. Load parses
 * that text into BlockData lists and a bounding size, and Save writes the same layout back with
 * generated letters. StageAsset bundles a stage string, a move count, a move list and per-state
 * move lists keyed by hash.
 */
using System;
using System.Text;
using System.Collections.Generic;

using UnityEngine;
[Serializable]
public class StateForHint
{
    /// <summary>
    /// Pairs a board-state hash with a list of moves for that state.
    /// </summary>
    public ulong stateHash;
    public List<Move> solution;
}

public class StageAsset : ScriptableObject
{
    public string name;
    public string stage;
    public int move;
    public List<Move> solution;
    public List<StateForHint> otherStates;
}

[Serializable]
public class BlockData
{
    /// <summary>
    /// Cells occupied by the block. Direction reads the first two entries.
    /// </summary>
    public List<Int3> positions;
    public bool isTarget;
    public BlockData()
    {
        positions = new List<Int3>();
        isTarget = false;
    }
    /// <summary>
    /// Builds a new list, so adding positions to the copy leaves the source block's list unchanged.
    /// </summary>
    public BlockData(BlockData otherData)
    {
        positions = new List<Int3>(otherData.positions);
        isTarget = otherData.isTarget;
    }
    public Int3 Direction
    {
        get 
        {
            // The difference between the first two cells. For example, (2,0,1) minus (1,0,1) gives
            // (1,0,0). With fewer than two positions, List's indexer throws.
            return positions[1] - positions[0];
        }
    }
}

public class StageData
{
    private static readonly char STAGE_EMPTY = '.';
    private static readonly char STAGE_TARGET = '*';
    public Int3 size;
    public List<BlockData> blocks;
    public int BestMove { get; set; }

    public StageData()
    {
        size = Int3.Zero;
        blocks = new List<BlockData>();
        BestMove = 0;
    }

    /// <summary>
    /// Appends copies of the given blocks without clearing existing ones, unlike Load.
    /// </summary>
    public void FromData(Int3 size, List<BlockData> new_blocks)
    {
        this.size = size;
        for (int i = 0; i < new_blocks.Count; ++i) {
            blocks.Add(new BlockData(new_blocks[i]));
        }
    }
    
    public void Load(string s)
    {
        // RemoveEmptyEntries drops blank lines, so they don't become layers.
        var lines = s.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
        var tempBlock = new Dictionary<char, BlockData>();
        int maxX = 0;
        int maxY = 0;
        int maxZ = 0;
        for (int z = 0; z < lines.Length; ++z)
        {
            // Reads lines from the end, so the last line is z = 0 and the first line is the top
            // layer.
            string line = lines[lines.Length - 1 - z];
            var words = line.Split(new char[] { '\t', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            for (int y = 0; y < words.Length; ++y)
            {
                string word = words[y];
                for (int x = 0; x < word.Length; ++x)
                {
                    // Logs when a coordinate reaches 6 but keeps parsing.
                    if (x >= 6 || y >= 6 || z >= 6)
                        Debug.LogError("error");

                    char c = word[x];
                    if (c == STAGE_EMPTY) continue;

                    // The same character anywhere in the text joins the same block. An 'a' in two
                    // layers gives one block with both cells.
                    if (tempBlock.ContainsKey(c))
                    {
                        tempBlock[c].positions.Add(new Int3(x, y, z));
                    }
                    else
                    {
                        var block = new BlockData();
                        block.positions.Add(new Int3(x, y, z));
                        if (c == STAGE_TARGET)
                        {
                            block.isTarget = true;
                        }
                        tempBlock.Add(c, block);
                    }
                }
                // Size takes the longest word and the most words found, so shorter rows fall
                // inside the bounds as empty space.
                if (word.Length > maxX) maxX = word.Length;
            }
            if (words.Length > maxY) maxY = words.Length;
        }
        maxZ = lines.Length;
        size = new Int3(maxX, maxY, maxZ);
        blocks.Clear();
        foreach (var value in tempBlock.Values)
        {
            blocks.Add(value);
        }
    }

    /// <summary>
    /// Maps index 0 to 'a', 25 to 'z', 26 to 'A' and 51 to 'Z'. Any other index logs an error and
    /// returns '!'.
    /// </summary>
    public static char blockChar(int index)
    {
        if (index >= 0 && index < 26)
        {
            return (char) ('a' + index);
        }
        if (index >= 26 && index < 52)
        {
            return (char) ('A' + index - 26);
        }
        Debug.LogError("Too Many Blocks");
        return '!';
    }

    /// <summary>
    /// Letters come from each block's list index, so they can differ from the loaded text while the
    /// grouping stays the same. Layers are written from top z down, each row ends with a tab and
    /// each layer with a newline, a layout Load reads back.
    /// </summary>
    public string Save()
    {
        var array = new char[size.x, size.y, size.z];
        for (int x = 0; x < size.x; ++x)
        {
            for (int y = 0; y < size.y; ++y)
            {
                for (int z = 0; z < size.z; ++z)
                {
                    array[x, y, z] = STAGE_EMPTY;
                }
            }
        }
        for (int i = 0; i < blocks.Count; i++)
        {
            var block = blocks[i];
            char c;
            if (block.isTarget)
            {
                c = STAGE_TARGET;
            }
            else
            {
                c = blockChar(i);
            }
            for (int j = 0; j < block.positions.Count; j++)
            {
                var pos = block.positions[j];
                // Each position must lie inside size, or the array index throws.
                array[pos.x, pos.y, pos.z] = c;
            }
        }
        var sb = new StringBuilder();
        for (int z = size.z - 1; z >= 0; z--)
        {
            for (int y = 0; y < size.y; y++)
            {
                for (int x = 0; x < size.x; x++)
                {
                    sb.Append(array[x, y, z]);
                }
                sb.Append('\t');
            }
            sb.Append('\n');
        }
        return sb.ToString();
    }
}
