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
            ForgetDestroyedStatics();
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
            ForgetDestroyedStatics();
        }

        static void ForgetDestroyedStatics()
        {
            // The game's trace listener of the last start.
            foreach (System.Diagnostics.TraceListener listener in System.Diagnostics.Trace.Listeners.Cast<System.Diagnostics.TraceListener>().ToList())
                if (listener.GetType().Assembly == typeof(Bootstrap).Assembly) System.Diagnostics.Trace.Listeners.Remove(listener);
            // Left set by the GuiWidgetManager destroyed with the last scene.
            typeof(GuiWidgetManager).GetField("s_isDestroyed", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            Assembly[] assemblies = { typeof(Bootstrap).Assembly, typeof(Facebook.Unity.FB).Assembly };
            List<Type> types = assemblies.SelectMany(a => a.GetTypes()).ToList();
            List<Type> components = types.Where(t => typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters).ToList();
            var closed = types.Where(t => !t.ContainsGenericParameters).ToList();
            const BindingFlags statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (Type definition in types.Where(t => t.IsGenericTypeDefinition && t.GetFields(statics).Any(f => f.FieldType.IsGenericParameter)))
            {
                Type[] parameters = definition.GetGenericArguments();
                foreach (Type component in components)
                {
                    IEnumerable<Type[]> arguments = parameters.Length == 1
                        ? new[] { new[] { component } }
                        : parameters.Length == 2 ? component.GetInterfaces().Select(i => new[] { i, component }) : Enumerable.Empty<Type[]>();
                    foreach (Type[] a in arguments)
                    {
                        if (!Satisfies(parameters, a)) continue;
                        try { closed.Add(definition.MakeGenericType(a)); }
                        catch (ArgumentException) { }   // a constraint naming the parameter itself
                    }
                }
            }
            foreach (Type type in closed)
            {
                foreach (FieldInfo field in type.GetFields(statics))
                {
                    if (field.IsLiteral || field.IsInitOnly) continue;
                    if (!(typeof(UnityEngine.Object).IsAssignableFrom(field.FieldType) || field.FieldType.IsInterface
                          || typeof(Delegate).IsAssignableFrom(field.FieldType) || field.FieldType == typeof(object)
                          || (field.FieldType.IsClass && typeof(MonoBehaviour).IsAssignableFrom(field.FieldType)))) continue;
                    object value = field.GetValue(null);
                    if (value is UnityEngine.Object o && o == null) field.SetValue(null, null);
                    else if (value is Delegate d)
                    {
                        Delegate[] kept = d.GetInvocationList().Where(h => !(h.Target is UnityEngine.Object t && t == null)).ToArray();
                        if (kept.Length != d.GetInvocationList().Length) field.SetValue(null, Delegate.Combine(kept));
                    }
                }
            }
        }

        static bool Satisfies(Type[] parameters, Type[] arguments)
        {
            for (int i = 0; i < parameters.Length; i++)
            {
                GenericParameterAttributes attributes = parameters[i].GenericParameterAttributes;
                if ((attributes & GenericParameterAttributes.NotNullableValueTypeConstraint) != 0) return false;
                foreach (Type constraint in parameters[i].GetGenericParameterConstraints())
                {
                    if (constraint.ContainsGenericParameters) continue;
                    if (!constraint.IsAssignableFrom(arguments[i])) return false;
                }
            }
            return true;
        }
    }
}
