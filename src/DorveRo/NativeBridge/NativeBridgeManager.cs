/*
 * Exposes device and app facts (versions, bundle id, unique id, volume, deeplink) and native
 * actions (alerts, push registration, badge clearing) through static methods. Each method resolves
 * the platform bridge via Singleton.Instance and calls its protected virtual hook. The base hooks
 * log a warning and return placeholders such as "0" or "unknown", and platform subclasses override
 * them. When no bridge can be resolved, each static method returns its own fallback instead. The
 * component also turns Unity pause callbacks into static resign/become-active events, and caches
 * the parsed OS version in a static field.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace DorveRo.NativeBridge
{
    public class NativeBridgeManager : Singleton
    {
        /// <summary>
        /// The sentinel -1 means the OS version has not been parsed yet; being static, the value is
        /// shared by all bridges.
        /// </summary>
        protected static float osVersion = -1;
        private void Awake()
        {
            // Touching Instance here makes the singleton resolve, and swap in the platform
            // subclass, as soon as this component wakes.
            var instance = Singleton.Instance;
        }

        #region Private Structures
        /// <summary>
        /// Set by OnApplicationPause: false while paused, true after resuming.
        /// </summary>
        protected bool applicationActive;
        #endregion

        #region Public Event Structures
        public delegate void AppResignActiveEvent();
        /// <summary>
        /// Static, so subscribers attach without a bridge reference; invoked from
        /// OnApplicationPause when the app pauses.
        /// </summary>
        public static AppResignActiveEvent appResignActiveEvent;

        public delegate void AppBecameActiveEvent();
        public static AppBecameActiveEvent appBecameActiveEvent;
        #endregion

        #region Public Run-time Methods
        protected virtual string _AdvertisingID()
        {
            Trace.TraceWarning("AdvertisingID can only be obtained in a player.");
            return "unknown";
        }
        protected virtual string _AppBuildNumberString()
        {
            Trace.TraceWarning("AppBuildNumber can only be obtained in a player.");
            return "0";
        }
        protected virtual string _AppVersionString()
        {
            Trace.TraceWarning("AppVersion can only be obtained in a player.");
            return "0";
        }
        protected virtual string _BundleId()
        {
            Trace.TraceWarning("BundleID can only be obtained in a player.");
            return "unknown";
        }
        protected virtual void _ClearBadgeCount()
        {
        }
        protected virtual string _DeeplinkPath()
        {
            Trace.TraceWarning("DeeplinkPath can only be obtained in a player.");
            return"unknown";
        }
        protected virtual float _DeviceVolume()
        {
            Trace.TraceWarning("DeviceVolume can only be obtained in a player.");
            return 1.0f;
        }
        protected virtual void _LogMessageToPlatform(string msg)
        {
        }
        public static void LogMessage(string msg)
        {
        }
        protected virtual void _NativeFBStatus()
        {
            Trace.TraceWarning("NativeFBStatus can only be accessed in a player.");
        }
        protected virtual string _OSVersionString()
        {
            Trace.TraceWarning("OSVersion can only be obtained in a player.");
            return "0";
        }
        protected virtual void _RegisterForPushNotifications()
        {
            Trace.TraceWarning("RegisterForPushNotifications can only be used in a player.");
        }
        protected virtual void _ShowAlert(string title, string message, string okText, string cancelText, string okAction, string cancelAction)
        {
            Trace.TraceWarning("ShowAlert can only be used in a player.");
        }
        protected virtual string _UniqueId()
        {
            Trace.TraceWarning("UniqueID can only be obtained in a player.");
            return "unknown";
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Unity calls this with true when the app goes to the background and false when it
        /// returns; applicationActive and the matching static event follow that flag.
        /// </summary>
        public void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
            {
                applicationActive = false;

                if (appResignActiveEvent != null)
                {
                    appResignActiveEvent();
                }
            }
            else
            {
                applicationActive = true;

                if (appBecameActiveEvent != null)
                {
                    appBecameActiveEvent();
                }
            }
        }
        #endregion

        #region Public Static Methods

        /// <summary>
        /// Native code build number (Xcode -> Target -> pp Version text-box).
        /// </summary>
        public static int AppBuildNumber()
        {
            var nativeBridge = Singleton.Instance;
            if (nativeBridge != null)
            {
                try
                {
                    // A non-numeric build string makes int.Parse throw; the error is logged and 0
                    // is returned, the same value as when no bridge exists.
                    return int.Parse(nativeBridge._AppBuildNumberString());
                }
                catch (System.Exception ex)
                {
                    Trace.TraceError("Exception getting pp build number : " + ex);
                }
            }
            else
            {
                Trace.TraceError("Unable to determine app build number for unsupported platform: " + Application.platform);
            }
            return 0;
        }

        /// <summary>
        /// Native code build version ("Version" text window in pp Target).
        /// </summary>
        public static string AppVersion()
        {
            var nativeBridge = Singleton.Instance;
            if (nativeBridge != null)
            {
                // There is no try here, so an exception from the platform hook reaches the caller;
                // the "0.0.0" fallback applies only when no bridge resolves.
                return nativeBridge._AppVersionString();
            }
            else
            {
                Trace.TraceError("Unable to determine app version for unsupported platform: " + Application.platform);
            }
            return "0.0.0";
        }
        public static string BundleId()
        {
            NativeBridgeManager instance = Singleton.Instance;
            if (instance != null)
            {
                return instance._BundleId();
            }
            return "unknown";
        }
        public static void ClearBadgeCount()
        {
            NativeBridgeManager instance = Singleton.Instance;
            if (instance != null)
            {
                instance._ClearBadgeCount();
            }
        }
        public static string DeeplinkPath()
        {
            NativeBridgeManager instance = Singleton.Instance;
            PSLog.LogWarning("DeepLink Path Fetch");
            if (instance != null)
            {
                // The hook runs twice: once for this log line and again for the returned value.
                PSLog.LogWarning("DeepLink Path: "+instance._DeeplinkPath());
                return instance._DeeplinkPath();
            }
            // Unlike the other getters, a missing bridge yields null here rather than a
            // placeholder string.
            return null;
        }
        public static float DeviceVolume()
        {
            NativeBridgeManager instance = Singleton.Instance;
            if (instance != null)
            {
                return instance._DeviceVolume();
            }
            return 1.0f;
        }
        public static string OSVersion()
        {
            NativeBridgeManager instance = Singleton.Instance;
            if (instance != null)
            {
                return instance._OSVersionString();
            }
            Trace.TraceError("Unable to determine OS version for unsupported platform: " + Application.platform);
            return "0";
        }
        public static int OSMajorVersion()
        {
            // Casting truncates, so 10.3 gives 10.
            return (int)OSMajorMinorVersion();
        }
        /// <summary>
        /// Builds major plus minor/10 from the first two dot-separated parts, after stripping
        /// everything but digits and dots. For example, "10.3.1" splits into 10, 3 and 1, giving 10
        /// + 3/10 = 10.3, while "7" alone gives 7. The result is stored in osVersion and returned
        /// directly on later calls. A part left with no digits becomes an empty string, and
        /// float.Parse throws.
        /// </summary>
        public static float OSMajorMinorVersion()
        {
            // short circut for speed
            if (osVersion != -1)
                return osVersion;

            string[] decimalSplit = OSVersion().Split('.');

            osVersion = float.Parse(Regex.Replace(decimalSplit[0], "[^.0-9]", string.Empty));
            if (decimalSplit.Length > 1)
            {
                osVersion += (float.Parse(Regex.Replace(decimalSplit[1], "[^.0-9]", string.Empty))) / 10.0f;
            }
            return osVersion;
        }
        public static void RegisterForPushNotifications()
        {
            var instance = Singleton.Instance;
            if (instance != null)
            {
                instance._RegisterForPushNotifications();
            }
        }
        public static void ShowNativeAlert(string title, string message, string okText, string cancelText, string okAction, string cancelAction)
        {
            var instance = Singleton.Instance;
            if (instance != null)
            {
                instance._ShowAlert(title, message, okText, cancelText, okAction, cancelAction);
            }
        }
        public static string UniqueId()
        {
            var instance = Singleton.Instance;
            if (instance != null)
            {
                return instance._UniqueId();
            }
            return "unknown";
        }
        #endregion
    }
}
