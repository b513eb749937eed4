using UnityEngine;

/// <summary>
/// Reports achievement progress to the game service. Nothing is sent while signed out.
/// </summary>
public static class GameAchievementManager
{
    /// <summary>
    /// percent is 0 to 100; 100 unlocks the achievement.
    /// </summary>
    public static void SendAchievement(string id, float percent)
    {
        if (Social.localUser.authenticated)
        {
            Social.ReportProgress(id, percent, success => { });
        }
    }
}
