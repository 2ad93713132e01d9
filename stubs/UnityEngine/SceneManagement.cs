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

        public GameObject[] GetRootGameObjects() { return Engine.Roots(m_Handle != 0); }

        public override bool Equals(object other) { return other is Scene && ((Scene)other).m_Handle == m_Handle; }
        public override int GetHashCode() { return m_Handle; }
    }

    public class SceneManager
    {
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

        public void Invoke()
        {
            foreach (UnityAction a in m_Listeners.ToArray()) a();
        }
    }
}

// The project imports these namespaces without using a type of them.
namespace UnityEngine.UI { internal static class NamespaceMarker { } }
namespace UnityEngine.Audio { internal static class NamespaceMarker { } }
