/*
 * Lazily creates a single component of type T the first time Instance is read. The component is
 * added to the container GameObject that this namespace's SingletonManager keeps alive across
 * scene loads, and later reads return the cached reference. The two-parameter form builds the
 * concrete T but stores and exposes it as I. CreateInstance only forces that creation early.
 */
using UnityEngine;
using System.Diagnostics;

namespace DorveRo.Network
{
    public class Singleton<T> : MonoBehaviour where T : class
    {
        private static volatile object lockSync = new object();

        private static T instance = null;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    // The second null check inside the lock stops two threads that both saw null
                    // from each adding a component.
                    lock (lockSync)
                    {
                        if (instance == null)
                        {
                            Trace.TraceInformation("Creating Singleton {0}", typeof(T).Name);
                            // Every singleton of this namespace shares the one container.
                            instance = SingletonManager.GetSingletonContainer(typeof(T).Namespace).AddComponent(typeof(T)) as T;
                        }
                    }
                }

                return instance;
            }
        }

        public static void CreateInstance()
        {
            if (instance == null)
            {
                instance = Instance;
            }
        }
    }

    public class Singleton<I, T> : MonoBehaviour where I : class where T : I
    {
        private static volatile object lockSync = new object();

        private static I instance = null;

        public static I Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (lockSync)
                    {
                        if (instance == null)
                        {
                            Trace.TraceInformation("Creating Singleton {0}", typeof(T).Name);
                            instance = SingletonManager.GetSingletonContainer(typeof(T).Namespace).AddComponent(typeof(T)) as I;
                        }
                    }
                }

                return instance;
            }
        }

        public static void CreateInstance()
        {
            if (instance == null)
            {
                instance = Instance;
            }
        }
    }
}
