using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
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
            DropDestroyed();
            return dir;
        }

        /// <summary>
        /// Static references to destroyed objects go, and the game's static events let go of the handlers of destroyed
        /// components, which the player would drop with its process.
        /// </summary>
        public static void DropDestroyed()
        {
            foreach (Type type in Holders())
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsLiteral || field.IsInitOnly) continue;
                    object value = field.GetValue(null);
                    if (value is UnityEngine.Object held && held == null)
                        field.SetValue(null, null);
                    else if (value is Delegate handlers)
                    {
                        Delegate[] kept = handlers.GetInvocationList().Where(h => !(h.Target is UnityEngine.Object o && o == null)).ToArray();
                        if (kept.Length != handlers.GetInvocationList().Length) field.SetValue(null, Delegate.Combine(kept));
                    }
                }
        }

        /// <summary>The game's non-generic types, and its generic singletons closed over each MonoBehaviour that fits them.</summary>
        static IEnumerable<Type> Holders()
        {
            if (holders != null) return holders;
            Type[] types = typeof(Bootstrap).Assembly.GetTypes();
            Type[] behaviours = types.Where(t => !t.IsGenericTypeDefinition && typeof(MonoBehaviour).IsAssignableFrom(t)).ToArray();
            holders = types.Where(t => !t.IsGenericTypeDefinition).ToList();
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
