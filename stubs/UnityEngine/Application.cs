// Stand-in for Unity's engine (Application, Screen, SystemInfo, Handheld, Caching, SleepTimeout, Network,
// AndroidJavaClass/Object): part of the stand-in, not Unity's code. Plain values of a desktop player
// without a graphics device; settings come from PlayerLoop.
using System;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
        WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

    public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }

    public enum NPOTSupport { None = 0, Restricted = 1, Full = 2 }

    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

    public sealed class Application
    {
        static int s_TargetFrameRate = -1;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback main = logMessageReceived, threaded = logMessageReceivedThreaded;
            if (threaded != null) threaded(condition, stackTrace, type);
            if (main != null) main(condition, stackTrace, type);
        }

        public static RuntimePlatform platform { get { return PlayerLoop.Platform; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return !PlayerLoop.HasQuit; } }
        public static string persistentDataPath { get { return PlayerLoop.PersistentDataPath; } }
        /// <summary>
        /// Gives the program's base directory with any trailing slash removed, while a Unity
        /// desktop player gives its &lt;name&gt;_Data folder.
        /// </summary>
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
        public static string absoluteURL { get { return string.Empty; } }
        /// <summary>
        /// Always reports a local-network connection, even with no network, whereas Unity reports
        /// the device's actual connection state.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        public static int targetFrameRate
        {
            get { return s_TargetFrameRate; }
            set { s_TargetFrameRate = value; }
        }

        /// <summary>There is no browser here: the URL is logged and listed in PlayerLoop.OpenedURLs.</summary>
        public static void OpenURL(string url)
        {
            PlayerLoop.OpenedURLs.Add(url);
            Debug.Log("Application.OpenURL: " + url);
        }

        /// <summary>Ends the frame loop at the end of this frame (OnApplicationQuit is sent first).</summary>
        public static void Quit() { PlayerLoop.RequestQuit(); }
    }

    public sealed class Screen
    {
        public static int width { get { return PlayerLoop.ScreenWidth; } }
        public static int height { get { return PlayerLoop.ScreenHeight; } }
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public sealed class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return PlayerLoop.DeviceId; } }
        public static string deviceModel { get { return "PC"; } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static DeviceType deviceType { get { return DeviceType.Desktop; } }
        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
        public static string processorType { get { return RuntimeInformation.ProcessArchitecture.ToString(); } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        /// <summary>
        /// Gives the megabytes that the .NET garbage collector counts as available, rounded down,
        /// while Unity reports the machine's system memory.
        /// </summary>
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
        public static int graphicsDeviceID { get { return 0; } }
        public static string graphicsDeviceName { get { return "Null Device"; } }
        public static string graphicsDeviceVendor { get { return string.Empty; } }
        public static int graphicsDeviceVendorID { get { return 0; } }
        public static int graphicsMemorySize { get { return 0; } }
        public static int graphicsShaderLevel { get { return 0; } }
        public static NPOTSupport npotSupport { get { return NPOTSupport.Full; } }
        public static int supportedRenderTargetCount { get { return 1; } }
        public static bool supports3DTextures { get { return false; } }
        public static bool supportsAccelerometer { get { return false; } }
        public static bool supportsComputeShaders { get { return false; } }
        public static bool supportsGyroscope { get { return false; } }
        public static bool supportsImageEffects { get { return false; } }
        public static bool supportsInstancing { get { return false; } }
        public static bool supportsLocationService { get { return false; } }
        public static bool supportsRenderTextures { get { return false; } }
        public static bool supportsShadows { get { return false; } }
        public static int supportsStencil { get { return 0; } }
        public static bool supportsVibration { get { return false; } }
    }

    public static class Handheld
    {
        public static void Vibrate() { }
    }

    public sealed class Caching
    {
        public static bool enabled { get { return true; } }
        public static bool ready { get { return true; } }
        public static int expirationDelay { get; set; } = 150 * 24 * 3600;
        /// <summary>
        /// Nothing is ever cached here: CleanCache deletes nothing and still answers true, and
        /// IsVersionCached always answers false, whereas Unity checks and clears its on-disk bundle
        /// cache.
        /// </summary>
        public static bool CleanCache() { return true; }
        public static bool IsVersionCached(string url, Hash128 hash) { return false; }
    }

    public sealed class Network
    {
        public static void Disconnect() { }
    }

    public sealed class PlayerPrefsException : Exception
    {
        public PlayerPrefsException(string error) : base(error) { }
    }

    /// <summary>Java classes exist only on Android: holders that answer default values.</summary>
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { ClassName = className; }
        internal AndroidJavaObject() { }

        internal string ClassName { get; set; }

        public void Call(string methodName, params object[] args) { }
        public ReturnType Call<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }
        public FieldType Get<FieldType>(string fieldName) { return default(FieldType); }
        public FieldType GetStatic<FieldType>(string fieldName) { return default(FieldType); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { ClassName = className; }
    }

    [Serializable]
    public struct Hash128
    {
        readonly string m_Text;

        Hash128(string text) { m_Text = text; }

        public static Hash128 Parse(string hashString) { return new Hash128((hashString ?? string.Empty).ToLowerInvariant()); }

        public override string ToString() { return m_Text ?? "00000000000000000000000000000000"; }
    }
}
