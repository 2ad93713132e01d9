// Stand-in for the OtherLevels push-messaging plugin (OtherLevelsSDK): device registration, tracking id and
// events are logged as records (VendorStandIns.VendorLog, "OtherLevels").
using VendorStandIns;

public static class OtherLevelsSDK
{
    public static void RegisterDevice(string deviceToken)
    {
        VendorLog.Record("OtherLevels", "RegisterDevice " + deviceToken);
    }

    public static void SetTrackingID(string trackingId)
    {
        VendorLog.Record("OtherLevels", "SetTrackingID " + trackingId);
    }

    public static void RegisterEvent(string eventName, string eventLabel)
    {
        VendorLog.Record("OtherLevels", "event " + eventName + " " + eventLabel);
    }

    public static void SetupNotificationColor(int color)
    {
        VendorLog.Write("OtherLevels", "notification colour " + color);
    }
}
