// Stand-in for Unity's engine (UnityEngine.SceneManagement, UnityEngine.Events): part of the stand-in,
// not Unity's code. One scene is loaded: the objects that are roots of the hierarchy, less those kept
// by DontDestroyOnLoad (they live in a scene of their own, as in Unity).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly int m_Handle;

        internal Scene(int handle) { m_Handle = handle; }

        public string name { get { return m_Handle == 0 ? "Main" : "DontDestroyOnLoad"; } }
        public bool isLoaded { get { return true; } }
        public int buildIndex { get { return m_Handle == 0 ? 0 : -1; } }
        public int rootCount { get { return GetRootGameObjects().Length; } }

        public GameObject[] GetRootGameObjects() { return Engine.Roots(m_Handle != 0); }

        public void GetRootGameObjects(List<GameObject> rootGameObjects)
        {
            rootGameObjects.Clear();
            rootGameObjects.AddRange(GetRootGameObjects());
        }

        public bool IsValid() { return true; }

        public static bool operator ==(Scene a, Scene b) { return a.m_Handle == b.m_Handle; }
        public static bool operator !=(Scene a, Scene b) { return a.m_Handle != b.m_Handle; }
        public override bool Equals(object other) { return other is Scene && ((Scene)other).m_Handle == m_Handle; }
        public override int GetHashCode() { return m_Handle; }
    }

    public class SceneManager
    {
        public static int sceneCount { get { return 1; } }
        public static Scene GetActiveScene() { return new Scene(0); }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> m_Listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { m_Listeners.Add(call); }
        public void RemoveListener(UnityAction call) { m_Listeners.Remove(call); }
        public void RemoveAllListeners() { m_Listeners.Clear(); }

        public void Invoke()
        {
            foreach (UnityAction a in m_Listeners.ToArray()) a();
        }
    }
}

// The project imports these namespaces without using a type of them.
namespace UnityEngine.UI { internal static class NamespaceMarker { } }
namespace UnityEngine.Audio { internal static class NamespaceMarker { } }
