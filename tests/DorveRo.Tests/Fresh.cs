using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace DorveRo.Tests
{
    /// <summary>
    /// A fresh player for a test: the engine stand-in's scene and clock reset, a new data folder, and the game's static
    /// instances and event handlers that point at objects of an earlier test's scene (destroyed by the reset)
    /// dropped, as a new process would have them.
    /// </summary>
    internal static class Fresh
    {
        static List<Type> holders;

        public static string Player(string name)
        {
            PlayerLoop.Reset();
            string dir = Path.Combine(Path.GetTempPath(), "dorvero-" + name + "-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            PlayerLoop.PersistentDataPath = dir;
            UnityEngine.Purchasing.FakeStore.ResetForTest();   // a fresh device's store account
            DropDestroyed();
            return dir;
        }

        /// <summary>
        /// Static references to destroyed objects (or to components on no object) go, the game's static events let go
        /// of the handlers of destroyed components (or of their lambdas), the meta events' handlers go, and what the
        /// player sets once a process is set back.
        /// </summary>
        public static void DropDestroyed()
        {
            foreach (Type type in Holders())
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsLiteral || field.IsInitOnly || field.FieldType.ContainsGenericParameters) continue;
                    object value;
                    try { value = field.GetValue(null); }
                    catch (Exception) { continue; }
                    if (value is UnityEngine.Object held && (held == null || held is Component part && part.gameObject == null))
                        field.SetValue(null, null);   // a destroyed object, or a component on none (FxManager's own, made with new)
                    else if (value is Delegate handlers)
                    {
                        Delegate[] kept = handlers.GetInvocationList().Where(h => !OfDestroyed(h.Target)).ToArray();
                        if (kept.Length != handlers.GetInvocationList().Length) field.SetValue(null, Delegate.Combine(kept));
                    }
                }
            DorveRo.MyVegas.Mobile.Meta.Events.EventController.RemoveAllEvents();
            typeof(GuiWidgetManager).GetField("s_isDestroyed", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
            typeof(DorveRo.Helpshift.HelpshiftManager).GetField("isHelpshiftInitialized", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
            foreach (TraceListener tracer in Trace.Listeners.OfType<DorveRo.UnityTraceListener.UnityTracer>().ToList())
                Trace.Listeners.Remove(tracer);
        }

        static bool OfDestroyed(object target)
        {
            if (target is UnityEngine.Object o) return o == null;
            return target != null && target.GetType().IsDefined(typeof(CompilerGeneratedAttribute), false)
                && target.GetType().GetFields().Any(f => f.GetValue(target) is UnityEngine.Object u && u == null);
        }

        /// <summary>
        /// The game's and the stand-ins' non-generic types, and the game's generic singletons closed over each
        /// MonoBehaviour that fits them.
        /// </summary>
        static IEnumerable<Type> Holders()
        {
            if (holders != null) return holders;
            Type[] types = typeof(Bootstrap).Assembly.GetTypes();
            Type[] behaviours = types.Where(t => !t.IsGenericTypeDefinition && typeof(MonoBehaviour).IsAssignableFrom(t)).ToArray();
            holders = types.Concat(typeof(Facebook.Unity.FB).Assembly.GetTypes()).Where(t => !t.ContainsGenericParameters).ToList();
            foreach (Type singleton in types.Where(t => t.IsGenericTypeDefinition && t.Name.StartsWith("Singleton`")))
                foreach (Type behaviour in behaviours)
                    foreach (Type[] args in singleton.GetGenericArguments().Length == 1
                        ? new[] { new[] { behaviour } }
                        : behaviour.GetInterfaces().Concat(new[] { behaviour }).Select(i => new[] { i, behaviour }))
                    {
                        try { holders.Add(singleton.MakeGenericType(args)); }
                        catch (ArgumentException) { }   // the constraints don't fit
                    }
            return holders;
        }
    }
}
