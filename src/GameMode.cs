/// <summary>
/// Names the three kinds of stage play: tutorial, main stages and daily puzzle.
/// </summary>
public enum GameMode
{
    Tutorial,
    Main,
    Daily,
}
