// Stand-in for the device notifications plug-in (Assets.SimpleAndroidNotifications): keeps the pending
// notifications by id and prints each one as it is scheduled or cancelled.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon
    {
        Star
    }

    public class NotificationParams
    {
        public int Id;
        public TimeSpan Delay;
        public string LargeIcon;
        public string Title;
        public string Message;
        public NotificationIcon SmallIcon;
        public Color SmallIconColor;
    }

    public static class NotificationManager
    {
        public static readonly Dictionary<int, NotificationParams> Pending = new Dictionary<int, NotificationParams>();

        public static void Cancel(int id)
        {
            if (Pending.Remove(id)) Debug.Log("notification " + id + " cancelled");
        }

        public static void SendCustom(NotificationParams p)
        {
            Pending[p.Id] = p;
            Debug.Log("notification " + p.Id + " in " + (int)p.Delay.TotalSeconds + " s: " + p.Title + " / " + p.Message);
        }
    }
}
