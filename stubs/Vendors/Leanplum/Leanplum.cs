// Stand-in for the Leanplum SDK (LeanplumSDK): takes the calls and logs them, tracked events and user
// attributes as records (VendorStandIns.VendorLog, "Leanplum"). Start answers on the next frame: Started(true), then
// VariablesChanged; variables keep their defaults (no server sends other values).
using System;
using System.Collections.Generic;
using System.Globalization;
using VendorStandIns;

namespace LeanplumSDK
{
    public static class Leanplum
    {
        public delegate void StartHandler(bool success);
        public delegate void VariableChangedHandler();

        private static string appId;
        private static bool developmentMode;
        private static string userId;

        public static event StartHandler Started;
        public static event VariableChangedHandler VariablesChanged;

        public static bool HasStarted { get; private set; }

        /// <summary>
        /// The accessKey argument is ignored here and only the app id is kept; the Leanplum SDK
        /// uses the access key with the app id to reach its server.
        /// </summary>
        public static void SetAppIdForDevelopmentMode(string appId, string accessKey)
        {
            Leanplum.appId = appId;
            developmentMode = true;
            VendorLog.Write("Leanplum", "app " + appId + " (development)");
        }

        public static void SetAppIdForProductionMode(string appId, string accessKey)
        {
            Leanplum.appId = appId;
            developmentMode = false;
            VendorLog.Write("Leanplum", "app " + appId + " (production)");
        }

        /// <summary>
        /// This only logs the sender id: nothing registers with GCM in this stub, so no push token
        /// ever comes back.
        /// </summary>
        public static void SetGcmSenderId(string senderId)
        {
            VendorLog.Write("Leanplum", "GCM sender " + senderId);
        }

        public static void SetUserId(string newUserId)
        {
            userId = newUserId;
            VendorLog.Record("Leanplum", "SetUserId " + newUserId);
        }

        public static void SetTrafficSourceInfo(IDictionary<string, string> info)
        {
            VendorLog.Record("Leanplum", "SetTrafficSourceInfo " + MiniJSON.Json.Serialize(info));
        }

        public static void SetUserAttributes(IDictionary<string, object> value)
        {
            VendorLog.Record("Leanplum", "SetUserAttributes " + MiniJSON.Json.Serialize(value));
        }

        public static void Start(string userId)
        {
            Start(userId, null);
        }

        public static void Start(string userId, IDictionary<string, object> attributes)
        {
            if (appId == null)
                throw new InvalidOperationException("Leanplum: call SetAppIdForDevelopmentMode or SetAppIdForProductionMode before Start");
            Leanplum.userId = userId;
            VendorLog.Record("Leanplum", "Start user=" + userId + (developmentMode ? " (development)" : "")
                + (attributes != null ? " attributes=" + MiniJSON.Json.Serialize(attributes) : ""));
            VendorDispatcher.Post(() =>
            {
                HasStarted = true;
                if (Started != null)
                    Started(true);
                if (VariablesChanged != null)
                    VariablesChanged();
            });
        }

        public static void Track(string eventName)
        {
            Record(eventName, null, null);
        }

        public static void Track(string eventName, double value)
        {
            Record(eventName, value, null);
        }

        public static void Track(string eventName, Dictionary<string, object> parameters)
        {
            Record(eventName, null, parameters);
        }

        public static void Track(string eventName, double value, Dictionary<string, object> parameters)
        {
            Record(eventName, value, parameters);
        }

        private static void Record(string eventName, double? value, Dictionary<string, object> parameters)
        {
            VendorLog.Record("Leanplum", "Track " + eventName + " user=" + userId
                + (value.HasValue ? " value=" + value.Value.ToString(CultureInfo.InvariantCulture) : "")
                + (parameters != null ? " " + MiniJSON.Json.Serialize(parameters) : ""));
        }
    }

    /// <summary>A Leanplum variable: a named value with a default that the server may change.</summary>
    public abstract class Var
    {
        public string Name { get; protected set; }

        public static Var<string> Define(string name, string defaultValue)
        {
            return new DefinedVar<string>(name, defaultValue);
        }

        public static Var<Dictionary<string, object>> Define(string name, Dictionary<string, object> defaultValue)
        {
            return new DefinedVar<Dictionary<string, object>>(name, defaultValue);
        }

        private sealed class DefinedVar<T> : Var<T>
        {
            public DefinedVar(string name, T defaultValue)
            {
                Name = name;
                value = defaultValue;
                VendorLog.Write("Leanplum", "variable " + name);
            }
        }
    }

    public abstract class Var<T> : Var
    {
        protected T value;

        public T Value { get { return value; } }
    }

    /// <summary>The platform implementation behind the SDK (kept; the stand-in has one behaviour).</summary>
    public abstract class LeanplumSDKObject
    {
    }

    /// <summary>
    /// This class is empty here, and this stub's static Leanplum never reads LeanplumFactory.SDK;
    /// in the Leanplum Unity SDK, the object set there is the platform implementation that the
    /// static calls go through.
    /// </summary>
    public class LeanplumNative : LeanplumSDKObject
    {
    }

    public class LeanplumAndroid : LeanplumSDKObject
    {
    }

    public class LeanplumFactory
    {
        public static LeanplumSDKObject SDK { get; set; }
    }

    public interface ISocketUtils
    {
    }

    public class SocketUtils : ISocketUtils
    {
    }

    public static class SocketUtilsFactory
    {
        public static ISocketUtils Utils { get; set; }
    }
}
