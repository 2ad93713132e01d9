using UnityEngine;
using System.Diagnostics;

namespace DorveRo.Ads
{
    /// <summary>
    /// Lazily created component, one per T, added to the container GameObject of this namespace
    /// that survives scene loads.
    /// </summary>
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
                    lock (lockSync)
                    {
                        if (instance == null)
                        {
                            Trace.TraceInformation("Creating Singleton {0}", typeof(T).Name);
                            instance = SingletonManager.GetSingletonContainer(typeof(T).Namespace).AddComponent(typeof(T)) as T;
                        }
                    }
                }

                return instance;
            }
        }
    }

    /// <summary>
    /// Same as the single-type form, but the instance is created as T and exposed as interface I.
    /// </summary>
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
    }
}
