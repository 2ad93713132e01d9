using System;
using System.Linq;
using System.Reflection;
using DorveRo.Host;
using GameServer;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.SlotJobs
{
    /// <summary>
    /// The game started in-process as the program starts it (a fresh player, a stand-in backend of the test's own,
    /// DORVERO_BASE_URL pointed at it, the host's scene) and run until the lobby.
    /// </summary>
    public sealed class SlotsLobby : IDisposable
    {
        public readonly StandInServer Server = new StandInServer(0, Program.AssetFolder);

        /// <param name="before">what the backend holds before the start</param>
        public SlotsLobby(string name, Action scenePrefabs = null, Action<StandInServer> before = null)
        {
            Fresh.Player(name);
            // Set once a process when the player quits; an earlier test's scene reset set it.
            typeof(GuiWidgetManager).GetField("s_isDestroyed", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, false);
            PlayerLoop.ResourcesPath = Program.ResourcesFolder;
            if (before != null) before(Server);
            Server.Start();
            Environment.SetEnvironmentVariable("DORVERO_BASE_URL", Server.BaseUrl);
            if (scenePrefabs != null) scenePrefabs();
            Scene.Build();
            Assert.True(PlayerLoop.RunUntil(() => PromoManager.GetInstance().isLoaded, 3000), "the start reached no lobby");
            PlayerLoop.RunFrames(5);
        }

        public Player Player
        {
            get { return Assert.Single(Server.State.Players); }
        }

        public bool RunUntil(Func<bool> condition)
        {
            return PlayerLoop.RunUntil(condition, 3000);
        }

        /// <summary>
        /// Stops the server and ends the scene; the game's static events let go of the handlers of the scene's (now
        /// destroyed) components, which the player would drop with its process, so that no later test calls them.
        /// </summary>
        public void Dispose()
        {
            Server.Dispose();
            Environment.SetEnvironmentVariable("DORVERO_BASE_URL", null);
            PlayerLoop.Reset();
            Fresh.DropDestroyed();
        }
    }
}
