using System;
using UnityEngine;

/// <summary>
/// The gift box. It is full once RewardPeriod has passed on the synchronized clock since it was
/// last opened; opening a full box gives RewardHint hints and RewardUndo undos. It is kept inside
/// UserData's saved data.
/// </summary>
[Serializable]
public class RewardBox
{
    public static readonly int RewardHint = 1;
    public static readonly int RewardUndo = 2;

    /// <summary>
    /// DateTime ticks of the last open; a new player's box starts counting at the first start.
    /// </summary>
    public long lastOpenTime;

    [NonSerialized]
    private UserData owner;

    public void SetOwner(UserData userData)
    {
        owner = userData;
    }

    public static TimeSpan RewardPeriod
    {
        get
        {
            return new TimeSpan(RushHourHelper.RewardPeriodHour, RushHourHelper.RewardPeriodMinute, 0);
        }
    }

    /// <summary>
    /// Zero or below means the box is full.
    /// </summary>
    public TimeSpan RemainRewardTime
    {
        get
        {
            return new DateTime(lastOpenTime) + RewardPeriod - TimeManager.Instance.SynchronizedTime;
        }
    }

    public bool IsFull { get { return RemainRewardTime <= TimeSpan.Zero; } }

    /// <summary>
    /// A full box gives its reward and starts the period again; a box that is not full gives
    /// nothing and returns false.
    /// </summary>
    public bool Open(out int hint, out int undo)
    {
        if (!IsFull)
        {
            hint = 0;
            undo = 0;
            return false;
        }

        hint = RewardHint;
        undo = RewardUndo;
        lastOpenTime = TimeManager.Instance.SynchronizedTime.Ticks;
        owner.AddHintUndo(hint, undo);
        return true;
    }

    /// <summary>
    /// The one-more reward after the video ad: the same reward again, without touching the period.
    /// </summary>
    public void OpenMore(out int hint, out int undo)
    {
        hint = RewardHint;
        undo = RewardUndo;
        owner.AddHintUndo(hint, undo);
    }
}
