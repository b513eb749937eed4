using System.Collections.Generic;

/// <summary>
/// The moves played on the current stage, newest last, so undo pops them in reverse order.
/// </summary>
public class GameStatus
{
    private Stack<Move> moves = new Stack<Move>();

    public int MoveCount
    {
        get { return moves.Count; }
    }

    public void Clear()
    {
        moves.Clear();
    }

    public void PushMove(Move move)
    {
        moves.Push(move);
    }

    public Move PopMove()
    {
        return moves.Pop();
    }
}
