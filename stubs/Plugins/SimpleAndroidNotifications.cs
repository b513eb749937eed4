// Stand-in for the Simple Android Notifications plug-in (Assets.SimpleAndroidNotifications.NotificationManager): nothing
// is posted; each call is written to the log.
// NotificationCallback of this namespace is the game's own file (src/Assets/SimpleAndroidNotifications).
using System;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon
    {
        Bell
    }

    public static class NotificationManager
    {
        public static void Send(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon, bool silent)
        {
            Debug.Log("[Notifications] scheduled '" + title + "' at " + (DateTime.Now + delay).ToString("yyyy-MM-dd HH:mm:ss") + " (in " + delay + "): " + message);
        }

        public static void CancelAll()
        {
            Debug.Log("[Notifications] cancelled all");
        }
    }
}
