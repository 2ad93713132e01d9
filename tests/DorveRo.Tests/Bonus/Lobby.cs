using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DorveRo.Host;
using GameServer;
using UnityEngine;

namespace DorveRo.Tests.Bonus
{
    /// <summary>
    /// Starts a stand-in backend and the program's start (the host's scene) in this process, and runs the frame
    /// loop until the game is in the lobby. The game keeps its singletons in statics, which the Unity player
    /// starts afresh with each process: those still pointing at the last test's (destroyed) objects are
    /// forgotten first, as a new process would have them.
    /// </summary>
    public sealed class Lobby : IDisposable
    {
        public readonly StandInServer Server = new StandInServer(0, Program.AssetFolder);

        readonly string dataPath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "dorvero-tests", Path.GetRandomFileName())).FullName;

        public Lobby()
        {
            Clean();
            Server.Start();
            Environment.SetEnvironmentVariable("DORVERO_BASE_URL", Server.BaseUrl);
        }

        void Clean()
        {
            PlayerLoop.Reset();
            Fresh.DropDestroyed();
            PlayerLoop.PersistentDataPath = dataPath;
            PlayerLoop.ResourcesPath = Program.ResourcesFolder;
        }

        /// <summary>The game quits and starts again (same device data, same server) to the lobby.</summary>
        public Lobby Restart()
        {
            PlayerPrefs.Save();
            Clean();
            return Enter();
        }

        /// <summary>The one player the game registered.</summary>
        public Player Player { get { return Server.State.Players.Single(); } }

        /// <summary>Builds the scene and runs until the lobby step (PromoManager's callback) has run.</summary>
        public Lobby Enter()
        {
            Scene.Build();
            if (!PlayerLoop.RunUntil(() => PromoManager.GetInstance().HasInitializedOnce, 3000))
                throw new InvalidOperationException("the game did not reach the lobby");
            PlayerLoop.RunFrames(10);
            return this;
        }

        /// <summary>
        /// Runs frames until the condition holds (at most 1200 frames, 20 s of game time, and 10 s of wall time, which
        /// the bonus timers count in); false if it never does.
        /// </summary>
        public bool RunUntil(Func<bool> condition)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            for (int frame = 0; !condition(); frame++)
            {
                if (frame >= 1200 && clock.Elapsed > TimeSpan.FromSeconds(10)) return false;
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
            Fresh.DropDestroyed();
        }
    }
}
