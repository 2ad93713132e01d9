/*
 * Creates one component of type T, exposed through interface I, when it is first requested. The
 * component goes on a GameObject that survives scene loads. The static fields of Singleton are
 * separate for each closed <I, T> pair, so each pair has its own lock and instance.
 * SingletonManager's container is a single static shared by all of them: the first singleton
 * created names it after T's namespace, and every later singleton is added to that same object.
 */
using System.Diagnostics;
using UnityEngine;

namespace DorveRo.Social
{
    public class Singleton<I, T> : MonoBehaviour where T : I where I : class
    {
        private static volatile object lockSync = new object();
        private static I instance;
        public static I Instance
        {
            get
            {
                // Double-checked locking: the outer check skips the lock once the instance exists,
                // and the inner check stops two threads that both passed the outer check from
                // adding two components.
                if (instance == null)
                {
                    lock(lockSync)
                    {
                        if (instance == null)
                        {
                            Trace.TraceInformation(string.Format("Creating Singleton {0}", typeof(T).Name));
                            instance = SingletonManager.GetSingletonContainer(typeof(T).Namespace).AddComponent(typeof(T)) as I;
                        }
                    }
                }
                return instance;
            }
        }

        public static void CreateInstance()
        {
            // Lets callers create the singleton early, for example during startup, instead of on
            // first access; the getter does the locking.
            if (instance == null)
                instance = Instance;
        }
    }

    internal class SingletonManager
    {
        static GameObject gameObjectInstance = null;
        public static GameObject GetSingletonContainer(string gameObjectName)
        {
            if (gameObjectInstance == null)
            {
                // Only checked while no container is cached, so this throws only when an object
                // with the namespace name already exists on first use, such as one saved into the
                // scene.
                if (GameObject.Find(gameObjectName) != null)
                {
                    throw new System.InvalidOperationException("There's an old SingletonManager in the scene. Delete and save scene!");
                }
                gameObjectInstance = new GameObject(gameObjectName);
                // Keeps the container and all singleton components alive across scene loads, so
                // the cached instance references stay valid.
                Object.DontDestroyOnLoad(gameObjectInstance);
            }
            return gameObjectInstance;
        }
    }
}
