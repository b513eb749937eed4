/*
 * Schedules two local notifications, a daily reminder and a gift reminder, keeping each target
 * time within the allowed window from 10:00 up to 22:00. Each public method works out its time and
 * stores it in PlayerPrefs as an invariant-culture string. UpdateNotification then cancels pending
 * notifications and re-registers each stored time that is still in the future, so scheduling one
 * also re-registers the other. Notification text comes from LanguageManager, whose Instance must
 * exist.
 */
using System;
using UnityEngine;

public class LocalPushManager
{
    private static readonly int pushOKTimeMin = 10;

    private static readonly int pushOKTimeMax = 22;

    private static readonly int defaultPushHour = 12;

    private static readonly int defaultPushMinute = 30;

    private static readonly string DailyTitleKey = "PUSH_DAILY_TITLE";

    private static readonly string DailyBodyKey = "PUSH_DAILY_BODY";

    private static readonly string GiftTitleKey = "PUSH_GIFT_TITLE";

    private static readonly string GiftBodyKey = "PUSH_GIFT_BODY";

    /// <summary>
    /// The same pattern and invariant culture are used for writing and for ParseExact, so stored
    /// strings round-trip whatever the device locale.
    /// </summary>
    private static readonly string DateTimePattern = "yyyy/MM/dd-HH:mm:ss";

    private static readonly string DailyPushTimeKey = "DAILY_PUSH_TIME";

    private static readonly string GiftPushTimeKey = "GIFT_PUSH_TIME";

    private static void SetDailyPushTime(DateTime time)
    {
        var str = time.ToString(DateTimePattern, System.Globalization.CultureInfo.InvariantCulture);
        PlayerPrefs.SetString(DailyPushTimeKey, str);
    }

    private static void SetGiftPushTime(DateTime time)
    {
        var str = time.ToString(DateTimePattern, System.Globalization.CultureInfo.InvariantCulture);
        PlayerPrefs.SetString(GiftPushTimeKey, str);
    }

    public static void PlayDailyFirst()
    {
        // Aims for the same clock time tomorrow; if that hour falls outside 10 to 21 inclusive it
        // moves to 12:30 on that day, so 23:15 now becomes 12:30 tomorrow, while 15:00 now stays
        // 15:00 tomorrow.
        var currentTime = DateTime.Now;
        var nextDayTime = currentTime + TimeSpan.FromDays(1.0);
        var resultTime = nextDayTime;

        if (nextDayTime.Hour >= pushOKTimeMin && nextDayTime.Hour < pushOKTimeMax)
        {
        }
        else
        {
            resultTime = new DateTime(nextDayTime.Year, nextDayTime.Month, nextDayTime.Day, defaultPushHour,
                defaultPushMinute, 0);
        }

        SetDailyPushTime(resultTime);
        UpdateNotification();
    }

    public static void OpenBox()
    {
        var currentTime = DateTime.Now;
        var showTime = currentTime + new TimeSpan(RushHourHelper.RewardPeriodHour, RushHourHelper.RewardPeriodMinute, 0);
            
        // 변환된 후의 시간이 10시보다 이르다면 변환된 날짜에 대해 10시 0분으로 조정
        // 변환 후 시간이 22시보다 늦다면 다음날 10시 0분으로 조정

        if (showTime.Hour < pushOKTimeMin)
        {
            showTime = new DateTime(showTime.Year, showTime.Month, showTime.Day, pushOKTimeMin, 0, 0);
        }
        else if (showTime.Hour >= pushOKTimeMax)
        {
            // Adding one day after building the 10:00 time lets DateTime roll over month and year
            // ends.
            showTime = new DateTime(showTime.Year, showTime.Month, showTime.Day, pushOKTimeMin, 0, 0) + TimeSpan.FromDays(1.0);
        }

        SetGiftPushTime(showTime);
        UpdateNotification();
    }

    private static void UpdateNotification()
    {
        // Each call rebuilds the registrations from the two stored times rather than adding to
        // earlier ones.
        PlatformDependent.CancelAllNotification();

        var am = DateTime.Now;

        var dailyPushTime = PlayerPrefs.GetString(DailyPushTimeKey, string.Empty);
        if (!string.IsNullOrEmpty(dailyPushTime))
        {
            var dailyTime = DateTime.ParseExact(dailyPushTime, DateTimePattern, System.Globalization.CultureInfo.InvariantCulture);
            if (dailyTime > am)
            {
                // The delay is whole seconds from now, truncated; a time 1 h 30 min 0.8 s away
                // gives 5400.
                PlatformDependent.RegisterLocalNotification(
                    LanguageManager.Instance.GetText(DailyTitleKey),
                    LanguageManager.Instance.GetText(DailyBodyKey),
                    (int)(dailyTime - am).TotalSeconds);
            }
            else
            {
                // A time already passed is cleared to an empty string, so later calls skip it
                // instead of parsing it again.
                PlayerPrefs.SetString(DailyPushTimeKey, string.Empty);
            }
        }

        var giftPushTime = PlayerPrefs.GetString(GiftPushTimeKey, string.Empty);
        if (!string.IsNullOrEmpty(giftPushTime))
        {
            var giftTime = DateTime.ParseExact(giftPushTime, DateTimePattern, System.Globalization.CultureInfo.InvariantCulture);

            if (giftTime > am)
            {
                PlatformDependent.RegisterLocalNotification(
                    LanguageManager.Instance.GetText(GiftTitleKey),
                    LanguageManager.Instance.GetText(GiftBodyKey),
                    (int)(giftTime - am).TotalSeconds);
            }
            else
            {
                PlayerPrefs.SetString(GiftPushTimeKey, string.Empty);
            }
        }
    }
}
