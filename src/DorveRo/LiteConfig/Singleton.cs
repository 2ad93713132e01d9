using System;
using System.Diagnostics;
using UnityEngine;

namespace DorveRo.LiteConfig
{
    /// <summary>
    /// Singleton class, instantiated in scene as a GameObject managed by SingletonManager.
    /// </summary>
    public class Singleton<T>: MonoBehaviour where T: class
    {
        /// <summary>
        /// Static fields in a generic class exist once per closed type, so each T gets its own lock
        /// and its own instance.
        /// </summary>
        private static volatile object lockSync = new object();

        // instance within application
        private static T instance = null;

        // the static instance
        public static T Instance
        {
            get
            {
                // if we don't have an instance
                if (null == instance)
                {
                    // lock around creation, only 1 thread can create
                    lock (lockSync)
                    {
                        // if this is true then we are the first thread into the lock so have to make it 
                        if (null == instance)
                        {
                            Trace.TraceInformation(string.Format("Creating Singleton {0}", typeof(T).Name));
                            // Every singleton's component is added to one shared GameObject, named
                            // after the namespace of the first T requested. Later types land on
                            // that same object whatever their namespace.
                            instance = SingletonManager.GetSingletonContainer(typeof(T).Namespace).AddComponent(typeof(T)) as T;
                        }
                    }
                }
                return instance;
            }
        }

        // call this to "earmark" when the instance should be created
        public static void CreateInstance()
        {
            if (null == instance)
            {
                // Forces the getter to run, so the component is added now rather than on first
                // use.
                instance = Instance;
            }
        }
    }

    /// <summary>
    /// Singleton class, instantiated in scene as a GameObject managed by SingletonManager.
    /// </summary>
    public class Singleton<I,T>: MonoBehaviour 
        where T:I
        where I:class
    {
        /// <summary>
        /// Keyed on the I,T pair. Singleton&lt;T&gt; keeps a separate instance even for the same T.
        /// </summary>
        private static volatile object lockSync = new object();

        // instance within application
        private static I instance = null;

        // the static instance
        public static I Instance
        {
            get
            {
                // if we don't have an instance
                if (null == instance)
                {
                    // lock around creation, only 1 thread can create
                    lock (lockSync)
                    {
                        // if this is true then we are the first thread into the lock so have to make it 
                        if (null == instance)
                        {
                            Trace.TraceInformation(string.Format("Creating Singleton {0}", typeof(T).Name));
                            // The component is added as T but stored and handed out as I.
                            instance = SingletonManager.GetSingletonContainer(typeof(T).Namespace).AddComponent(typeof(T)) as I;
                        }
                    }
                }
                return instance;
            }
        }

        // call this to "earmark" when the instance should be created
        public static void CreateInstance()
        {
            if (null == instance)
            {
                instance = Instance;
            }
        }
    }

    internal class SingletonManager
    {
        static GameObject gameObjectInstance = null;

        /// <summary>
        /// Returns the current, if any, singleton manager GameObject.
        /// 
        /// Checks first to ensure that there isn't a leftover Manager GameObject still in the scene.
        /// </summary>
        public static GameObject GetSingletonContainer(string gameObjectName)
        {
            // The scene is searched only on the first call. After that the cached object is
            // returned without looking.
            if (null == gameObjectInstance)
            {
                // A GameObject with this name that is not the cached one would be a leftover
                // container, so this throws instead of adding a second one.
                if (null != GameObject.Find(gameObjectName))
                {
                    throw new System.InvalidOperationException("There's an old SingletonManager in the scene. Delete and save scene!");
                }
                
                gameObjectInstance = new GameObject(gameObjectName);
                // Keeps the container and every singleton component on it across scene loads, so
                // the cached references stay valid.
                UnityEngine.Object.DontDestroyOnLoad(gameObjectInstance);
            }

            return gameObjectInstance;
        }
    }
}
