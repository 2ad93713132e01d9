/*
 * Coordinates a game's start-up and stage parsing through the shared event system. Initialize
 * creates the stage controller, starts the network and wager controllers and registers the
 * handlers, and events drive everything after that. MODEL_READY hands the game configuration to
 * the stage controller. PARSE_STRATEGY_DATA and PARSE_TRANSITION_STRATEGY_DATA run the strategy
 * controller and then the sequence controller over the current stage or transition, and dispatch
 * the results. ON_DESTROY tears everything down. Initialize must run before any handler or any
 * stage getter other than getCurrentStage, since stageController stays null until then.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GameEngine2 {
	public class GameController : AController {
		/// <summary>
		/// Both parse paths reuse this instance and call Init on it before each use.
		/// </summary>
		protected StrategyController strategyController = new StrategyController();
		protected SequenceController sequenceController = new SequenceController();
		protected WagerController wagerController = new WagerController();
		private StageController stageController;
		/// <summary>
		/// Only the MODEL_READY handler sets this, and Initialize resets it; callers read it
		/// through isModelReady.
		/// </summary>
		private bool modelReady;
		
		public GameController()
		{
		}
		
		#region Event Handling Methods
		
		//EVENT HANDLERS
		private void Handle_MODEL_READY(object eventData)
		{
			System.Diagnostics.Trace.TraceInformation("GAME CONTROLLER : MODEL READY");
			modelReady = true;	
			// The configuration is assigned before parseInheritedStages is called, so the stage
			// controller has the loaded model's configuration when it parses.
			stageController.GameConfiguration = GE2GameManager.GetInstance().GameModel.GameConfiguration;
			stageController.parseInheritedStages();
			
		}
		
		private void Handle_LOAD_VIEW_ASSETS(object eventData)
		{
			System.Diagnostics.Trace.TraceInformation("GAME CONTROLLER : LOAD_VIEW_ASSETS");	
		}

		private void Handle_PARSE_STRATEGY_DATA(object eventData)
		{
			// Any payload that is not a Transform, including null, is logged and ignored.
			if(eventData is Transform) {
				Transform strategyTransform = eventData as Transform;
				ParseStrategyData(strategyTransform);
			}else{
				System.Diagnostics.Trace.TraceError("Event PARSE_STRATEGY_DATA Requires eventData in the form of a transform");
			}		
		}	
		
		private void Handle_PARSE_TRANSITION_STRATEGY_DATA(object eventData)
		{
			if(eventData is Transform) {
				Transform strategyTransform = eventData as Transform;
				ParseTransitionStrategyData(strategyTransform);
			}else{
				System.Diagnostics.Trace.TraceError("Event PARSE_TRANSITION_STRATEGY_DATA Requires eventData in the form of a transform");
			}		
		}
		
		private void Handle_ON_DESTROY(object eventData)
		{
			Destroy ();
		}
		
		#endregion
		
		#region Parse Method(s)
		/// <summary>
		/// The strategy dictionary must exist before the sequence controller is initialised,
		/// because sequence lines name strategies that are looked up in it. Listeners of
		/// PARSED_STRATEGY_DATA receive a two-item list, with the strategies at index 0 and the
		/// sequences at index 1.
		/// </summary>
		private void ParseStrategyData(Transform strategyTransform)  {
			Dictionary<string,Strategies.AViewStrategy> strategyDictionary = null;
			Dictionary<string,SequenceViewModel> sequenceDictionary = null;
			strategyController.Init (strategyTransform);
			strategyDictionary = strategyController.ProcessStrategies(GE2GameManager.GetInstance().getCurrentStage());
			sequenceController.Init (strategyDictionary);
			sequenceDictionary = sequenceController.ProcessSequences(GE2GameManager.GetInstance().getCurrentStage());
			List<object> eventList = new List<object>();
			//eventList is for pass of auxillary data that the view controller should need to process the state change 
			eventList.Add(strategyDictionary);
			eventList.Add(sequenceDictionary);
			GE2GameManager.GetInstance().Events.DispatchEvent(GameEvents.CoreEvents.PARSED_STRATEGY_DATA, eventList);
		}
		
		/// <summary>
		/// Follows the same steps as ParseStrategyData, but reads the current transition instead of
		/// the current stage and dispatches the same two-item payload on
		/// PARSED_TRANSITION_STRATEGY_DATA.
		/// </summary>
		private void ParseTransitionStrategyData(Transform strategyTransform)  {
			Dictionary<string,Strategies.AViewStrategy> strategyDictionary = null;
			Dictionary<string,SequenceViewModel> sequenceDictionary = null;
			strategyController.Init (strategyTransform);
			strategyDictionary = strategyController.ProcessStrategies(GE2GameManager.GetInstance().getCurrentTransition());
			sequenceController.Init (strategyDictionary);
			sequenceDictionary = sequenceController.ProcessSequences(GE2GameManager.GetInstance().getCurrentTransition());
			List<object> eventList = new List<object>();
			eventList.Add(strategyDictionary);
			eventList.Add(sequenceDictionary);
			GE2GameManager.GetInstance().Events.DispatchEvent(GameEvents.CoreEvents.PARSED_TRANSITION_STRATEGY_DATA, eventList);
		}
		
		#endregion
		
		#region State Configuration
		
		//Config Methods
		/***
		 * After the [GameController] has initialized all of its captives and event handlers
		 * (from its Start() magic function), its time to diverge into specific game type logic
		 * This is where you should start injecting game related sequencing ({state}_enter, {state}_leave) strategies.
		 **/
		public void Initialize(object gameState)
		{
			System.Diagnostics.Trace.TraceInformation("GAME CONTROLLER : INITIALIZE [" + GE2GameManager.GetInstance().GameName + "]" );
			// This is cleared on every Initialize, so isModelReady reports false until the next
			// MODEL_READY.
			modelReady = false;
			// Each Initialize creates a fresh StageController, and the handlers and getters below
			// use it.
			stageController = new StageController();
			stageController.Initialize();
			
			//Network Controller
			NetworkController.GetInstance().Initialize ();
			
			
			// The controllers are set up before the event handlers below are registered, so no
			// handler can run before stageController exists.
			wagerController.Initialize();
			
			//EVENT HANDLER REGISTRATIONS
			GE2GameManager.GetInstance().Events.RegisterEvent(GameEvents.CoreEvents.MODEL_READY,new GameEvents.EventDelegate(Handle_MODEL_READY));
			GE2GameManager.GetInstance().Events.RegisterEvent(GameEvents.CoreEvents.LOAD_VIEW_ASSETS,new GameEvents.EventDelegate(Handle_LOAD_VIEW_ASSETS));
			GE2GameManager.GetInstance().Events.RegisterEvent(GameEvents.CoreEvents.PARSE_STRATEGY_DATA,new GameEvents.EventDelegate(Handle_PARSE_STRATEGY_DATA));
			GE2GameManager.GetInstance().Events.RegisterEvent(GameEvents.CoreEvents.PARSE_TRANSITION_STRATEGY_DATA,new GameEvents.EventDelegate(Handle_PARSE_TRANSITION_STRATEGY_DATA));
			GE2GameManager.GetInstance().Events.RegisterEvent(GameEvents.CoreEvents.ON_DESTROY,new GameEvents.EventDelegate(Handle_ON_DESTROY));
		}
		
		public bool isModelReady()
		{
			return modelReady;
		}
		
		public override void Destroy()
		{
			stageController.Destroy();
			
			//Clean up NetworkController
			NetworkController.GetInstance ().CleanUp ();
			
			// Unregistration is skipped while the application is quitting. Otherwise the event
			// system is asked to drop this instance's registrations.
			if (!GE2GameManager.isApplicationQuitting) {
				GE2GameManager.GetInstance().Events.UnRegisterAll(this);
			}
		}
		
		public StageConfig getCurrentStage() {
			// This getter returns null before Initialize, unlike the getters below, which use
			// stageController directly.
			if (stageController != null) {
				return stageController.GetCurrentStage();
			}
			return null;
		}
		
		public StageConfig getCurrentTransition() {
			return stageController.GetCurrentTranstition();
		}
		
		public StageController getStageController() {
			return stageController;
		}
		
		public string getCurrentState() {
			return stageController.CurrentState;
		}
		
		#endregion
	}
}
