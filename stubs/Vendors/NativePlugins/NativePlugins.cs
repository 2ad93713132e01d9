// Stand-ins for the small native Android/iOS plugins the game calls (GCM push receiver, local notifications,
// natural orientation, display metrics): plain values. No push service registers this device, so GCMReceiver's
// events are never raised; local notifications are kept in a list and never shown.
using System;
using System.Collections.Generic;
using UnityEngine;
using VendorStandIns;

/// <summary>The GCM push receiver plugin: its events carry messages and the registration id.</summary>
public class GCMReceiver : MonoBehaviour
{
    public static Action<string> _onMessage;
    public static Action<string> _onRegistered;
}

public class LocalNotifications
{
    public enum NotificationExecuteMode
    {
        Inexact,
        Exact,
        ExactAndAllowWhileIdle,
    }

    private static readonly Dictionary<int, string> scheduled = new Dictionary<int, string>();

    public static void SendNotification(int id, long delay, string title, string message, Color32 bgColor, bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "", NotificationExecuteMode executeMode = NotificationExecuteMode.Inexact)
    {
        scheduled[id] = title;
        VendorLog.Write("LocalNotifications", "scheduled " + id + " in " + delay + " s: " + title);
    }

    public static void CancelNotification(int id)
    {
        scheduled.Remove(id);
    }

    public static void CancelAllNotifications()
    {
        scheduled.Clear();
    }
}

public class NaturalOrientation
{
    public const int LANDSCAPE = 0;
    public const int PORTRAIT = 1;

    /// <summary>The device's natural orientation: landscape when the screen is wider than high.</summary>
    public static int GetDeviceDefaultOrientation()
    {
        return Screen.width >= Screen.height ? LANDSCAPE : PORTRAIT;
    }
}

public class DisplayMetricsAndroid
{
    /// <summary>Screen width in inches, at Android's baseline of 160 pixels per inch.</summary>
    public static float widthInInches()
    {
        return Screen.width / 160f;
    }
}
