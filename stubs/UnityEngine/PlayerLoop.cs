// Stand-in for Unity's engine: the player's frame loop. Part of the stand-in, not Unity's code, and not a
// Unity API: the program's start (host/) and the tests drive the game through this class, playing the
// part of the Unity player.
//
//   PlayerLoop.RunFrame()                 one frame: Start (new behaviours), Update, Invoke, coroutines,
//                                         LateUpdate, WaitForEndOfFrame coroutines, due Destroy calls
//   PlayerLoop.RunFrames(n)               n frames (stops early on quit)
//   PlayerLoop.RunUntil(cond, maxFrames)  frames until cond() is true (checked before each frame); true if met
//   PlayerLoop.RunFor(seconds)            frames until that much unscaled game time has passed
//   PlayerLoop.RunUntilQuit(maxFrames)    frames until Application.Quit (true if it quit)
//   PlayerLoop.Reset()                    destroys every object, drops coroutines/invokes, resets Time,
//                                         the quit state and the loaded PlayerPrefs (read again from file)
//   PlayerLoop.AddResource(path, asset)   Resources.Load(path) answers asset (a TextAsset, Material, a prefab...)
//                                         before looking at the files; RemoveResource(path) undoes it
//   PlayerLoop.NewPrefab(name)            a GameObject outside the scene, to build a prefab in code: its
//                                         components get no messages and Find doesn't see it; Instantiate
//                                         makes live copies. Parent children to it before adding components.
//
// Settings (static properties):
//   FrameStep            seconds per frame when RealTime is false (default 1/60): deterministic time
//   RealTime             false (default): time advances FrameStep per frame, realtimeSinceStartup too;
//                        true: time is wall-clock time and frames are paced to Application.targetFrameRate
//                        (60 when unset)
//   WaitForWebRequests   true (default): with RealTime false, each frame first waits for the WWW
//                        requests in flight (up to WebRequestTimeout), so a request made in
//                        one frame is done by the next
//   PersistentDataPath   Application.persistentDataPath (PlayerPrefs file, caches): env DORVERO_DATA_DIR,
//                        else <temp>/DorveRo
//   ResourcesPath        folder of Resources.Load: env DORVERO_RESOURCES_DIR, else ./Resources
//   Platform             Application.platform (default LinuxPlayer)
//   ScreenWidth/Height   Screen.width / Screen.height (default 1920 x 1080)
//   DeviceId             SystemInfo.deviceUniqueIdentifier: env DORVERO_DEVICE_ID, else an id kept in
//                        PersistentDataPath/device-id (a fresh data folder is a fresh device)
//   HasQuit              true once Application.Quit has ended the loop
//   OpenedURLs           the URLs given to Application.OpenURL, in order (cleared by Reset)
//   Touches              the fingers on the screen (Input.touchCount / GetTouch); none unless a test puts
//                        one there (cleared by Reset)
//   ConsoleLog           true (default): Debug.Log* write to stdout/stderr (Application.logMessageReceived
//                        is raised either way)
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        static readonly Stopwatch s_Clock = Stopwatch.StartNew();
        static double s_ClockStart;
        static double s_LastFrameClock;
        static bool s_QuitRequested;
        static bool s_InFrame;
        static string s_DataPath;
        static string s_ResourcesPath;
        static string s_DeviceId;

        public static float FrameStep { get; set; } = 1f / 60f;
        public static bool RealTime { get; set; }
        public static bool WaitForWebRequests { get; set; } = true;
        public static TimeSpan WebRequestTimeout { get; set; } = TimeSpan.FromSeconds(30);
        public static RuntimePlatform Platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static int ScreenWidth { get; set; } = 1920;
        public static int ScreenHeight { get; set; } = 1080;
        public static bool HasQuit { get; private set; }
        public static bool ConsoleLog { get; set; } = true;
        public static readonly List<string> OpenedURLs = new List<string>();
        public static readonly List<Touch> Touches = new List<Touch>();

        public static string PersistentDataPath
        {
            get
            {
                if (s_DataPath == null)
                {
                    string env = Environment.GetEnvironmentVariable("DORVERO_DATA_DIR");
                    s_DataPath = !string.IsNullOrEmpty(env) ? env : Path.Combine(Path.GetTempPath(), "DorveRo");
                }
                Directory.CreateDirectory(s_DataPath);
                return s_DataPath;
            }
            set
            {
                s_DataPath = value;
                s_DeviceId = null;
                PlayerPrefs.Unload();
            }
        }

        public static string ResourcesPath
        {
            get
            {
                if (s_ResourcesPath == null)
                {
                    string env = Environment.GetEnvironmentVariable("DORVERO_RESOURCES_DIR");
                    s_ResourcesPath = Path.GetFullPath(!string.IsNullOrEmpty(env) ? env : "Resources");
                }
                return s_ResourcesPath;
            }
            set { s_ResourcesPath = value == null ? null : Path.GetFullPath(value); }
        }

        public static string DeviceId
        {
            get
            {
                if (s_DeviceId != null) return s_DeviceId;
                string env = Environment.GetEnvironmentVariable("DORVERO_DEVICE_ID");
                if (!string.IsNullOrEmpty(env)) return s_DeviceId = env;
                string file = Path.Combine(PersistentDataPath, "device-id");
                if (File.Exists(file)) s_DeviceId = File.ReadAllText(file).Trim();
                if (string.IsNullOrEmpty(s_DeviceId))
                {
                    s_DeviceId = Guid.NewGuid().ToString("N");
                    File.WriteAllText(file, s_DeviceId);
                }
                return s_DeviceId;
            }
            set { s_DeviceId = value; }
        }

        internal static float Realtime()
        {
            if (RealTime) return (float)(s_Clock.Elapsed.TotalSeconds - s_ClockStart);
            return Time.s_Realtime;
        }

        internal static void RequestQuit() { s_QuitRequested = true; }

        public static void RunFrame()
        {
            if (HasQuit) return;
            if (s_QuitRequested && !s_InFrame) { DoQuit(); return; }
            if (s_InFrame) throw new InvalidOperationException("PlayerLoop.RunFrame called from inside a frame");
            s_InFrame = true;
            try
            {
                if (!RealTime && WaitForWebRequests) WebRequests.WaitAll(WebRequestTimeout);
                AdvanceTime();
                Engine.RunStarts();
                Engine.FlushDestroy();
                Engine.RunUpdates("Update");
                Engine.FlushDestroy();
                Scheduler.RunInvokes();
                Scheduler.Resume(false);
                Engine.FlushDestroy();
                Engine.RunUpdates("LateUpdate");
                Engine.FlushDestroy();
                Scheduler.Resume(true);
                Engine.FlushDestroy();
            }
            finally
            {
                s_InFrame = false;
            }
            if (s_QuitRequested) DoQuit();
            else if (RealTime) Pace();
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count && !HasQuit; i++) RunFrame();
        }

        public static bool RunUntil(Func<bool> condition, int maxFrames = 100000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                if (HasQuit) return false;
                RunFrame();
            }
            return condition();
        }

        public static void RunFor(float seconds)
        {
            float end = Time.s_UnscaledTime + seconds;
            while (Time.s_UnscaledTime < end && !HasQuit) RunFrame();
        }

        public static bool RunUntilQuit(int maxFrames = int.MaxValue)
        {
            for (int i = 0; i < maxFrames && !HasQuit; i++) RunFrame();
            return HasQuit;
        }

        static readonly Dictionary<string, Object> s_Resources = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        public static void AddResource(string path, Object asset)
        {
            GameObject go = asset as GameObject;
            if (go != null && !go.m_IsAsset && go.transform.parent == null) Engine.MakeAsset(go);
            s_Resources[path] = asset;
        }

        public static void RemoveResource(string path) { s_Resources.Remove(path); }

        internal static Object FindResource(string path)
        {
            Object asset;
            return s_Resources.TryGetValue(path, out asset) && asset ? asset : null;
        }

        public static GameObject NewPrefab(string name)
        {
            GameObject go = new GameObject(name);
            Engine.MakeAsset(go);
            return go;
        }

        public static void Reset()
        {
            Engine.Clear();
            Scheduler.Clear();
            WebRequests.Clear();
            Time.Reset();
            s_ClockStart = s_Clock.Elapsed.TotalSeconds;
            s_LastFrameClock = s_ClockStart;
            s_QuitRequested = false;
            HasQuit = false;
            PlayerPrefs.Unload();
            OpenedURLs.Clear();
            Touches.Clear();
            s_Resources.Clear();
        }

        static void AdvanceTime()
        {
            double now = s_Clock.Elapsed.TotalSeconds;
            float dt;
            if (RealTime)
            {
                dt = Time.s_FrameCount == 0 ? 0f : (float)(now - s_LastFrameClock);
                if (dt > Time.maximumDeltaTime) dt = Time.maximumDeltaTime;
            }
            else dt = FrameStep;
            s_LastFrameClock = now;
            Time.s_FrameCount++;
            Time.s_UnscaledDeltaTime = dt;
            Time.s_UnscaledTime += dt;
            Time.s_Realtime += dt;
            Time.s_DeltaTime = dt * Time.s_TimeScale;
            Time.s_Time += Time.s_DeltaTime;
        }

        static void Pace()
        {
            int fps = Application.targetFrameRate > 0 ? Application.targetFrameRate : 60;
            double wait = s_LastFrameClock + 1.0 / fps - s_Clock.Elapsed.TotalSeconds;
            if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
        }

        static void DoQuit()
        {
            s_QuitRequested = false;
            Engine.Broadcast("OnApplicationQuit", null);
            PlayerPrefs.Save();
            Engine.Clear();
            Scheduler.Clear();
            HasQuit = true;
        }
    }
}
