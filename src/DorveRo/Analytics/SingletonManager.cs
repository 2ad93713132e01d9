using System;
using UnityEngine;

namespace DorveRo.Analytics
{
    class SingletonManager
    {
        static GameObject gameObjectInstance = null;

        /// <summary>
        /// Returns the one container object for this namespace; the name is used only on the first
        /// call, later calls return the same object whatever name is passed.
        /// </summary>
        public static GameObject GetSingletonContainer(string gameObjectName)
        {
            // If we don't have this game object instantiated already, do it
            if (gameObjectInstance == null)
            {
                // Make sure there isn't an old one sitting in the scene
                if (GameObject.Find(gameObjectName) != null)
                {
                    // Throws if a scene object already has the name, so two containers never
                    // coexist.
                    throw new InvalidOperationException("There's an old SingletonManager in the scene. Delete and save scene!");
                }

                gameObjectInstance = new GameObject(gameObjectName);
                UnityEngine.Object.DontDestroyOnLoad(gameObjectInstance);
            }

            return gameObjectInstance;
        }
    }
}
