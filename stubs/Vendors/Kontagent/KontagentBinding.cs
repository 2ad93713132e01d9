// Stand-in for the Kontagent analytics plugin (KontagentBinding): sessions, device information and custom
// events are logged as records (VendorStandIns.VendorLog, "Kontagent").
using System;
using System.Collections.Generic;
using UnityEngine;
using VendorStandIns;

public static class KontagentBinding
{
    private const string SenderIdKey = "KontagentStandIn.SenderId";
    private static string senderId;

    public static void startSession(string apiKey, bool testMode)
    {
        VendorLog.Record("Kontagent", "startSession key=" + apiKey + (testMode ? " (test)" : ""));
    }

    public static void sendDeviceInformation(Dictionary<string, string> parameters)
    {
        VendorLog.Record("Kontagent", "deviceInformation " + MiniJSON.Json.Serialize(parameters));
    }

    public static void customEvent(string name, Dictionary<string, string> parameters)
    {
        VendorLog.Record("Kontagent", "event " + name + (parameters != null ? " " + MiniJSON.Json.Serialize(parameters) : ""));
    }

    /// <summary>The id Kontagent knows this install by (made once, kept in PlayerPrefs).</summary>
    public static string getSenderID(string apiKey)
    {
        if (senderId == null)
        {
            senderId = PlayerPrefs.GetString(SenderIdKey, "");
            if (string.IsNullOrEmpty(senderId))
            {
                var rng = new System.Random();
                senderId = rng.Next(100000000, 999999999).ToString() + rng.Next(100000000, 999999999).ToString();
                PlayerPrefs.SetString(SenderIdKey, senderId);
                PlayerPrefs.Save();
            }
        }
        return senderId;
    }
}
