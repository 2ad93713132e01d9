/*
 * Supplies Android values for the bridge by calling, through JNI, methods on the current Unity
 * activity: package name, version name and code, OS release and deeplink path. Each query first
 * runs GetCurrentActivity to fill the cached activity field, then reads that field directly.
 * Badge, Facebook-status and push hooks do nothing here. Volume is a fixed 1.0. Alerts show no
 * dialog and fire the OK callback at once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Diagnostics;

namespace DorveRo.NativeBridge
{
    public class AndroidNativeBridge : NativeBridgeManager
    {
        /// <summary>
        /// Fetched once from UnityPlayer.currentActivity and reused for every later call; the using
        /// block releases only the class handle, not this object.
        /// </summary>
        private AndroidJavaObject currentActivity;
        private AndroidJavaObject GetCurrentActivity()
        {
            if (currentActivity == null)
            {
                using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                }
            }
            return currentActivity;
        }

        /// <summary>
        /// Android specific app build number
        /// SEE: http://stackoverflow.com/questions/9144562/android-how-to-get-the-build-number-from-a-pp
        /// Did not work: https://stackoverflow.com/questions/4616095/how-to-get-the-build-version-number-of-my-pp
        /// </summary>
        protected override string _AppBuildNumberString()
        {
            GetCurrentActivity();
            // Concatenating with string.Empty turns the int versionCode into its decimal text,
            // which AppBuildNumber parses back; flags 0 request the plain package info.
            return string.Empty + currentActivity.Call<AndroidJavaObject>("getPackageManager").Call<AndroidJavaObject>("getPackageInfo", new object[] { _BundleId(), 0 }).Get<int>("versionCode");
        }

        protected override string _AppVersionString()
        {
            GetCurrentActivity();
            return currentActivity.Call<AndroidJavaObject>("getPackageManager").Call<AndroidJavaObject>("getPackageInfo", new object[] { _BundleId(), 0 }).Get<string>("versionName");
        }
        protected override string _BundleId()
        {
            GetCurrentActivity();
            return currentActivity.Call<string>("getPackageName");
        }
        protected override void _ClearBadgeCount()
        {
            // N/A on this device
        }
        protected override string _DeeplinkPath()
        {
            GetCurrentActivity();
            string path = currentActivity.Call<string>("getDeeplinkPath");
            PSLog.LogWarning("Android Deeplink Path: " + path);
            return path;
        }
        protected override float _DeviceVolume()
        {
            Trace.TraceWarning("Device volume checking not yet available for Android.");
            return 1.0f;
        }
        protected override void _NativeFBStatus()
        {
            // N/A on this device
        }
        protected override string _OSVersionString()
        {
            GetCurrentActivity();
            return currentActivity.Call<string>("getAndroidReleaseVersion");
        }
        protected override void _RegisterForPushNotifications()
        {
            // N/A on this device
        }
        protected override void _ShowAlert(string title, string message, string okText, string cancelText, string okAction, string cancelAction)
        {
            // No dialog is shown: okAction is used as a method name sent to the root /Managers
            // object with an empty string argument, and cancelAction is never used.
            Trace.TraceInformation("[TODO] Needs to be implemented! Defaulting to okAction callback!");
            if (okAction != null)
            {
                GameObject managers = GameObject.Find("/Managers");
                managers.SendMessage(okAction, string.Empty);

            }
        }
        protected override string _UniqueId()
        {
            return SystemInfo.deviceUniqueIdentifier;
        }
    }
}
