/*
 * Drives a transition screen through a chain of engine events: loading the art prefab, asking for
 * strategy and sequence data to be parsed, building a state machine from the current transition's
 * config, and tearing it all down. Initilize must run first, because the five handlers exist only
 * once it registers them. Asset loading ends by dispatching PARSE_TRANSITION_STRATEGY_DATA. The
 * reply event carries the parsed dictionaries that build and start the state machine, and later
 * CHANGE_TRANSITION_STATE events are routed to it. The art stays parked off-screen until state
 * init completes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using GameEngine2.Strategies;
using static GameEngine2.GameEvents;
using UnityEngine;

namespace GameEngine2 {
	public class GenericTransitionView : MonoBehaviour, IView
	{
		/// <summary>
		/// Filled from the PARSED_TRANSITION_STRATEGY_DATA payload; on unload the dictionaries are
		/// cleared rather than set to null.
		/// </summary>
		protected Dictionary<string, AViewStrategy> parsedStrategies;
		protected Dictionary<string, SequenceViewModel> parsedSequences;
		
		protected StateMachine stateMachine;
		
		private GameObject artAssets;
		
		public GenericTransitionView()
		{
		}
		
		private void Handle_LOAD_TRANSITION_ASSETS(object eventData)
		{
			StartCoroutine(ProcessView());
		}
		
		private void Handle_PARSED_TRANSITION_STRATEGY_DATA(object eventData)
		{
			if (eventData is List<object>)
			{
				List<object> args = eventData as List<object>;
				ReceiveStrategyAndSequenceData(args);
				// Init runs only after BuildStates has added every configured state, since Init
				// looks up InitialState among them.
				stateMachine.Init();
			}
			else
			{
				Trace.TraceError("Event PARSED_TRANSITION_STRATEGY_DATA Requires eventData in the form of a List<object>");
			}
		}
		
		private void Handle_CHANGE_TRANSITION_STATE(object eventData)
		{
			if (eventData is string)
			{
				 // The coroutine runs on this view; the state machine ignores the event while
				 // another state is already queued.
				 StartCoroutine(stateMachine.ChangeStateOnEvent(eventData as string));
			}
			else
			{
				Trace.TraceError("Event CHANGE_TRANSITION_STATE Requires eventData in the form of a string");
			}
		}
		
		private void Handle_UNLOAD_TRANSITION_ASSETS(object eventData)
		{
			UnloadAllAssets();
		}
		
		private void Handle_TRANSITION_STATE_INIT_COMPLETE(object eventData)
		{
			// Moves the art from its off-screen parking spot, set in AddArtAssets, into view.
			ArtAssets.transform.localPosition = new Vector3(0, 0, -150f);
		}
		
		protected IEnumerator AddAssets()
		{
			string bundleToLoad = GE2GameManager.GetInstance().getCurrentTransition().MetaData.BundleToLoad;
			string prefabToLoad = GE2GameManager.GetInstance().getCurrentTransition().MetaData.PrefabToLoad;

			// A missing prefab reaches the callback as null and only logs an error; once this
			// yield finishes, strategy parsing is requested either way.
			yield return GE2GameManager.GetInstance().DownloadHandler.downloadAsset<GameObject>(prefabToLoad, bundleToLoad, delegate(GameObject prefab) {
				if (prefab != null)
				{
					AddArtAssets(prefab);
				}
				else 
				{
					Trace.TraceError("Art Asset at [" + bundleToLoad + "/" + prefabToLoad + "] Not Found for Transition");
				}
			}, false);
			
			yield return null;
			AddStrategiesAndSequences ();
		}
		
		protected void AddArtAssets (GameObject assets)
		{
			ArtAssets = GameObject.Instantiate(assets) as GameObject;
			ArtAssets.transform.parent = this.transform;
			// Parks the instance far off-screen so it stays hidden until the init-complete handler
			// moves it.
			ArtAssets.transform.localPosition = new Vector3(-50000f,-50000f,0);
		}
		
		public void Initilize()
		{
			Trace.TraceInformation("GenericTransitionView : Initialize called for GameEngine2 game.");
			GE2GameManager.GetInstance().Events.RegisterEvent(CoreEvents.CHANGE_TRANSITION_STATE, Handle_CHANGE_TRANSITION_STATE);
			GE2GameManager.GetInstance().Events.RegisterEvent(CoreEvents.LOAD_TRANSITION_ASSETS, Handle_LOAD_TRANSITION_ASSETS);
			GE2GameManager.GetInstance().Events.RegisterEvent(CoreEvents.PARSED_TRANSITION_STRATEGY_DATA, Handle_PARSED_TRANSITION_STRATEGY_DATA);
			GE2GameManager.GetInstance().Events.RegisterEvent(CoreEvents.TRANSITION_STATE_INIT_COMPLETE, Handle_TRANSITION_STATE_INIT_COMPLETE);
			GE2GameManager.GetInstance().Events.RegisterEvent(CoreEvents.UNLOAD_TRANSITION_ASSETS, Handle_UNLOAD_TRANSITION_ASSETS);
		}
		
		public IEnumerator ProcessView()
		{
			yield return StartCoroutine(AddAssets());
		}
		
		public void OnDestroy()
		{
			if (!GE2GameManager.isApplicationQuitting) {
			    GE2GameManager.GetInstance().Events.UnRegisterAll(this);
			}
		}

		public GameObject ArtAssets
		{
			get { return artAssets; }
			set { artAssets = value; }
		}
		
		#region StrategyAndSequenceMethods
		
		public void AddStrategiesAndSequences()
		{
			// The name StrategyNode lets UnloadAllAssets find and destroy this node later; its
			// transform is sent as the event payload.
			GameObject AnimatorNode = new GameObject();
			AnimatorNode.transform.parent = this.transform;
			AnimatorNode.name = "StrategyNode";
			GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.PARSE_TRANSITION_STRATEGY_DATA, AnimatorNode.transform);
		}
		
		/// <summary>
		/// Expects index 0 to hold the strategy dictionary and index 1 the sequence dictionary; a
		/// wrong type at either index yields null through the as casts.
		/// </summary>
		public void ReceiveStrategyAndSequenceData(List<object> returnList)
		{
			parsedStrategies = returnList[0] as Dictionary<string, AViewStrategy>;
			parsedSequences = returnList[1] as Dictionary<string, SequenceViewModel>;
			
			BuildStates();
		}
		
		/// <summary>
		/// Each configured state becomes a State component on a new "State Machine" child object.
		/// The metadata entry state, when set, replaces StateMachine's default InitialState.
		/// </summary>
		public void BuildStates()
		{
			GameObject gameObject = new GameObject();
			gameObject.transform.parent = this.transform;
			gameObject.name = "State Machine";
			stateMachine = gameObject.AddComponent<StateMachine>();
			
			StageConfig stageConfig = GE2GameManager.GetInstance().getCurrentTransition();
			foreach (KeyValuePair<string, StateConfig> item in stageConfig.States)
			{
				stateMachine.AddState(item.Key, item.Value, parsedSequences);
			}
			
			if (stageConfig.MetaData != null && stageConfig.MetaData.EntryState != null)
			{
				stateMachine.InitialState = stageConfig.MetaData.EntryState;
			}
		}
		
		/// <summary>
		/// Tears down in order: the state machine object, the parsed dictionaries, the strategy
		/// node and the art instance. Completion is announced only after all of these calls.
		/// </summary>
		public void UnloadAllAssets()
		{
			if (stateMachine != null && stateMachine.gameObject != null)
			{
				Destroy(stateMachine.gameObject);
				stateMachine = null;
			}
			
			if (parsedStrategies != null) parsedStrategies.Clear();
			if (parsedSequences != null) parsedSequences.Clear();
			
			Transform strategyNode = this.gameObject.transform.FindChild("StrategyNode");
			if (strategyNode != null)
			{
				Destroy(strategyNode.gameObject);
			}
			
			if (ArtAssets != null)
			{
				Destroy (ArtAssets);
				ArtAssets = null;
			}
			
			GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.UNLOAD_TRANSITION_ASSETS_COMPLETE, null);
		}
		#endregion
	}
}
