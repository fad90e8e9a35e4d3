// Stand-in for the Android local notifications plug-in: LocalNotification. Schedules nothing.
using UnityEngine;

public static class LocalNotification
{
    /// <summary>
    /// Nothing is scheduled; delayMs is the delay in milliseconds.
    /// </summary>
    public static void SendNotification(int id, long delayMs, string title, string message, Color32 bgColor, bool sound, bool vibrate, bool lights, string bigIcon)
    {
    }

    public static void ClearNotifications()
    {
    }
}
