// Stand-in for Unity's engine (Resources, TextAsset, AssetBundle, JsonUtility): part of the stand-in, not
// Unity's code. Resources.Load answers what PlayerLoop.AddResource registered, else reads files under
// PlayerLoop.ResourcesPath: text/data files give a TextAsset,
// .png/.jpg give a (blank) Texture2D of the image's size; anything else (prefabs, art) is missing: null, as
// Unity answers for a path it doesn't hold.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;

        public TextAsset() : this(string.Empty) { }
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? string.Empty); }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

        public byte[] bytes { get { return (byte[])m_Bytes.Clone(); } }

        public string text
        {
            get
            {
                string t = Encoding.UTF8.GetString(m_Bytes);
                return t.Length > 0 && t[0] == '\uFEFF' ? t.Substring(1) : t;
            }
        }

        public override string ToString() { return text; }
    }

    public sealed class Resources
    {
        static readonly string[] s_TextExtensions = { ".txt", ".json", ".bytes", ".xml", ".csv", ".html", ".htm", ".yaml", ".fnt" };
        static readonly string[] s_ImageExtensions = { ".png", ".jpg", ".jpeg" };

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path)) return null;
            Object added = PlayerLoop.FindResource(path);
            if (added != null)
            {
                if (systemTypeInstance.IsInstanceOfType(added)) return added;
                GameObject prefab = added as GameObject;
                if (prefab != null && typeof(Component).IsAssignableFrom(systemTypeInstance)) return prefab.GetComponent(systemTypeInstance);
                return null;
            }
            string basePath = Path.Combine(PlayerLoop.ResourcesPath, path.Replace('\\', '/'));
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
                foreach (string ext in s_TextExtensions)
                    if (File.Exists(basePath + ext))
                        return new TextAsset(File.ReadAllBytes(basePath + ext)) { name = Path.GetFileName(path) };
            if (systemTypeInstance.IsAssignableFrom(typeof(Texture2D)))
                foreach (string ext in s_ImageExtensions)
                    if (File.Exists(basePath + ext))
                    {
                        Texture2D tex = new Texture2D(2, 2) { name = Path.GetFileName(path) };
                        tex.LoadImage(File.ReadAllBytes(basePath + ext));
                        return tex;
                    }
            return null;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Only forces a .NET garbage collection and frees no asset, unlike Unity, which
            // unloads the assets that nothing references any more.
            GC.Collect();
            return new AsyncOperation();
        }
    }

    /// <summary>No asset bundles exist here: a bundle holds nothing.</summary>
    public sealed class AssetBundle : Object
    {
        public bool Contains(string name) { return false; }
        public AssetBundleRequest LoadAssetAsync(string name, Type type) { return new AssetBundleRequest(); }
        public void Unload(bool unloadAllLoadedObjects) { m_Destroyed = true; }
    }

    public sealed class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get { return null; } }
    }

    /// <summary>JSON of the public fields and [SerializeField] fields (no properties), as Unity's serializer.</summary>
    public static class JsonUtility
    {
        sealed class FieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                List<MemberInfo> members = new List<MemberInfo>();
                for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || f.IsNotSerialized) continue;
                        // Fields are chosen only by visibility and attribute, not by type, so
                        // Json.NET also writes a dictionary field here, while Unity's JsonUtility
                        // skips dictionaries.
                        if (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) members.Add(f);
                    }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = true;
                p.Writable = true;
                return p;
            }
        }

        static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        };

        public static string ToJson(object obj) { return ToJson(obj, false); }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return string.Empty;
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, s_Settings);
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            return JsonConvert.DeserializeObject(json, type, s_Settings);
        }
    }
}
