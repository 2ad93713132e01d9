using System;
using System.IO;
using System.Linq;
using System.Reflection;
using DorveRo.Host;
using GameServer;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.Login
{
    /// <summary>
    /// Starts the game in-process as the program does (the host's scene, a stand-in backend of the test's own,
    /// DORVERO_BASE_URL pointed at it) and runs the frame loop until the lobby step. The player runs one start a
    /// process; statics of the game that still hold an object of an earlier test's (destroyed) scene are cleared
    /// first, so that each test's start makes its own, and the game's static events are put back as they were
    /// when the test ends.
    /// </summary>
    public sealed class LoginGame : IDisposable
    {
        public readonly StandInServer Server;

        /// <summary>The game's static events as they were before this start (restored after it).</summary>
        readonly System.Collections.Generic.Dictionary<FieldInfo, object> events;

        /// <param name="beforeFirstFrame">Runs once the scene is built, before its first frame.</param>
        public LoginGame(Action<StandInServer> beforeFirstFrame = null, string assetFolder = null)
        {
            PlayerLoop.Reset();
            PlayerLoop.PersistentDataPath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "dorvero-tests", Path.GetRandomFileName())).FullName;
            PlayerLoop.ResourcesPath = Program.ResourcesFolder;
            PlayerLoop.Platform = RuntimePlatform.LinuxPlayer;
            Fresh.DropDestroyed();
            LiteConfigAdapter.Instance = new LiteConfigAdapter();
            events = typeof(Bootstrap).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
                .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType) && !f.IsLiteral && !f.IsInitOnly)
                .ToDictionary(f => f, f => f.GetValue(null));
            Server = new StandInServer(0, assetFolder ?? Program.AssetFolder);
            Server.Start();
            Environment.SetEnvironmentVariable("DORVERO_BASE_URL", Server.BaseUrl);
            // What the login flows show, from prefabs of the player build: the view controller, the generic
            // dialog and the waiting alert.
            AddPrefab("Prefabs/Transitions/Menu/BackgroundV2", typeof(Transform));
            AddPrefab("Prefabs/Views/ViewController", typeof(ViewController));
            AddPrefab("Prefabs/Dialogs/GenericDialog", typeof(Dialog), "Body/NP-titleText:tk2dTextMesh", "Body/NP-messageText:tk2dTextMesh");
            AddPrefab("Prefabs/Alerts/WaitingAlert", typeof(WaitingAlert), "Body/NP-messageText:tk2dTextMesh");
            Scene.Build();
            if (beforeFirstFrame != null) beforeFirstFrame(Server);
        }

        public GameServer.Player Player
        {
            get { return Assert.Single(Server.State.Players); }
        }

        public bool InLobby
        {
            get { return PromoManager.GetInstance().isLoaded; }
        }

        /// <summary>Runs frames until the condition holds, at most 3000; false if it never does.</summary>
        public bool RunUntil(Func<bool> condition)
        {
            return PlayerLoop.RunUntil(condition, 3000);
        }

        public void StartToLobby()
        {
            Assert.True(RunUntil(() => InLobby), "the start reached no lobby");
            PlayerLoop.RunFrames(5);
        }

        /// <summary>
        /// Stands in for a prefab of the player build that this folder lacks: an object with the component and
        /// the children (paths from the prefab's root, each with the component named after a colon, if any)
        /// that the code looks up, served by Resources.Load at the path.
        /// </summary>
        public static GameObject AddPrefab(string resourcePath, Type component, params string[] children)
        {
            GameObject prefab = PlayerLoop.NewPrefab(resourcePath.Substring(resourcePath.LastIndexOf('/') + 1));
            if (component != typeof(Transform)) prefab.AddComponent(component);
            foreach (string child in children)
            {
                string[] parts = child.Split(':');
                Transform parent = prefab.transform;
                foreach (string name in parts[0].Split('/'))
                {
                    Transform next = parent.Find(name);
                    if (next == null)
                    {
                        next = new GameObject(name).transform;
                        next.parent = parent;
                    }
                    parent = next;
                }
                if (parts.Length > 1) parent.gameObject.AddComponent(typeof(Bootstrap).Assembly.GetType(parts[1]) ?? typeof(tk2dTextMesh).Assembly.GetType(parts[1]));
            }
            PlayerLoop.AddResource(resourcePath, prefab);
            return prefab;
        }

        /// <summary>Ends this start and lets go of what it left in the process's statics, for the tests after it.</summary>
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
