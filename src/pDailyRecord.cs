using System;

/// <summary>
/// JsonUtility serializes these fields together with the inherited BaseProtocol ones as the
/// /daily/record POST body: the player's best daily score of DateStr, kept by the server under
/// DayOfWeek.
/// </summary>
[Serializable]
public class pDailyRecord : BaseProtocol
{
    public string UserId;
    public int DayOfWeek;
    public string DateStr;
    public int Score;
}
