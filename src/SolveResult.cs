using System.Collections.Generic;

/// <summary>
/// What the solver found: whether the stage can be cleared, the moves that clear it and how often
/// each block moves.
/// </summary>
public struct SolveResult
{
    public bool isClear;
    public int moveCount;
    public List<Move> solution;
    public Dictionary<int, int> moveDic;
}
