/*
 * Lazily creates one component of type T, handed out as interface I, on a GameObject that survives
 * scene loads. The first read of Instance takes a lock, checks again, then adds T to the container
 * that SingletonManager returns. SingletonManager holds one static container for every singleton
 * type, so all of them share one GameObject. That GameObject is named after the namespace of
 * whichever T is requested first.
 */
namespace DorveRo.Singleton
{
    using System;
    using UnityEngine;

    /// <summary>
    /// T must be a component type, because Instance adds it to a GameObject with AddComponent.
    /// </summary>
    public class Singleton<I, T> : MonoBehaviour 
        where I : class 
        where T : I 
    {
        private static volatile object lockSync = new object();

        private static I instance = null;
        /// <summary>
        /// The second null check inside the lock lets only the first of two racing threads create
        /// the component.
        /// </summary>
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
                            System.Diagnostics.Trace.TraceInformation(string.Format("Creating Singleton {0}", typeof(T).Name));
                            instance = SingletonManager.GetSingletonContainer(typeof(T).Namespace).AddComponent(typeof(T)) as I;
                        }
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Forces creation ahead of first use; it has the same effect as reading Instance.
        /// </summary>
        public static void CreateInstance()
        {
            if (instance == null)
            {
                instance = Instance;
            }
        }
    }

    class SingletonManager
    {
        static GameObject gameObjectInstance = null;

        /// <summary>
        /// gameObjectName is used only on the first call; every later call returns the same object
        /// whatever name it passes.
        /// </summary>
        public static GameObject GetSingletonContainer(string gameObjectName)
        {
            if (gameObjectInstance == null)
            {
                // Check to make sure the object was properly removed
                if (GameObject.Find(gameObjectName) != null)
                {
                    // This check runs only while the static field is still null, so it catches a
                    // same-named object left saved in the scene.
                    throw new InvalidOperationException("There's an old SingletonManager in the scene. Delete and save scene!");
                }

                // Create the GameObject with the correct name
                gameObjectInstance = new GameObject(gameObjectName);

                // Keep the object as we switch scene
                UnityEngine.Object.DontDestroyOnLoad(gameObjectInstance);
            }

            return gameObjectInstance;
        }
    }
}
