using UnityEngine;

/// <summary>
/// Converts between grid cells and the stage's local space: the board is centred on the origin and
/// one cell is blockScale wide.
/// </summary>
public static class BlockHelper
{
    /// <summary>
    /// blockPos may be fractional; the board's centre cell (size - One) / 2 maps to the origin.
    /// </summary>
    public static Vector3 blockPosToWorldPos(Int3 size, Vector3 blockPos, float blockScale)
    {
        Vector3 center = (size - Int3.One).ToVec3() / 2f;
        return (blockPos - center) * blockScale;
    }

    /// <summary>
    /// The inverse of blockPosToWorldPos, rounded to the nearest cell. The result may lie outside
    /// the board.
    /// </summary>
    public static Int3 WorldPosToblockpos(Int3 size, Vector3 worldPos, float blockScale)
    {
        Vector3 center = (size - Int3.One).ToVec3() / 2f;
        return new Int3(worldPos / blockScale + center);
    }
}
