using UnityEngine;
using System;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

namespace GameEngine2 {
    /// Generic <see cref="https://msdn.microsoft.com/en-us/luhack4zc(v=vs.110).aspx"/> in combination with <see cref="https://msdn.microsoft.com/en-us/y9zc1tx1(v=vs.110)"/> 
    /// constraints for <see cref="https://msdn.microsoft.com/en-us/library/d5x73970.aspx"/><br/>
    /// 1) allows programmer to put requirements on the specified Type. <br/>
    /// 2) can be used to access the base type in-order to leverage static methods.
    public class Singleton<T> : MonoBehaviour where T : class {
        /// <summary>
        /// Static fields are per closed generic type, so each T has its own lock and its own
        /// instance.
        /// </summary>
        private static volatile object lockSync = new object();
        private static T instance = null;
        /// <summary>
        /// Gets the singleton instance of the MonoBehaviour Type
        /// Pattern courtesy of http://stackoverflow.com/questions/6525874/how-to-speed-up-locking-for-unity3ds-singletons/6526432#6526432
        /// </summary>
        /// <value>The instance.</value>
        /// Other implementations either do not use attributes from Collections.Concurrent, or do not follow traditional singleton pattern. 
        public static T Instance {
            get {
                //double-checked locking
                if (Singleton<T>.instance == null) {
                    // The outer check avoids taking the lock once the instance exists. This inner
                    // check stops two threads that both passed the outer check from adding two
                    // components.
                    lock (Singleton<T>.lockSync) {
                        if (Singleton<T>.instance == null) {
                            Trace.TraceInformation(string.Format("Creating Singleton {0}", typeof(T).Name));
                            // The component goes onto the one shared container from
                            // SingletonManager. The namespace is only used as the container's name
                            // on the very first call.
                            Singleton<T>.instance = SingletonManager.GetSingletonContainer(typeof(T).Namespace).AddComponent(typeof(T)) as T;
                        }
                    }
                }
                return Singleton<T>.instance;
            }
        }

        /// <summary>
        /// Forces creation up front instead of on first access to Instance.
        /// </summary>
        public static void CreateInstance() {
            if (Singleton<T>.instance == null) {
                Singleton<T>.instance = Singleton<T>.Instance;
            }
        }
    }

    /// <summary>
    /// A generic Mono Singleton if you need to apply more then than one Interface for GetComponent<>() calls, use this
    /// Note: This instance stores a reference to your object created via AddComponent
    /// Note: Passing  multiple interfaces is not supported, you can do so off of the interface, such as ISingleton.Instance as IBaseInterfaceName
    /// </summary> 
    /// <typeparam name="I">Type containg the requested functionality</typeparam>
    /// <typeparam name="T">Type used to instantiate a non-null object</typeparam>
    public class Singleton<I,T> : MonoBehaviour where I : class where T : I {
        private static volatile object lockSync = new object();
        private static I instance = null;

        public static I Instance {
            get {
                // double-checked locking
                if (Singleton<I, T>.instance == null) {
                    lock (Singleton<I, T>.lockSync) {
                        if (Singleton<I, T>.instance == null) {
                            Trace.TraceInformation(string.Format("Creating Singleton {0}", typeof(T).Name));
                            Singleton<I, T>.instance = SingletonManager.GetSingletonContainer(typeof(T).Namespace).AddComponent(typeof(T)) as I;
                        }
                    }
                }

                return Singleton<I, T>.instance;
            }
        }

        public static void CreateInstance() {
            if (Singleton<I, T>.instance == null) {
                Singleton<I, T>.instance = Singleton<I, T>.Instance;
            }
        }
    }

    /// <summary>
    /// Holds the single container GameObject that every singleton component is added to.
    /// </summary>
    internal class SingletonManager {
        private static GameObject gameObjectInstance = null;

        public static GameObject GetSingletonContainer(String gameObjectName) {
            if (gameObjectInstance == null) {
                // Refuses to start if a GameObject with that name already exists, for example one
                // saved into the scene. Otherwise singletons would be split across two objects.
                if (GameObject.Find(gameObjectName) != null) {
                    throw new InvalidOperationException("There's an old SingletonManager in the scene. Delete and save scene!");
                }

                gameObjectInstance = new GameObject(gameObjectName);
                // Keeps the container, and with it every singleton component, alive across scene
                // loads.
                UnityEngine.Object.DontDestroyOnLoad(gameObjectInstance);
            }

            return gameObjectInstance;
        }
    }
}
