/*
 * Hands out increasing string ids for scheduled notifications and logs both the scheduling and the
 * cancelling of an id.
 */
using System;
using UnityEngine;

namespace Blaze
{
    // Local notifications, each printed as one line; the device's notification service is not rebuilt.
    public static class PlayerServices
    {
        private static int lastNotificationID;

        public static string ScheduleLocalNotification(string title, string message, string action, DateTime triggerTime)
        {
            // The pre-increment makes the first id "1"; the static counter is never reset, so each
            // id in a run is new.
            string id = (++lastNotificationID).ToString();
            Debug.Log("[Notification] scheduled " + id + " for " + triggerTime.ToString("yyyy-MM-dd HH:mm:ss") + ": " + title + " - " + message + " (" + action + ")");
            return id;
        }

        public static void CancelLocalNotification(string id)
        {
            Debug.Log("[Notification] cancelled " + id);
        }
    }
}
