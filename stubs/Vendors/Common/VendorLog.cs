// Shared helper of the SDK stand-ins (not an SDK itself): logs the calls the stand-ins take, and keeps the
// records that analytics SDKs would have sent in a local file per SDK
// (<Application.persistentDataPath>/vendor-records/<sdk>.log, or the temp folder when that path is empty).
using System;
using System.IO;
using UnityEngine;

namespace VendorStandIns
{
    public static class VendorLog
    {
        private static readonly object gate = new object();

        /// <summary>Writes a line to the Unity log, tagged with the SDK name.</summary>
        public static void Write(string sdk, string message)
        {
            Debug.Log("[" + sdk + " stand-in] " + message);
        }

        /// <summary>The folder that holds the record files.</summary>
        public static string RecordFolder
        {
            get
            {
                string root = null;
                try { root = Application.persistentDataPath; } catch (Exception) { }
                if (string.IsNullOrEmpty(root))
                    root = Path.GetTempPath();
                return Path.Combine(root, "vendor-records");
            }
        }

        /// <summary>The file that holds the records of one SDK.</summary>
        public static string RecordFile(string sdk)
        {
            return Path.Combine(RecordFolder, sdk + ".log");
        }

        /// <summary>Logs the record and appends it as one line (UTC time, tab, text) to the SDK's record file.</summary>
        public static void Record(string sdk, string record)
        {
            Write(sdk, record);
            string line = DateTime.UtcNow.ToString("o") + "\t" + (record ?? string.Empty).Replace("\r", "\\r").Replace("\n", "\\n");
            lock (gate)
            {
                try
                {
                    Directory.CreateDirectory(RecordFolder);
                    File.AppendAllText(RecordFile(sdk), line + Environment.NewLine);
                }
                catch (Exception e)
                {
                    Debug.LogWarning("[" + sdk + " stand-in] could not keep the record: " + e.Message);
                }
            }
        }
    }
}
