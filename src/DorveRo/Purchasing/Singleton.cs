/*
 * Same lazy singletons as in the network layer, but backed by Purchasing's own SingletonManager,
 * so these components live on a container kept separately from the Network one. The
 * single-parameter form exposes T directly, and the I,T form exposes the T component as I.
 */
using UnityEngine;
using System.Diagnostics;

namespace DorveRo.Purchasing
{
	public class Singleton<T> : MonoBehaviour where T : class
	{
		private static volatile object lockSync = new object();
		
		private static T instance = null;
		
		public static T Instance
		{
			get
			{	
				if (instance == null)
				{
					lock (lockSync)
					{
						if (instance == null)
						{
					    	Trace.TraceInformation("Creating Singleton {0}", typeof(T).Name);
							instance = SingletonManager.GetSingletonContainer(typeof(T).Namespace).AddComponent(typeof(T)) as T;
						}
					}
				}
				
				return instance;	
			}
		}

        /// <summary>
        /// Call this early to build the component ahead of first use; it does nothing once instance
        /// is set.
        /// </summary>
        public static void CreateInstance()
        {
			if (instance == null)
			{
				instance = Instance;
			}
        }
	}

	public class Singleton<I, T> : MonoBehaviour where I : class where T : I
	{
		private static volatile object lockSync = new object();
		
		private static I instance = null;
		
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
							Trace.TraceInformation("Creating Singleton {0}", typeof(T).Name);
							instance = SingletonManager.GetSingletonContainer(typeof(T).Namespace).AddComponent(typeof(T)) as I;
						}
					}
				}
				
				return instance;
			}
		}

        public static void CreateInstance()
        {
			if (instance == null)
			{
				instance = Instance;
			}
        }
	}
}
