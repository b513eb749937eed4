using UnityEngine;

/// <summary>
/// Game-wide constants and small helpers.
/// </summary>
public static class RushHourHelper
{
    /// <summary>
    /// Time between two gift boxes.
    /// </summary>
    public static int RewardPeriodHour { get { return 4; } }
    public static int RewardPeriodMinute { get { return 0; } }

    /// <summary>
    /// {0} is the daily puzzle's date string (yyyyMMdd).
    /// </summary>
    public static string DailyGifFilenameFormat { get { return "daily_{0}.gif"; } }

    public static Color MixColor(Color a, Color b, float ratioA, float ratioB)
    {
        return new Color(a.r * ratioA + b.r * ratioB, a.g * ratioA + b.g * ratioB, a.b * ratioA + b.b * ratioB, a.a * ratioA + b.a * ratioB);
    }

    /// <summary>
    /// One hint shows up to 3 solver moves, one per glow of GameUI.HintGlows, fewer on stages whose
    /// best move is under 3.
    /// </summary>
    public static int HintMoveCount(int bestMove)
    {
        return Mathf.Clamp(bestMove, 1, 3);
    }
}
