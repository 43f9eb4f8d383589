/*
 * Schedules local reminder notifications when the app is paused or quit and clears them all when
 * it regains focus, doing nothing on WebGL builds. Awake initializes the notification manager
 * first, so it is ready before any pause or quit event schedules. DoPush queues one notification
 * 24 hours ahead, picking one of two localized texts at random, and one 48 hours ahead; every
 * notification carries the same product name and profile.
 */
using System;
using UnityEngine;
using UTNotifications;


public class NotificationSystem : MonoBehaviour
{
    const string productName = "Merge Dogs";
    const string notificationProfile = "mergedogsnew";

    private void Awake()
    {
        if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            return;
        }

        Manager.Instance.Initialize(true, 0, false);
    }

    private void Start()
    {
        
    }

    private void OnApplicationQuit()
    {
        DoPush();
    }

    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            DoPush();
        }
    }

    private void OnApplicationFocus(bool focus)
    {
        // Regaining focus removes every pending notification, including those queued on the last
        // pause, so reminders only fire while the player is away.
        if (focus)
        {
            CancelPush();
        }
    }

    private void CancelPush()
    {
        if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            return;
        }

        Manager.Instance.CancelAllNotifications();
    }

    private void DoPush()
    {
        if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            return;
        }

        PushLeave24H();
        PushLeave48H();
    }

    private void PushLeave24H()
    {
        var time = DateTime.Now.AddHours(24);
        // Roughly half the time the first text is used with id 0; otherwise the offline text is
        // used with id 2, both due 24 hours from now.
        if (UnityEngine.Random.Range(0f, 1f) > 0.5f)
        {
            var title = TableStation.Load<LocalizationTable>().LocalizationText("Push_Leave_24H");
            Manager.Instance.ScheduleNotification(time, productName, title, 0, null, notificationProfile);
        }
        else
        {
            var title = TableStation.Load<LocalizationTable>().LocalizationText("Push_OfflineFull");
            Manager.Instance.ScheduleNotification(time, productName, title, 2, null, notificationProfile);
        }
    }

    private void PushLeave48H()
    {
        var title = TableStation.Load<LocalizationTable>().LocalizationText("Push_Leave_48H");
        Manager.Instance.ScheduleNotification(DateTime.Now.AddHours(48), productName, title, 1, null, notificationProfile);
    }

    private void PushOfflineFull()
    {
        // Adds each purchased extension to the base limit and uses the total as minutes, e.g. with
        // only the no-ads flag the delay is OFFLINE_TIME_LIMIT plus OFFLINE_TIME_ADD_NOADS.
        var time = GameSystem.OFFLINE_TIME_LIMIT;
        if (PlayerPrefsSystem.IsNoVideoAd)
        {
            time += GameSystem.OFFLINE_TIME_ADD_NOADS;
        }

        if (PlayerPrefsSystem.Is4TimesProfit)
        {
            time += GameSystem.OFFLINE_TIME_ADD_4X;
        }

        if (PlayerPrefsSystem.Is8TimesProfit)
        {
            time += GameSystem.OFFLINE_TIME_ADD_8X;
        }

        if (PlayerPrefsSystem.Is2TimesProfit)
        {
            time += GameSystem.OFFLINE_TIME_ADD_2X;
        }

        var title = TableStation.Load<LocalizationTable>().LocalizationText("Push_OfflineFull");
        Manager.Instance.ScheduleNotification(DateTime.Now.AddMinutes(time), productName, title, 2, null, notificationProfile);
    }

    private void TestPush()
    {
        Manager.Instance.ScheduleNotification(DateTime.Now.AddSeconds(20), productName, "1", 100, null, notificationProfile);
        Manager.Instance.ScheduleNotification(DateTime.Now.AddSeconds(40), productName, "2", 101, null, notificationProfile);
        Manager.Instance.ScheduleNotification(DateTime.Now.AddSeconds(60), productName, "3", 102, null, notificationProfile);
    }

}
