// Stand-in for Unity's engine (the player's object registry and message dispatch): part of the stand-in,
// not Unity's code. Keeps the scene's GameObjects, calls MonoBehaviour messages by name through
// reflection (public or private, declared on the class or a base class), activates/deactivates
// hierarchies, and destroys objects (Destroy at the end of the frame, DestroyImmediate at once).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        static readonly List<GameObject> s_Roots = new List<GameObject>();
        static readonly List<GameObject> s_All = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<ScriptableObject> s_Assets = new List<ScriptableObject>();
        static readonly List<KeyValuePair<Object, float>> s_PendingDestroy = new List<KeyValuePair<Object, float>>();

        // ---- registry ----
        internal static void AddGameObject(GameObject go)
        {
            s_All.Add(go);
            s_Roots.Add(go);
        }

        internal static void Register(ScriptableObject so) { s_Assets.Add(so); }

        /// <summary>Takes a GameObject out of the scene as a prefab asset (no messages, not found by Find).</summary>
        internal static void MakeAsset(GameObject go)
        {
            if (go.activeInHierarchy) Deactivate(go);
            go.m_IsAsset = true;
            s_Roots.Remove(go);
            s_All.Remove(go);
        }

        internal static void AddRoot(GameObject go) { if (!go.m_Destroyed && !s_Roots.Contains(go)) s_Roots.Add(go); }
        internal static void RemoveRoot(GameObject go) { s_Roots.Remove(go); }

        internal static GameObject[] Roots(bool dontDestroyOnLoad)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in s_Roots)
                if (!go.m_Destroyed && go.m_DontDestroyOnLoad == dontDestroyOnLoad) list.Add(go);
            return list.ToArray();
        }

        internal static GameObject[] AllGameObjects() { return s_All.ToArray(); }

        internal static List<Object> FindObjects(Type type)
        {
            List<Object> found = new List<Object>();
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                foreach (ScriptableObject so in s_Assets)
                    if (!so.m_Destroyed && type.IsInstanceOfType(so)) found.Add(so);
                return found;
            }
            foreach (GameObject go in s_All)
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) { found.Add(go); continue; }
                foreach (Component c in go.m_Components)
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) found.Add(c);
            }
            return found;
        }

        /// <summary>GameObject.Find: a name, or a path "a/b/c" (a leading '/' anchors it at a root).</summary>
        internal static GameObject FindByPath(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            bool anchored = path.StartsWith("/");
            string[] parts = path.Trim('/').Split('/');
            if (anchored)
            {
                foreach (GameObject root in s_Roots)
                {
                    if (root.m_Destroyed || root.name != parts[0]) continue;
                    Transform t = parts.Length == 1 ? root.transform : root.transform.Find(string.Join("/", parts, 1, parts.Length - 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            foreach (GameObject go in s_All)
            {
                if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
                Transform t = go.transform;
                bool match = true;
                for (int i = parts.Length - 2; i >= 0; i--)
                {
                    t = t.m_Parent;
                    if (t == null || t.name != parts[i]) { match = false; break; }
                }
                if (match) return go;
            }
            return null;
        }

        // ---- components ----
        internal static Component AddComponent(GameObject go, Type type)
        {
            if (go.m_Destroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent asking for invalid type " + type);
                return null;
            }
            if (type == typeof(Transform)) return go.transform;
            foreach (object attr in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                RequireComponent req = (RequireComponent)attr;
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (t != null && go.GetComponent(t) == null) AddComponent(go, t);
            }
            if (Attribute.IsDefined(type, typeof(DisallowMultipleComponent), true) && go.GetComponent(type) != null)
                return null;
            Component c = Create(type);
            c.m_GameObject = go;
            go.m_Components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                s_Behaviours.Add(mb);
                if (go.activeInHierarchy) Wake(mb);
            }
            return c;
        }

        internal static Component Create(Type type)
        {
            try
            {
                return (Component)Activator.CreateInstance(type, true);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        // ---- activation ----
        static void Wake(MonoBehaviour mb)
        {
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                SendMessageTo(mb, "Awake", null);
            }
            if (mb.m_Enabled && !mb.m_OnEnableCalled && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
            {
                mb.m_OnEnableCalled = true;
                SendMessageTo(mb, "OnEnable", null);
            }
        }

        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.m_Destroyed) Wake(mb);
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
                if (child.gameObject.activeInHierarchy) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_Destroyed) continue;
                Scheduler.StopAll(mb);
                if (mb.m_OnEnableCalled)
                {
                    mb.m_OnEnableCalled = false;
                    SendMessageTo(mb, "OnDisable", null);
                }
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
                if (child.gameObject.m_ActiveSelf) Deactivate(child.gameObject);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || mb.m_Destroyed || mb.m_GameObject == null || !mb.m_GameObject.activeInHierarchy) return;
            if (mb.m_Enabled) Wake(mb);
            else if (mb.m_OnEnableCalled)
            {
                mb.m_OnEnableCalled = false;
                SendMessageTo(mb, "OnDisable", null);
            }
        }

        // ---- destroy ----
        internal static void QueueDestroy(Object obj, float delay)
        {
            s_PendingDestroy.Add(new KeyValuePair<Object, float>(obj, delay > 0f ? Time.time + delay : float.NegativeInfinity));
        }

        /// <summary>Destroys what is due (Destroy without delay, or whose delay has run out).</summary>
        internal static void FlushDestroy()
        {
            if (s_PendingDestroy.Count == 0) return;
            List<KeyValuePair<Object, float>> due = new List<KeyValuePair<Object, float>>();
            for (int i = 0; i < s_PendingDestroy.Count; i++)
            {
                if (s_PendingDestroy[i].Value <= Time.time)
                {
                    due.Add(s_PendingDestroy[i]);
                    s_PendingDestroy.RemoveAt(i);
                    i--;
                }
            }
            foreach (KeyValuePair<Object, float> d in due) DestroyNow(d.Key);
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            GameObject go = obj as GameObject;
            if (go != null) { DestroyGameObject(go); return; }
            Component c = obj as Component;
            if (c != null)
            {
                if (c is Transform)
                {
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    return;
                }
                DestroyComponent(c, true);
                return;
            }
            ScriptableObject so = obj as ScriptableObject;
            if (so != null)
            {
                SendMessageTo(so, "OnDisable", null);
                SendMessageTo(so, "OnDestroy", null);
                s_Assets.Remove(so);
            }
            obj.m_Destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.activeInHierarchy) Deactivate(go);
            DestroyTree(go);
            Transform t = go.transform;
            if (t.m_Parent != null)
            {
                t.m_Parent.m_Children.Remove(t);
                t.m_Parent = null;
            }
        }

        static void DestroyTree(GameObject go)
        {
            if (go.m_Destroyed) return;
            foreach (Component c in go.m_Components.ToArray())
                if (!(c is Transform)) DestroyComponent(c, false);
            foreach (Transform child in go.transform.m_Children.ToArray())
                DestroyTree(child.gameObject);
            go.transform.m_Destroyed = true;
            go.m_Destroyed = true;
            s_All.Remove(go);
            s_Roots.Remove(go);
        }

        static void DestroyComponent(Component c, bool single)
        {
            if (c.m_Destroyed) return;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                Scheduler.StopAll(mb);
                Scheduler.CancelInvoke(mb, null);
                if (mb.m_OnEnableCalled)
                {
                    mb.m_OnEnableCalled = false;
                    SendMessageTo(mb, "OnDisable", null);
                }
                if (mb.m_Awoken) SendMessageTo(mb, "OnDestroy", null);
                s_Behaviours.Remove(mb);
            }
            c.m_Destroyed = true;
            if (c.m_GameObject != null) c.m_GameObject.m_Components.Remove(c);
        }

        /// <summary>Destroys every object and clears the scene (for tests and a fresh start).</summary>
        internal static void Clear()
        {
            // OnDisable/OnDestroy may make new objects (a singleton asked for again): a few passes.
            for (int pass = 0; pass < 5 && (s_All.Count > 0 || s_Assets.Count > 0); pass++)
            {
                foreach (GameObject root in s_Roots.ToArray()) DestroyNow(root);
                foreach (GameObject go in s_All.ToArray())
                    if (!go.transform.root.gameObject.m_IsAsset) DestroyNow(go);
                    else s_All.Remove(go);
                foreach (ScriptableObject so in s_Assets.ToArray()) DestroyNow(so);
            }
            s_All.Clear();
            s_Roots.Clear();
            s_Behaviours.Clear();
            s_Assets.Clear();
            s_PendingDestroy.Clear();
        }

        // ---- frame phases ----
        internal static void RunStarts()
        {
            for (int pass = 0; pass < 8; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                {
                    if (mb.m_Started || mb.m_Destroyed || !mb.m_Awoken || !mb.isActiveAndEnabled) continue;
                    mb.m_Started = true;
                    any = true;
                    SendMessageTo(mb, "Start", null);
                }
                if (!any) break;
            }
        }

        internal static void RunUpdates(string message)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (!mb.m_Started || mb.m_Destroyed || !mb.isActiveAndEnabled) continue;
                SendMessageTo(mb, message, null);
            }
        }

        internal static void Broadcast(string message, object arg)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Destroyed || !mb.m_Awoken) continue;
                SendMessageTo(mb, message, arg);
            }
        }

        // ---- messages by name ----
        static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> s_Methods = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

        static MethodInfo[] Methods(Type type, string name)
        {
            Dictionary<string, MethodInfo[]> byName;
            if (!s_Methods.TryGetValue(type, out byName)) s_Methods[type] = byName = new Dictionary<string, MethodInfo[]>();
            MethodInfo[] found;
            if (byName.TryGetValue(name, out found)) return found;
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
            }
            return byName[name] = list.ToArray();
        }

        /// <summary>Marks "no argument" (SendMessage(name) and the engine's plain messages).</summary>
        internal static readonly object NoArg = new object();

        /// <summary>Calls a method by name: with the argument if it takes one, else without.
        /// Returns false when the object has no such method.</summary>
        internal static bool TryInvoke(Object target, string name, object arg, bool reportMismatch, out object result)
        {
            result = null;
            MethodInfo[] methods = Methods(target.GetType(), name);
            if (methods.Length == 0) return false;
            bool hasArg = !ReferenceEquals(arg, NoArg);
            MethodInfo chosen = null;
            if (hasArg)
                foreach (MethodInfo m in methods)
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) { chosen = m; break; }
                }
            if (chosen == null)
                foreach (MethodInfo m in methods)
                    if (m.GetParameters().Length == 0) { chosen = m; break; }
            if (chosen == null)
            {
                if (!reportMismatch) return false;
                Debug.LogError("Failed to call function " + name + " of class " + target.GetType().Name + "\nCalling function " + name + " with no parameters but the function requires 1.");
                return true;
            }
            object[] args = chosen.GetParameters().Length == 1 ? new[] { arg } : null;
            try
            {
                result = chosen.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            return true;
        }

        /// <summary>An engine message (Awake, Start, Update, ...).</summary>
        internal static bool SendMessageTo(Object target, string name, object arg) { return SendMessageTo(target, name, arg ?? NoArg, false); }

        /// <summary>Calls a message; an IEnumerator result runs as a coroutine, as Unity does for Start.</summary>
        internal static bool SendMessageTo(Object target, string name, object arg, bool fromSendMessage)
        {
            object result;
            if (!TryInvoke(target, name, arg, fromSendMessage, out result)) return false;
            IEnumerator routine = result as IEnumerator;
            MonoBehaviour mb = target as MonoBehaviour;
            // Here any message whose method returns an IEnumerator runs as a coroutine, Awake and
            // Update included, unlike Unity, which does this only for Start and some event
            // messages such as the collision callbacks.
            if (routine != null && mb != null && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
                Scheduler.Start(mb, routine, null);
            return true;
        }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException() { }
        public MissingReferenceException(string message) : base(message) { }
    }

    public class MissingComponentException : Exception
    {
        public MissingComponentException() { }
        public MissingComponentException(string message) : base(message) { }
    }
}
