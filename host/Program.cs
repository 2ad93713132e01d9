// The program's start: does the Unity player's part and no more. Starts the stand-in backend on 127.0.0.1
// (unless DORVERO_BASE_URL names a server), points the client's base URL setting at it, builds the scene
// (Scene.Build) and runs the engine's frame loop until the game quits or the program is stopped (Ctrl+C,
// SIGTERM: the game quits as on the player's quit, PlayerPrefs saved).
using System;
using System.IO;
using System.Runtime.InteropServices;
using GameServer;
using UnityEngine;

namespace DorveRo.Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            StandInServer server = StartServer();
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DORVERO_RESOURCES_DIR")))
                PlayerLoop.ResourcesPath = ResourcesFolder;
            System.Diagnostics.Trace.Listeners.Add(new RemoteLogListener());
            PlayerLoop.RealTime = true;
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; Application.Quit(); };
            using var stop = PosixSignalRegistration.Create(PosixSignal.SIGTERM, context => { context.Cancel = true; Application.Quit(); });
            try
            {
                Scene.Build();
                PlayerLoop.RunUntilQuit();
            }
            finally
            {
                if (server != null) server.Stop();
            }
            return 0;
        }

        /// <summary>
        /// Starts the stand-in backend (port DORVERO_SERVER_PORT, else a free one; its asset folder beside
        /// the program) and sets DORVERO_BASE_URL to it; null when DORVERO_BASE_URL already names a server.
        /// </summary>
        public static StandInServer StartServer()
        {
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DORVERO_BASE_URL"))) return null;
            int port;
            int.TryParse(Environment.GetEnvironmentVariable("DORVERO_SERVER_PORT"), out port);
            StandInServer server = NewServer(port, AssetFolder);
            // The players are kept beside the device's data, so that the next start finds a returning player.
            server.PlayersFile = Path.Combine(PlayerLoop.PersistentDataPath, "standin-players.json");
            server.Start();
            Environment.SetEnvironmentVariable("DORVERO_BASE_URL", server.BaseUrl);
            Console.WriteLine("Stand-in backend at " + server.BaseUrl);
            return server;
        }

        /// <summary>The stand-in backend as the start runs it: it offers the GameEngine2 game the build ships a definition of.</summary>
        public static StandInServer NewServer(int port, string assetFolder)
        {
            StandInServer server = new StandInServer(port, assetFolder);
            server.AddGame("GoldenLanterns", 25);   // its definition's 25 paylines, no side wager
            return server;
        }

        /// <summary>What the player build holds under Resources (the client's bundle manifest), copied beside the program.</summary>
        public static string ResourcesFolder
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        /// <summary>The stand-in backend's asset folder (lite config, asset manifest), copied beside the program.</summary>
        public static string AssetFolder
        {
            get { return Path.Combine(AppContext.BaseDirectory, "assets"); }
        }
    }
}
