/// <summary>
/// What a LineConfig holds: nothing, a 2-cell block, a 3-cell block or the goal block.
/// </summary>
public enum BlockConfig
{
    NONE,
    TWO,
    THREE,
    GOAL,
}
