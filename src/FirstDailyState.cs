/// <summary>
/// How the player's first daily puzzle went, reported as an analytics user property.
/// </summary>
public enum FirstDailyState
{
    Undefined,
    Not_Shown,
    Ignored,
    Failed,
    Cleared,
}
