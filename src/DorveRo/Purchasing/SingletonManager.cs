/*
 * Gives the Purchasing singletons one persistent GameObject. The first call creates it under the
 * given name, and later calls return it whatever name is passed. An object with that name already
 * in the scene on the first call throws.
 */
using UnityEngine;
using System;

namespace DorveRo.Purchasing
{
	class SingletonManager
	{
		private static GameObject gameObjectInstance = null;

		public static GameObject GetSingletonContainer (string gameObjectName)
		{
			if (gameObjectInstance == null)
			{
				GameObject result = GameObject.Find(gameObjectName);
				if (result != null)
				{
					throw new InvalidOperationException("There's an old SingletonManager in the scene. Delete and save scene!");	
				}
				gameObjectInstance = new GameObject(gameObjectName);
				GameObject.DontDestroyOnLoad (gameObjectInstance);
			}
			
			return gameObjectInstance;
		}
	}
}
