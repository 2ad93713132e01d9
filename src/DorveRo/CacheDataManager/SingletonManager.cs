using System;
using UnityEngine;

namespace DorveRo.CacheDataManager
{
    /// <summary>
    /// Own static container, separate from the analytics one; the name check throws if a scene
    /// object already has that name.
    /// </summary>
    class SingletonManager
    {
        static GameObject gameObjectInstance = null;

        public static GameObject GetSingletonContainer(string gameObjectName)
        {
            // If we don't have this game object instantiated already, do it
            if (gameObjectInstance == null)
            {
                // Make sure there isn't an old one sitting in the scene
                if (GameObject.Find(gameObjectName) != null)
                {
                    throw new InvalidOperationException("There's an old SingletonManager in the scene. Delete and save scene!");
                }

                gameObjectInstance = new GameObject(gameObjectName);
                UnityEngine.Object.DontDestroyOnLoad(gameObjectInstance);
            }

            return gameObjectInstance;
        }
    }
}
