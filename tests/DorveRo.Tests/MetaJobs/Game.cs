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
            ForgetEarlierScene();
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
            ForgetEarlierScene();
        }

        static void ForgetEarlierScene()
        {
            ForgetDestroyedSingletons();
            // Left set by the GuiWidgetManager destroyed with the earlier scene.
            typeof(GuiWidgetManager).GetField("s_isDestroyed", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        }

        static void ForgetDestroyedSingletons()
        {
            Assembly game = typeof(Bootstrap).Assembly;
            Type[] types = game.GetTypes();
            Type[] holders = types.Where(t => t.IsGenericTypeDefinition && t.Name.StartsWith("Singleton")).ToArray();
            Type[] components = types.Where(t => !t.IsAbstract && !t.IsGenericTypeDefinition && typeof(Component).IsAssignableFrom(t)).ToArray();
            foreach (Type holder in holders)
            {
                foreach (Type component in components)
                {
                    Type[][] arguments = holder.GetGenericArguments().Length == 1
                        ? new[] { new[] { component } }
                        : component.GetInterfaces().Concat(new[] { component }).Select(i => new[] { i, component }).ToArray();
                    foreach (Type[] argument in arguments)
                    {
                        Type closed;
                        try { closed = holder.MakeGenericType(argument); }
                        catch (ArgumentException) { continue; }
                        Forget(closed);
                    }
                }
            }
            foreach (Type type in types.Where(t => !t.IsGenericTypeDefinition))
                Forget(type);
        }

        static bool OfEarlierScene(object target)
        {
            if (target == null) return false;
            if (target is Component || target is GameObject) return true;
            return target.GetType().IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute), false)
                && target.GetType().GetFields().Any(f => OfEarlierScene(f.GetValue(target) as UnityEngine.Object));
        }

        static void Forget(Type type)
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
            {
                if (field.IsLiteral || field.IsInitOnly || field.FieldType.ContainsGenericParameters) continue;
                object value;
                try { value = field.GetValue(null); }
                catch (Exception) { continue; }
                // After PlayerLoop.Reset the scene is empty: any component or object held is the earlier scene's,
                // and so is every handler of a static event that a component (or a lambda of one) added.
                if (value is Component || value is GameObject)
                    field.SetValue(null, null);
                else if (value is Delegate handlers)
                    field.SetValue(null, Delegate.Combine(handlers.GetInvocationList().Where(h => !OfEarlierScene(h.Target)).ToArray()));
            }
        }
    }
}
