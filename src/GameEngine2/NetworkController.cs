/*
 * Runs named requests against network strategy components and reports the outcome through
 * callbacks. Initialize builds the strategy and delegate caches and creates one GameObject per
 * strategy. processRequest resolves a strategy method by name through reflection and caches it as
 * a delegate under strategy::request. It then runs that delegate as a coroutine on the strategy's
 * component and polls the strategy's success cache for up to ten seconds. A success hands the
 * strategy's cached transaction to the success callback. A failure calls the failure callback or,
 * if none was given, restarts the network session.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Reflection;
using DorveRo.Network;
using System.Diagnostics;

namespace GameEngine2 {
	public class NetworkController : Singleton<NetworkController> {
		/// <summary>
		/// This maps a strategy name to the component that Initialize attached to its own
		/// GameObject.
		/// </summary>
		protected Dictionary<string, NetworkStrategies.ANetworkStrategy> networkStrategies;
		/// <summary>
		/// This is keyed by strategy name plus "::" plus request name, and it holds only methods
		/// that were bound successfully.
		/// </summary>
		protected Dictionary<String, CachedDelegateContainer> cachedNetworkDelegates;
		private int currentAttempts;
		/// <summary>
		/// This records the outcome of the last request that actually ran. It is left unchanged
		/// when a request cannot start because its strategy or method is missing.
		/// </summary>
		public bool lastEventDidFail = false;
		
		//Constructor
		public NetworkController ()
		{
			
		}
		
		public static NetworkController GetInstance() {
			return NetworkController.Instance;
		}
		
		#region Instance Methods
		
		/// <summary>
		/// The shorter overloads pass no parameters and no callbacks, so a failure falls through to
		/// defaultFailureCondition.
		/// </summary>
		public IEnumerator processRequest(string strategyName, string requestName)
		{
			yield return (StartCoroutine (processRequest (strategyName, requestName, null, null, null)));
		}

		public IEnumerator processRequest(string strategyName, string requestName, string[] stringParams)
		{
			yield return (StartCoroutine (processRequest (strategyName, requestName, stringParams, null, null)));
		}
		
		public IEnumerator processRequest(string strategyName, string requestName, string[] stringParams, Action<GE2Transaction> successCallback, Action failureCallback)
		{
			currentAttempts++;
			CachedDelegateContainer delegateToUse = null;
			NetworkStrategies.ANetworkStrategy networkStrategy = null;
			// On a cache hit, reflection is skipped. The strategy instance is still looked up,
			// because the coroutine must be started on it.
			if (cachedNetworkDelegates.ContainsKey (strategyName + "::" + requestName)) {
				delegateToUse = cachedNetworkDelegates [strategyName + "::" + requestName];
				if (networkStrategies.ContainsKey (strategyName)) {
					networkStrategy = networkStrategies [strategyName];
				}
			} else if (networkStrategies.ContainsKey (strategyName)) {
				networkStrategy = networkStrategies [strategyName];
				MethodInfo method = networkStrategy.GetType ().GetMethod (requestName);
				if(method == null)
				{
					System.Diagnostics.Trace.TraceError("Method Refrenced in Strategy does not exist on Strategy: [" + strategyName + "::" + requestName + "]");
					yield break;
				}
				
				Type FuncType = null;
				CachedDelegateContainer cachedMethodContainer = new CachedDelegateContainer();
				// A method that does not return IEnumerator leaves FuncType null. CreateDelegate
				// then throws, the catch below logs the error, and nothing is cached.
				if (method.ReturnType == typeof(IEnumerator)) {
					// Any method with parameters is bound as Func<string[],IEnumerator>. If its
					// real signature differs, the bind throws and the error is logged.
					if(method.GetParameters().Length > 0)
					{
						FuncType = typeof(Func<string[],IEnumerator>);
						cachedMethodContainer.hasParams = true;
					}
					else
					{
						FuncType = typeof(Func<IEnumerator>);
						cachedMethodContainer.hasParams = false;
					}
				}
				
				try{
					// Passing true makes a failed bind throw instead of returning null, which the
					// catch turns into a log entry.
					cachedMethodContainer.cachedDelegateInstance = Delegate.CreateDelegate(FuncType, networkStrategy, method, true);
				}catch(Exception e)
				{
					System.Diagnostics.Trace.TraceError("Method: [" + strategyName + "::" + requestName + "] Cound not be bound. Exception: " + e.Message);
				}
				
				// Only successful binds are cached, so a method that failed is looked up again on
				// every call.
				if(cachedMethodContainer.cachedDelegateInstance != null)
				{
					cachedNetworkDelegates[strategyName + "::" + requestName] = cachedMethodContainer;
					delegateToUse = cachedMethodContainer;
				}
			} else {
				System.Diagnostics.Trace.TraceError("Could not find network strategy by name [" + strategyName + "] in networkStrategies list, have you added this network strategy in your JSON file?");
			}
			
			// If either the strategy or the delegate is missing, no coroutine runs and neither
			// callback is invoked.
			if(delegateToUse != null && networkStrategy != null) { 
				if(stringParams == null) {
					// An empty array ensures that methods with parameters always receive a
					// non-null argument.
					stringParams = new string[0];
				}
				
				Coroutine co = null;
				// The success flag is cleared first, so an earlier call's success is not read as
				// this call's result.
				networkStrategy.clearCachedSuccess(requestName);
				
				if (delegateToUse.cachedDelegateInstance != null && delegateToUse.hasParams) {
					// DynamicInvoke only creates the IEnumerator. The strategy component then runs
					// it, and yielding the Coroutine waits for it to finish.
					co = networkStrategy.StartCoroutine(delegateToUse.cachedDelegateInstance.DynamicInvoke(new object[]{stringParams}) as IEnumerator);
				}else if(!delegateToUse.hasParams){
					co = networkStrategy.StartCoroutine(delegateToUse.cachedDelegateInstance.DynamicInvoke(new object[]{}) as IEnumerator);
				}
				
				if(co != null) {
					yield return co;
				}
				
				float totalTimeWaited = 0f;
				
				// The strategy may record its result after its coroutine ends, so the flag is
				// polled. getCachedSuccess returns false both when no answer has arrived and when
				// OnFailure has run, so both cases wait until the timeout.
				while(networkStrategy.getCachedSuccess(requestName) == false) {
					yield return new WaitForSeconds(0.25f);
					totalTimeWaited = totalTimeWaited + 0.25f;
					// Because 0.25 is exact in binary, the sum reaches exactly 10.0 after 40
					// waits, which ends the loop.
					if (totalTimeWaited == 10.0f) break;
				}
				
				if(networkStrategy.getCachedSuccess(requestName))
				{
					lastEventDidFail = false;
					currentAttempts = 0;
					//callback success
					if(successCallback != null) {
						// The data comes from the strategy's cache and is null when OnSuccess was
						// given a null transaction.
						successCallback(networkStrategy.getCachedData(requestName));
					}
				}
				else
				{
					lastEventDidFail = true;
					//callback failure
					if(failureCallback != null) {
						failureCallback();
					}else{
						defaultFailureCondition();
					}
				}
			}
			yield return null;
		}

		/// <summary>
		/// This runs when a request fails and the caller supplied no failure callback.
		/// </summary>
		public void defaultFailureCondition() {
			showConnectionErrorDialog ();
		}

		public void showConnectionErrorDialog() {
			NetworkManager.Instance.RestartSession ();
		}
		//callbacks for success/Failure Use Lambdas when you need to access instance data
		
		public class CachedDelegateContainer
		{
			public Delegate cachedDelegateInstance;
			public bool hasParams;
		}
		
		/// <summary>
		/// Names already present are ignored. The type must sit in the
		/// GameEngine2.NetworkStrategies namespace and derive from ANetworkStrategy. A matching
		/// type is added as a component to a new GameObject named after the strategy.
		/// </summary>
		public void addNetworkStrategy(string strategyName)
		{
			IReflectionHandler ReflectionHandler = GE2GameManager.GetInstance().ReflectionHandler;
			if(!networkStrategies.ContainsKey(strategyName))
			{
				Type concreteType = ReflectionHandler.GetType("GameEngine2.NetworkStrategies." + strategyName);
				
				if(concreteType != null)
				{
					GameObject strategyGameObject = new GameObject();
					strategyGameObject.name = strategyName;
					NetworkStrategies.ANetworkStrategy newStrategy = null;
					if(concreteType.IsSubclassOf(typeof(NetworkStrategies.ANetworkStrategy))) {
						newStrategy = (NetworkStrategies.ANetworkStrategy) strategyGameObject.AddComponent(concreteType);
						networkStrategies[strategyName] = newStrategy;
					}else{
						System.Diagnostics.Trace.TraceError("NetworkStrategy [" + strategyName + "] is not a child of type [ANetworkStrategy] - this is a required base class for all network strategies");
					}
				}else{
					System.Diagnostics.Trace.TraceError("NetworkStrategy [" + strategyName + "] has not been placed under the namespace [GameEngine2.NetworkStrategies] - this is a required namespace for all network strategies");
				}
			}
		}
				
		/// <summary>
		/// Both caches are replaced here, so this must run before processRequest.
		/// GameController.Initialize calls it.
		/// </summary>
		public void Initialize()
		{
			networkStrategies = new Dictionary<string, NetworkStrategies.ANetworkStrategy>();
			cachedNetworkDelegates = new Dictionary<string, CachedDelegateContainer>();
			
			addNetworkStrategy("MetaDataNetworkStrategy");
			addNetworkStrategy("SpinNetworkStrategy");
			addNetworkStrategy("CheatNetworkStrategy");
			addNetworkStrategy("GenericNetworkStrategy");
		}
		
		public void CleanUp()
		{
			// Each strategy's whole GameObject is destroyed, not just the component. The
			// dictionary is then emptied.
			foreach (KeyValuePair<string, NetworkStrategies.ANetworkStrategy> entry in networkStrategies)
			{
				GameObject.Destroy (entry.Value.gameObject);
			}
			networkStrategies.Clear ();
		}
		
		#endregion
	}
}
