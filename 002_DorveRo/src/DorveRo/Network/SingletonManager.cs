using UnityEngine;
using System;

namespace DorveRo.Network
{
    class SingletonManager
    {
        /// <summary>
        /// Always creates a new container that survives scene loads; an object already named
        /// gameObjectName in the scene is treated as a leftover and throws.
        /// </summary>
        public static GameObject GetSingletonContainer(string gameObjectName)
        {
            GameObject result = GameObject.Find(gameObjectName);
            if (result != null)
            {
                throw new InvalidOperationException("There's an old SingletonManager in the scene. Delete and save scene!");
            }
            GameObject container = new GameObject(gameObjectName);
            GameObject.DontDestroyOnLoad(container);

            return container;
        }
    }
}
