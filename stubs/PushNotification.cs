// Stand-in for the phone's local notifications (not rebuilt): keeps and prints what is scheduled
// and cancelled.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class PushNotification
{
    public enum NotificationExecuteMode
    {
        Inexact,
        Exact,
        ExactAndAllowWhileIdle
    }

    static Dictionary<int, string> _scheduled = new Dictionary<int, string>();

    /// <summary>
    /// Nothing reaches the phone here; the title is only kept and printed.
    /// </summary>
    public static void SendNotification(int id, long delayMinutes, string title, string message, Color bgColor, bool sound, bool vibrate, bool lights, string bigIcon, NotificationExecuteMode executeMode)
    {
        _scheduled[id] = title;
        Console.WriteLine("[Notification] " + id + " in " + delayMinutes + " min: " + title + " " + message);
    }

    public static void CancelNotification(int id)
    {
        _scheduled.Remove(id);
        Console.WriteLine("[Notification] cancel " + id);
    }
}
