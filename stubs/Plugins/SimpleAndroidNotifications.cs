// Stand-in for the Simple Android Notifications plug-in (Assets.SimpleAndroidNotifications.NotificationManager): nothing
// is posted; scheduled notifications are kept in a list (NotificationManager.Scheduled) and written to the log.
// NotificationCallback of this namespace is the game's own file (src/Assets/SimpleAndroidNotifications).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon
    {
        Bell,
        Clock,
        Event,
        Message,
        Star
    }

    public class ScheduledNotification
    {
        public int Id;
        public DateTime FireTime;
        public string Title;
        public string Message;
    }

    public static class NotificationManager
    {
        static readonly List<ScheduledNotification> scheduled = new List<ScheduledNotification>();
        static int lastId;

        /// <summary>The notifications scheduled and not cancelled, in the order they were sent.</summary>
        public static IReadOnlyList<ScheduledNotification> Scheduled { get { return scheduled; } }

        public static int Send(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon, bool silent)
        {
            var n = new ScheduledNotification { Id = ++lastId, FireTime = DateTime.Now + delay, Title = title, Message = message };
            scheduled.Add(n);
            Debug.Log("[Notifications] scheduled '" + title + "' at " + n.FireTime.ToString("yyyy-MM-dd HH:mm:ss") + " (in " + delay + "): " + message);
            return n.Id;
        }

        public static void CancelAll()
        {
            scheduled.Clear();
            Debug.Log("[Notifications] cancelled all");
        }
    }
}
