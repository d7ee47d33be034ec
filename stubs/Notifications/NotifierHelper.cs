// Stand-in for the local-notification plug-in (global NotifierHelper; the game names it LocalNotification).
// There is no notification tray: it keeps the scheduled notifications (id, fire time, title, text, repeat
// interval) in a list. Sending with an id that is already scheduled replaces it, as the device does; Cancel
// removes it by id and Clear removes all.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class NotifierHelper
{
    public class Scheduled
    {
        public int Id;
        public string Tag, Title, Text, Channel;
        public DateTime FireTime;
        /// <summary>TimeSpan.Zero for a one-off notification.</summary>
        public TimeSpan Repeat;
    }

    /// <summary>A button on a notification (the game adds none).</summary>
    public class Action
    {
        public string Identifier, Title;
    }

    public static readonly List<Scheduled> Notifications = new List<Scheduled>();

    public static int SendNotification(string obj, string tag, int id, TimeSpan delay, string title, string message,
        Color32 bgColor, bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "",
        string soundName = null, string channel = "default", params Action[] actions)
    {
        return Schedule(tag, id, delay, TimeSpan.Zero, title, message, channel);
    }

    /// <summary>The delay in milliseconds.</summary>
    public static int SendNotification(string obj, string tag, int id, long delayMs, string title, string message,
        Color32 bgColor, bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "",
        string soundName = null, string channel = "default", params Action[] actions)
    {
        return Schedule(tag, id, TimeSpan.FromMilliseconds(delayMs), TimeSpan.Zero, title, message, channel);
    }

    public static int SendRepeatingNotification(string obj, string tag, int id, TimeSpan delay, TimeSpan timeout,
        string title, string message, Color32 bgColor, bool sound = true, bool vibrate = true, bool lights = true,
        string bigIcon = "", string soundName = null, string channel = "default", params Action[] actions)
    {
        return Schedule(tag, id, delay, timeout, title, message, channel);
    }

    public static void CancelNotification(int id)
    {
        Notifications.RemoveAll(n => n.Id == id);
        Debug.Log("[Notification] cancel " + id);
    }

    public static void ClearNotifications()
    {
        Notifications.Clear();
        Debug.Log("[Notification] clear");
    }

    private static int Schedule(string tag, int id, TimeSpan delay, TimeSpan repeat, string title, string text, string channel)
    {
        Notifications.RemoveAll(n => n.Id == id);
        var n = new Scheduled { Id = id, Tag = tag, Title = title, Text = text, Channel = channel, FireTime = DateTime.Now + delay, Repeat = repeat };
        Notifications.Add(n);
        Debug.Log("[Notification] " + id + " at " + n.FireTime + (repeat > TimeSpan.Zero ? " every " + repeat : "") + ": " + title);
        return id;
    }
}
