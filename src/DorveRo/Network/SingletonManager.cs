using UnityEngine;
using System;

namespace DorveRo.Network
{
    class SingletonManager
    {
        private static GameObject gameObjectInstance = null;

        /// <summary>
        /// Creates the container once, surviving scene loads, and then always returns it whatever
        /// name is passed; an object already named gameObjectName in the scene on that first call
        /// is treated as a leftover and throws.
        /// </summary>
        public static GameObject GetSingletonContainer(string gameObjectName)
        {
            if (gameObjectInstance == null)
            {
                GameObject result = GameObject.Find(gameObjectName);
                if (result != null)
                {
                    throw new InvalidOperationException("There's an old SingletonManager in the scene. Delete and save scene!");
                }
                gameObjectInstance = new GameObject(gameObjectName);
                GameObject.DontDestroyOnLoad(gameObjectInstance);
            }

            return gameObjectInstance;
        }
    }
}
