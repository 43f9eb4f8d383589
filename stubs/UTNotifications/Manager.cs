// Stand-in for UTNotifications.Manager (device notifications): keeps and logs the schedule, posts nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UTNotifications
{
    /// <summary>
    /// One pending notification of the stand-in schedule.
    /// </summary>
    public class ScheduledNotification
    {
        public DateTime TriggerDateTime { get; internal set; }
        public string Text { get; internal set; }
        public int Id { get; internal set; }
    }

    public class Manager
    {
        private static Manager instance;

        public static Manager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new Manager();
                }
                return instance;
            }
        }

        private readonly List<ScheduledNotification> Schedule = new List<ScheduledNotification>();

        /// <summary>
        /// The pending notifications, in the order first scheduled (for tests and the host).
        /// </summary>
        public IReadOnlyList<ScheduledNotification> ScheduledNotifications
        {
            get { return Schedule.AsReadOnly(); }
        }

        public bool Initialize(bool willHandleReceivedNotifications, int startId = 0, bool incrementalId = false)
        {
            Debug.Log("[UTNotifications stand-in] initialize");
            return true;
        }

        /// <summary>
        /// Schedules a notification; one with the same id replaces the earlier one.
        /// </summary>
        public void ScheduleNotification(DateTime triggerDateTime, string title, string text, int id, IDictionary<string, string> userData = null, string notificationProfile = null, int badgeNumber = -1)
        {
            Debug.Log("[UTNotifications stand-in] schedule " + id + " at " + triggerDateTime.ToString("yyyy-MM-dd HH:mm:ss") + ": " + title + " / " + text);
            var notification = new ScheduledNotification
            {
                TriggerDateTime = triggerDateTime,
                Text = text,
                Id = id,
            };
            int index = Schedule.FindIndex(n => n.Id == id);
            if (index >= 0)
            {
                Schedule[index] = notification;
            }
            else
            {
                Schedule.Add(notification);
            }
        }

        public void CancelAllNotifications()
        {
            Debug.Log("[UTNotifications stand-in] cancel all (" + Schedule.Count + ")");
            Schedule.Clear();
        }
    }
}
