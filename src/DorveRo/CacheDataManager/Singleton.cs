/*
 * Gives each MonoBehaviour type one lazily made instance for the cache data code. Reading
 * Instance, or calling CreateInstance, creates it on first use by adding a T component to the
 * container GameObject from this namespace's SingletonManager. That container is kept across scene
 * loads and held in a static field separate from the analytics SingletonManager's. A
 * double-checked lock guards creation, and each closed generic type has its own lock and instance.
 * Singleton<I, T> builds the concrete T but stores and returns it as I; CachedDataManager gets its
 * Instance this way. Creation throws when no container exists yet but a GameObject with its name
 * is already in the scene.
 */
using UnityEngine;
using System;
using System.Diagnostics;


namespace DorveRo.CacheDataManager
{
    public class Singleton<T> : MonoBehaviour where T : class
    {
        private static volatile object lockSync = new object();
        private static T instance = null;

        public static T Instance
        {
            get
            {
                if (Singleton<T>.instance == null)
                {
                    lock (Singleton<T>.lockSync)
                    {
                        if (Singleton<T>.instance == null)
                        {
                            Trace.TraceInformation(String.Format("Creating Singleton {0}", typeof(T).Name));

                            // HACK - Use the "DorveRo" namespace to find the name of the new GameObject (but may change to MonoBehaviour at some point)
                            Singleton<T>.instance = SingletonManager.GetSingletonContainer(typeof(T).Namespace).AddComponent(typeof(T)) as T;
                        }
                    }
                }

                return Singleton<T>.instance;
            }
        }
    
        public static void CreateInstance() 
        {
            if (Singleton<T>.instance == null)
            {
                Singleton<T>.instance = Singleton<T>.Instance;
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
                if (Singleton<I, T>.instance == null)
                {
                    lock (Singleton<I, T>.lockSync)
                    {
                        if (Singleton<I, T>.instance == null)
                        {
                            Trace.TraceInformation(String.Format("Creating Singleton {0}", typeof(T).Name));

                            // HACK - Use the "DorveRo" namespace to find the name of the new GameObject (but may change to MonoBehaviour at some point)
                            Singleton<I, T>.instance = SingletonManager.GetSingletonContainer(typeof(T).Namespace).AddComponent(typeof(T)) as I;
                        }
                    }
                }

                return Singleton<I, T>.instance;
            }
        }

        public static void CreateInstance()
        {
            if (Singleton<I, T>.instance == null)
            {
                Singleton<I, T>.instance = Singleton<I, T>.Instance;
            }
        }
    }
}
