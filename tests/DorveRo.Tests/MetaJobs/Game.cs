using System;
using System.IO;
using System.Linq;
using System.Reflection;
using DorveRo.Host;
using GameServer;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.MetaJobs
{
    /// <summary>
    /// The game started in-process as the program starts it (the host's scene against a stand-in backend of the
    /// test's own), run until the lobby. The game's singletons live in statics as in the player, which has one
    /// start a run: those still holding a component or object of an earlier test's scene are let go first.
    /// </summary>
    public sealed class Game : IDisposable
    {
        public readonly StandInServer Server;

        /// <param name="assetFolder">the backend's asset folder (lite config, manifests); the program's by default</param>
        /// <param name="before">what the backend holds before the start</param>
        /// <param name="scene">what the player build holds beside the scene (its data assets), after the scene is built</param>
        /// <param name="platform">the device from the lobby on (Linux by default; a store needs a phone's). The start
        /// itself runs as Linux: a phone's native bridge is not here.</param>
        public Game(string assetFolder = null, Action<StandInServer> before = null, RuntimePlatform platform = RuntimePlatform.LinuxPlayer, Action scene = null)
        {
            Server = new StandInServer(0, assetFolder ?? Program.AssetFolder);
            if (before != null) before(Server);
            PlayerLoop.Reset();
            PlayerLoop.PersistentDataPath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "dorvero-tests", Path.GetRandomFileName())).FullName;
            PlayerLoop.ResourcesPath = Program.ResourcesFolder;
            Fresh.DropDestroyed();
            Server.Start();
            Environment.SetEnvironmentVariable("DORVERO_BASE_URL", Server.BaseUrl);
            Scene.Build();
            if (scene != null) scene();
            Assert.True(PlayerLoop.RunUntil(() => PromoManager.GetInstance().isLoaded, 5000), "the game reached no lobby");
            PlayerLoop.RunFrames(10);
            PlayerLoop.Platform = platform;
        }

        public Player Player
        {
            get { return Assert.Single(Server.State.Players); }
        }

        /// <summary>Runs frames until the condition holds (at most 2000); false if it never does.</summary>
        public bool RunUntil(Func<bool> condition)
        {
            return PlayerLoop.RunUntil(condition, 2000);
        }

        public void Dispose()
        {
            Server.Dispose();
            Environment.SetEnvironmentVariable("DORVERO_BASE_URL", null);
            PlayerLoop.Platform = RuntimePlatform.LinuxPlayer;
            // The next test (of any helper) starts from a clean engine, without this scene's handlers on static events.
            PlayerLoop.Reset();
            Fresh.DropDestroyed();
        }
    }
}
