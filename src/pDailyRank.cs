using System;

/// <summary>
/// The /daily/rank POST body (UserId, DayOfWeek, DateStr) and its answer: the player's score and
/// rank among the day's records, the number of players, of clears, the average and the best
/// cleared score.
/// </summary>
[Serializable]
public class pDailyRank : BaseProtocol
{
    public string UserId;
    public int DayOfWeek;
    public string DateStr;
    public int Score;
    public int Rank;
    public int TotalCount;
    public int ClearCount;
    public int WorldAverage;
    public int FirstScore;
}
