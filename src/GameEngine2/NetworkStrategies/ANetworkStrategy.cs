using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using DorveRo.Network;

namespace GameEngine2.NetworkStrategies {
	/// <summary>
	/// Base for network strategies. Results are stored per request name, and NetworkController
	/// polls them with getCachedSuccess and getCachedData.
	/// </summary>
	public abstract class ANetworkStrategy : MonoBehaviour {
			//we're going to potentially read and write to this dictionary at the same time
			private Dictionary<string,GE2Transaction> dataCache = new Dictionary<string, GE2Transaction>();
			private Dictionary<string,bool> successCache = new Dictionary<string, bool>();
			
			protected ANetworkStrategy() {
				
			}

			#region Protected Methods

		protected Uri GetPath(params object[] pathComponents)
		{
			string endpointKey = GE2GameManager.GetInstance().GameModel.GameConfiguration.GameData.EndpointKey;
			string endpoint = NetworkManager.Instance.GetEndpoint (endpointKey);
			// concatenate the endpoint with all the path components
			string path = string.Join (
				"/", 
				new List<object> {endpoint}
				.Concat (pathComponents)
				.Select (obj => obj.ToString ())
				.ToArray ());

			// Relative URI made of the endpoint and each component joined by "/". For example,
			// endpoint "api" with ("spin", 3) gives "api/spin/3".
			return new Uri (path, UriKind.Relative);
		}
		#endregion
			#region Cache Read Methods
			//will be null unless when they went back the call has not be made
			public GE2Transaction getCachedData(string NetworkRequest) {
				if(dataCache.ContainsKey(NetworkRequest)) {
					return dataCache[NetworkRequest];
				}
				return null;
			}
				
			//will be false unless when they went back the call suceeded
			public bool getCachedSuccess(string NetworkRequest) {
				if(successCache.ContainsKey(NetworkRequest)) {
					return successCache[NetworkRequest];
				}
				return false;
			}

			//called before each request so a success from an earlier call is not read as this one's
			public void clearCachedSuccess(string NetworkRequest) {
				successCache.Remove(NetworkRequest);
			}
			#endregion
			
			#region Protected Methods
			protected void OnSuccess(string NetworkRequest, GE2Transaction value) {
				// A null or empty key with a non-null value is not cached, but the key is still
				// marked successful below.
				if (NetworkRequest != null && NetworkRequest != string.Empty && value != null)
			    {
					//cache the data by strategyName::RequestName so when a controller sends a call to the strategy the strategy can pass this info into the controller if its already made
					dataCache[NetworkRequest] = value;
				}
				else if (value == null)
				{
					// A successful call with a null value clears stale data, so getCachedData
					// returns null for it.
					dataCache.Remove(NetworkRequest);
				}
					
				successCache[NetworkRequest] = true;
			}
			
			/// <summary>
			/// The flag must be set before the event is dispatched, so listeners already see the
			/// failed state.
			/// </summary>
			protected void OnFailure(string NetworkRequest) {
				if(successCache.ContainsKey(NetworkRequest)) {
					successCache[NetworkRequest] = false;
				}else{
					successCache.Add(NetworkRequest,false);
				}
				//we'll want to dispatch this to the network controller after DataCaching so the strategies can refuse the call 
				GE2GameManager.GetInstance().Events.DispatchEvent(GameEvents.CoreEvents.NETWORK_REQUEST_FAILED, null);
					
				System.Diagnostics.Trace.TraceInformation("NETWORK CONTROLLER : REQUEST FAILED");
			}
			#endregion
	}
}
