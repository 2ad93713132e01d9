/*
 * Lazily creates one MonoBehaviour component per type and keeps it on a single shared GameObject
 * that survives scene loads. The first read of Instance takes a lock, adds the component through
 * SingletonManager and caches it in a static field. CreateInstance only forces that first read at
 * startup. The two-parameter form adds component T but stores and returns it as interface I.
 */
using System.Diagnostics;

using UnityEngine;

namespace DorveRo.Helpshift
{
/// <summary>
/// Singleton.
/// </summary>
/// <typeparam name="T">Instance Type.</typeparam>
public class Singleton<T> : MonoBehaviour where T : class {
    /// <summary>
    /// Statics in a generic class exist once per closed type, so each T gets its own lock and
    /// cached instance.
    /// </summary>
    private static volatile object lockSync = new object();
    private static T instance = null;

    /// <summary>
    /// Gets the instance.
    /// </summary>
    /// <value>The instance.</value>
    public static T Instance {
        get {
            // Double-checked: the outer test skips the lock once the instance exists, and the
            // inner test stops a thread that waited on the lock from adding a second component.
            if (instance == null) {
                lock (lockSync) {
                    if (instance == null) {
                        Trace.TraceInformation(string.Format("Creating Singleton {0}", typeof(T).Name));
                        // The container is named after T's namespace only when this is the first
                        // singleton created; see SingletonManager.
                        instance = SingletonManager.GetSingletonContainer(typeof(T).Namespace).AddComponent(typeof(T)) as T;
                    }
                }
            }
            return instance;
        }
    }

    /// <summary>
    /// Create the instance on game startup.
    /// </summary>
    public static void CreateInstance() {
        // This sets instance.
        if (typeof(T) != null && instance == null) {
            instance = Instance;
        }
    }    
}

/// <summary>
/// Singleton.
/// </summary>
/// <typeparam name="I">Interface Type.</typeparam>
/// <typeparam name="T">Instance Type.</typeparam>
public class Singleton<I, T> : MonoBehaviour where I : class where T : I {
    private static volatile object lockSync = new object();
    private static I instance = null;

    /// <summary>
    /// Gets the instance.
    /// </summary>
    /// <value>The instance.</value>
    public static I Instance {
        get {
            if (instance == null) {
                lock (lockSync) {
                    if (instance == null) {
	                    Trace.TraceInformation(string.Format("Creating Singleton {0}", typeof(T).Name));
                        instance = SingletonManager.GetSingletonContainer(typeof(T).Namespace).AddComponent(typeof(T)) as I;
                    }
                }
            }
            return instance;
        }
    }

    /// <summary>
    /// Create the instance on game startup.
    /// </summary>
    public static void CreateInstance() {
        // This sets instance.
        if (typeof(T) != null && instance == null) {
            instance = Instance;
        }
    }   
}

class SingletonManager
{
    /// <summary>
    /// Shared by every singleton type: its name comes from the first namespace asked for, and later
    /// names are ignored.
    /// </summary>
    private static GameObject gameObjectInstance = null;

    public static GameObject GetSingletonContainer(string gameObjectName)
    {
		if (gameObjectInstance == null) {
			// Throws when no container is cached yet but a GameObject with that name already
			// exists, for example one saved into a scene.
			if(GameObject.Find (gameObjectName) != null)
			{
				throw new System.InvalidOperationException("There's an old SingletonManager in the scene. Delete and save scene!");
			}
            gameObjectInstance = new GameObject(gameObjectName);
            // Keeps the container and every singleton component on it alive across scene loads.
            Object.DontDestroyOnLoad(gameObjectInstance);
        }
        return gameObjectInstance;
    }
}
}
