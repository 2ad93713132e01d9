// Stand-in for Unity's engine (PlayerPrefs): part of the stand-in, not Unity's code.
// Values live in memory, read at first use from PlayerLoop.PersistentDataPath/PlayerPrefs.json, and are
// written back by Save() (and on quit).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public sealed class PlayerPrefs
    {
        /// <summary>
        /// Calls from any thread are taken under this lock; Unity allows PlayerPrefs only on the
        /// main thread.
        /// </summary>
        static readonly object s_Lock = new object();
        static Dictionary<string, object> s_Values;

        static string FilePath { get { return Path.Combine(PlayerLoop.PersistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                s_Values = new Dictionary<string, object>();
                string file = FilePath;
                if (File.Exists(file))
                {
                    try
                    {
                        JObject root = JObject.Parse(File.ReadAllText(file));
                        foreach (KeyValuePair<string, JToken> p in root)
                        {
                            switch (p.Value.Type)
                            {
                                case JTokenType.Integer: s_Values[p.Key] = (int)(long)p.Value; break;
                                case JTokenType.Float: s_Values[p.Key] = (float)(double)p.Value; break;
                                default: s_Values[p.Key] = (string)p.Value; break;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning("PlayerPrefs: can't read " + file + ": " + e.Message);
                    }
                }
                return s_Values;
            }
        }

        /// <summary>Forgets the loaded values; the next use reads the file again.</summary>
        internal static void Unload()
        {
            lock (s_Lock) s_Values = null;
        }

        static void Set(string key, object value)
        {
            lock (s_Lock) Values[key] = value;
        }

        static bool TryGet(string key, out object value)
        {
            lock (s_Lock) return Values.TryGetValue(key, out value);
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? string.Empty); }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static int GetInt(string key, int defaultValue)
        {
            object v;
            return TryGet(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }

        public static float GetFloat(string key, float defaultValue)
        {
            object v;
            return TryGet(key, out v) && v is float ? (float)v : defaultValue;
        }

        public static string GetString(string key) { return GetString(key, string.Empty); }

        public static string GetString(string key, string defaultValue)
        {
            object v;
            return TryGet(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static bool HasKey(string key)
        {
            object v;
            return TryGet(key, out v);
        }

        public static void DeleteKey(string key)
        {
            lock (s_Lock) Values.Remove(key);
        }

        public static void DeleteAll()
        {
            lock (s_Lock) Values.Clear();
        }

        public static void Save()
        {
            lock (s_Lock)
            {
                if (s_Values == null) return;
                JObject root = new JObject();
                foreach (KeyValuePair<string, object> p in s_Values)
                {
                    if (p.Value is int) root[p.Key] = (int)p.Value;
                    else if (p.Value is float) root[p.Key] = new JValue((double)(float)p.Value);
                    else root[p.Key] = (string)p.Value;
                }
                string file = FilePath;
                string tmp = file + ".tmp";
                File.WriteAllText(tmp, root.ToString(Formatting.Indented));
                File.Move(tmp, file, true);
            }
        }
    }
}
