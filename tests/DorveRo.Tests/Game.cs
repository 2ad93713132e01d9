using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using DorveRo.Host;
using GameServer;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests
{
    /// <summary>
    /// The game started in-process as the program starts it: a fresh engine and data folder, a stand-in backend of
    /// the test's own, DORVERO_BASE_URL pointed at it, the host's scene, run until the lobby. The game keeps its
    /// singletons in statics, which the Unity player starts afresh with each process: those still holding an object
    /// of an earlier test's (destroyed) scene are let go first, and the game's static events are put back as they
    /// were when the test ends.
    /// </summary>
    public sealed class Game : IDisposable
    {
        public readonly StandInServer Server;

        readonly string dataPath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "dorvero-tests", Path.GetRandomFileName())).FullName;
        readonly Action scene;
        readonly RuntimePlatform platform;

        /// <summary>The game's static events as they were before this start (restored after it).</summary>
        readonly Dictionary<FieldInfo, object> events;

        /// <param name="assetFolder">the backend's asset folder (lite config, manifests); the program's by default</param>
        /// <param name="before">what the backend holds before the start</param>
        /// <param name="platform">the device (Linux by default; a store needs a phone's), from the first frame on: the
        /// scene's native bridge is the desktop one (no phone's native code here)</param>
        /// <param name="scene">what the player build holds beside the scene (its data assets), after the scene is
        /// built, before its first frame (again at a restart)</param>
        /// <param name="lobby">false: the scene is built but no frame has run (the test runs the start)</param>
        public Game(string assetFolder = null, Action<StandInServer> before = null, RuntimePlatform platform = RuntimePlatform.LinuxPlayer, Action scene = null, bool lobby = true)
        {
            this.scene = scene;
            this.platform = platform;
            UnityEngine.Purchasing.FakeStore.ResetForTest();   // a fresh device's store account (a restart keeps it)
            Clean();
            events = typeof(Bootstrap).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
                .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType) && !f.IsLiteral && !f.IsInitOnly)
                .ToDictionary(f => f, f => f.GetValue(null));
            Server = Program.NewServer(0, assetFolder ?? Program.AssetFolder);
            if (before != null) before(Server);
            Server.Start();
            Environment.SetEnvironmentVariable("DORVERO_BASE_URL", Server.BaseUrl);
            Build();
            if (lobby) ToLobby();
        }

        void Clean()
        {
            PlayerLoop.Reset();
            PlayerLoop.PersistentDataPath = dataPath;
            PlayerLoop.ResourcesPath = Program.ResourcesFolder;
            PlayerLoop.Platform = RuntimePlatform.LinuxPlayer;
            Fresh.DropDestroyed();
            LiteConfigAdapter.Instance = new LiteConfigAdapter();
        }

        void Build()
        {
            Scene.Build();
            PlayerLoop.Platform = platform;
            if (scene != null) scene();
        }

        /// <summary>The one player the game registered.</summary>
        public Player Player
        {
            get { return Assert.Single(Server.State.Players); }
        }

        public bool InLobby
        {
            get { return PromoManager.GetInstance().isLoaded; }
        }

        /// <summary>Runs the start until the lobby step (PromoManager's callback) has run.</summary>
        public void ToLobby()
        {
            Assert.True(PlayerLoop.RunUntil(() => InLobby, 5000), "the start reached no lobby");
            PlayerLoop.RunFrames(10);
        }

        /// <summary>The game quits and starts again (same device data, same server) to the lobby.</summary>
        public void Restart()
        {
            PlayerPrefs.Save();
            Clean();
            Build();
            ToLobby();
        }

        /// <summary>
        /// Runs frames until the condition holds (at most 3000 frames and 10 s of wall time, which the bonus timers
        /// count in); false if it never does.
        /// </summary>
        public bool RunUntil(Func<bool> condition)
        {
            var clock = Stopwatch.StartNew();
            for (int frame = 0; !condition(); frame++)
            {
                if (frame >= 3000 && clock.Elapsed > TimeSpan.FromSeconds(10)) return false;
                PlayerLoop.RunFrame();
            }
            return true;
        }

        /// <summary>Stops the backend and ends the game's scene, leaving no listener of it on the static events.</summary>
        public void Dispose()
        {
            Server.Dispose();
            Environment.SetEnvironmentVariable("DORVERO_BASE_URL", null);
            PlayerLoop.Reset();
            PlayerLoop.Platform = RuntimePlatform.LinuxPlayer;
            foreach (var saved in events) saved.Key.SetValue(null, saved.Value);
            Fresh.DropDestroyed();
            LiteConfigAdapter.Instance = new LiteConfigAdapter();
        }
    }
}
