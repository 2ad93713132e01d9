/*
 * Runs the view side of a pick game through coroutine commands, many of which take string
 * parameters. The commands choose an evaluator by name, configure and reveal pick symbols, and
 * move between named states. Player taps arrive through OnPickSymbolSelected, which queues each
 * display position only once and dispatches a state change. GetNextPick later waits for a queued
 * pick, writes it into the writable model and has the evaluator process it. Response events from
 * the game manager's event bus go to the current evaluator, which then dispatches a state name
 * stored earlier by a setter command. SetEvaluator must run before the commands that use
 * currentEvaluator, and Init registers the event handlers.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;
using UnityEngine;
using static GameEngine2.GameEvents;
using GameEngine2.ModelStrategies;

namespace GameEngine2.Strategies
{
	public class GE2PickGameViewStrategy : AGE2PickGameViewStrategy
	{
		/// <summary>
		/// Gates only the Trace.TraceInformation calls; errors are traced whatever its value.
		/// </summary>
		protected bool debugOutput = false;
		protected List<AGE2PickGameEvalStrategy> evalStrategies;
		/// <summary>
		/// Chosen by SetEvaluator from evalStrategies by name. It stays null until then, or when no
		/// name matches, and in that case most commands do nothing or trace an error.
		/// </summary>
		protected IGE2PickGameEvalStrategy currentEvaluator = null;
		protected AGE2PickSymbolManager pickSymbolManager;
		/// <summary>
		/// Display positions that were tapped but not yet taken by GetNextPick, kept in tap order.
		/// </summary>
		private List<QueuedPick> queuedPicks = new List<QueuedPick>();
		/// <summary>
		/// Picks already handed out by GetNextPick. They are kept so that OnPickSymbolSelected
		/// ignores a later tap on the same position. DoInit replaces both lists.
		/// </summary>
		private List<QueuedPick> exaustedQueuedPicks = new List<QueuedPick>();
		/// <summary>
		/// State names sent with CoreEvents.CHANGE_STATE. Each is empty until its setter runs, and
		/// an empty name is still dispatched as it is.
		/// </summary>
		protected string stateTransitionNameOnWaitForPickComplete = string.Empty;
		protected string stateTransitionNameOnPickResponseReceivedComplete = string.Empty;
		protected string stateTransitionOnGameOverResponse = string.Empty;
		
		public GE2PickGameViewStrategy()
		{
		}

		public bool DebugOutput
		{
			get { return this.debugOutput; }
			set { this.debugOutput = value; }
		}
	
		protected virtual void DoStart()
		{

		}
		/// <summary>
		/// Unity message methods, which forward to the virtual Do* hooks so that a subclass can
		/// extend them.
		/// </summary>
		private void Start()
		{
			DoStart();
		}

		/// <summary>
		/// The null check lets teardown go ahead when no game manager instance exists.
		/// </summary>
		protected virtual void DoOnDestroy()
		{
			if(GE2GameManager.GetInstance() != null)
			{
				GE2GameManager.GetInstance().Events.UnRegisterAll(this);
			}
		}
		
		private void OnDestroy()
		{
			DoOnDestroy();
		}

		/// <summary>
		/// EvalStrategies reference. ALL usage of model helper should take place in the eval strategy...
		/// </summary>
		/// <value>The eval strategies.</value>
		public override List<AGE2PickGameEvalStrategy> EvalStrategies
		{
			get { return this.evalStrategies; }
			set { this.evalStrategies = value; }
		}

		public virtual AGE2PickSymbolManager PickSymbolManager
		{
			get { return this.pickSymbolManager; }
			set { this.pickSymbolManager = value; }
		}
	
		/// <summary>
		/// Drops every registration this object already holds before adding its handlers, so a
		/// repeated Init leaves one set of handlers.
		/// </summary>
		protected virtual void DoInit()
		{
			GE2GameManager.GetInstance().Events.UnRegisterAll(this);
			GE2GameManager.GetInstance().Events.RegisterEvent(CoreEvents.ON_DESTROY, Handle_ON_DESTROY);
			GE2GameManager.GetInstance().Events.RegisterEvent("GE2PickGameGameOverResponseReceived", Handle_GE2PICKGAMEVENT_GAME_OVER_REPSONSE_RECEIVED);
			GE2GameManager.GetInstance().Events.RegisterEvent("GE2PickGamePickResponseReceived", Handle_GE2PICKGAMEVENT_PICK_REPSONSE_RECEIVED);
			
			// Every eval strategy is initialised, not only the one SetEvaluator later picks. A
			// missing list is traced, not thrown.
			if(this.EvalStrategies != null)
			{
				foreach(IGE2PickGameEvalStrategy evalStrategy in this.EvalStrategies)
				{
					evalStrategy.Init();
				}
			}
			else
			{
				Trace.TraceError("GE2PickGameViewStrategy.Init:  No EvalStrategies configured.");
			}
	
			// The is test fails both for null and for a manager that lacks the interface, and both
			// cases are reported as not configured.
			if(this.PickSymbolManager is IGE2PickSymbolManager)
			{
				(this.PickSymbolManager as IGE2PickSymbolManager).Init();
			}
			else
			{
				Trace.TraceError("GE2PickGameViewStrategy.Init:  No PickSymbolManager configured.");
			}
	
			// Fresh lists drop the picks queued or exhausted earlier, so every position can be
			// picked again.
			this.queuedPicks = new List<QueuedPick>();
			this.exaustedQueuedPicks = new List<QueuedPick>();
		}
	
		/// <summary>
		/// Like the other commands, runs its synchronous work on the first MoveNext and then yields
		/// one frame.
		/// </summary>
		public override IEnumerator Init()
		{
			DoInit();
			yield return null;
		}
		
		/// <summary>
		/// Resets only the current evaluator; the pick queues stay as they are until the next Init.
		/// </summary>
		protected virtual void DoReset()
		{
			if(currentEvaluator != null)
			{
				currentEvaluator.ResetEvaluator();
			}
		}
	
		public override IEnumerator Reset()
		{
			DoReset();
			yield return null;
		}
		
		/// <summary>
		/// Uses only the first parameter. The call is ignored when the array is empty or no
		/// evaluator has been chosen.
		/// </summary>
		public override IEnumerator SetNetworkStrategy(string[] stringParams)
		{
			if(currentEvaluator != null && stringParams.Length > 0)
			{
				currentEvaluator.SetNetworkStrategy(stringParams[0]);
			}
			
			yield return null;
		}

		/// <summary>
		/// Compares stringParams[0] with the name of each strategy, cast to
		/// AGE2PickGameEvalStrategy, and the first match wins. currentEvaluator is cleared before
		/// the search, so an unknown name leaves no evaluator rather than the previous one. An
		/// empty array or a null EvalStrategies keeps the previous evaluator.
		/// </summary>
		public override IEnumerator SetEvaluator(string[] stringParams)
		{
			if(stringParams.Length > 0)
			{
				if(this.DebugOutput)
				{
					Trace.TraceInformation("GE2PickGameViewStrategy.SetEvaluator: " + stringParams[0]);
				}
	
				if(this.EvalStrategies != null)
				{
					currentEvaluator = null;
					foreach(IGE2PickGameEvalStrategy evaluatorStrategy in this.EvalStrategies)
					{
						if((evaluatorStrategy as AGE2PickGameEvalStrategy).name == stringParams[0])
						{
							currentEvaluator = evaluatorStrategy;
							break;
						} 
					}
				}
			}
			
			yield return null;
		}

		/// <summary>
		/// Does nothing until SetEvaluator has chosen an evaluator.
		/// </summary>
		public override IEnumerator InitEvaluator()
		{
			if(currentEvaluator != null)
			{
				currentEvaluator.InitFromGameModel();
			}

			yield return null;
		}
		
		/// <summary>
		/// The flag comes from GetBooleanParameter, so "true" in any letter case turns it on and
		/// any other text turns it off.
		/// </summary>
		public override IEnumerator SetSynchronousMessaging(string[] stringParams)
		{
			if(stringParams.Length > 0)
			{
				if(this.DebugOutput)
				{
					Trace.TraceInformation("GE2PickGameViewStrategy.SetSynchronousMessaging: " + stringParams[0]);
				}
				
				if(currentEvaluator != null)
				{
					bool isSynchronous = GetBooleanParameter(stringParams);
					currentEvaluator.SetSynchronousMessaging(isSynchronous);
				}
			}
			
			yield return null;
		}
		
		/// <summary>
		/// Same parameter handling as SetSynchronousMessaging: only "true", in any case, enables
		/// building the local game state.
		/// </summary>
		public override IEnumerator SetBuildLocalGameState(string[] stringParams)
		{
			if(stringParams.Length > 0)
			{
				if(this.DebugOutput)
				{
					Trace.TraceInformation("GE2PickGameViewStrategy.SetBuildLocalGameState: " + stringParams[0]);
				}
				
				if(currentEvaluator != null)
				{
					bool buildLocalGameState = GetBooleanParameter(stringParams);
					currentEvaluator.SetBuildLocalGameState(buildLocalGameState);
				}
			}
			
			yield return null;
		}
		
		/// <summary>
		/// Case-insensitive match on "true". For example, ["TRUE"] gives true, while ["yes"], null
		/// or an index past the end gives false.
		/// </summary>
		protected bool GetBooleanParameter(string[] stringParams, int index = 0)
		{
			if(stringParams != null && stringParams.Length > 0 && index < stringParams.Length)
			{
				return (stringParams[index].ToLower() == "true");
			}
			
			return false;
		}

		protected virtual void GetWaitParameters(string[] stringParams, out float waitBeforeReveal, out float waitAfterReveal)
		{
			// Missing parameters leave a wait of 0. For example, ["0.5"] gives 0.5 before the
			// reveal and 0 after, and ["0.5","1"] gives 0.5 and 1. Convert.ToSingle uses the
			// invariant culture and throws FormatException on text that is not a number.
			waitBeforeReveal = 0.0f;
			waitAfterReveal = 0.0f;
			if(stringParams != null)
			{
				if(stringParams.Length > 0)
				{
					waitBeforeReveal = Convert.ToSingle(stringParams[0], System.Globalization.CultureInfo.InvariantCulture);
				}

				if(stringParams.Length > 1)
				{
					waitAfterReveal = Convert.ToSingle(stringParams[1], System.Globalization.CultureInfo.InvariantCulture);
				}
			}
		}
		
		/// <summary>
		/// Accepts the command and only yields one frame.
		/// </summary>
		public override IEnumerator SetTestMessagingEnabled(string[] stringParams)
		{
			yield return null;
		}
		
		/// <summary>
		/// Reads the pick order and display positions for the game model's current round and passes
		/// both to the symbol manager. SetEvaluator must have chosen an evaluator first, because
		/// its helper is read without a check.
		/// </summary>
		public override IEnumerator ConfigurePickSymbols()
		{
			IGE2PickGameHelperGameModel gameModelhelper = this.currentEvaluator.GetGameModelHelper();
			int currentRound = gameModelhelper.GetCurrentRound();
			int[] pickOrder = gameModelhelper.GetPickOrder(currentRound);
			int[] displayOrder = gameModelhelper.GetDisplayPositions(currentRound);
			
			if(this.PickSymbolManager is IGE2PickSymbolManager)
			{
				(this.PickSymbolManager as IGE2PickSymbolManager).ConfigurePickSymbols(pickOrder, displayOrder);
			}
			
			yield return null;
		}
	
		/// <summary>
		/// Registers OnPickSymbolSelected. UnregisterPickSymbolHandler removes the same method, so
		/// the two calls pair up.
		/// </summary>
		public override IEnumerator RegisterPickSymbolHandler()
		{
			if(this.PickSymbolManager is IGE2PickSymbolManager)
			{
				(this.PickSymbolManager as IGE2PickSymbolManager).RegisterPickSymbolHandler(OnPickSymbolSelected);
			}
			
			yield return null;
		}

		/// <summary>
		/// Picks come from the game model helper's current round and history from the writable
		/// model's current round; each helper supplies its own round number. Yielding
		/// StartCoroutine waits until the manager's reveal has finished, then one more frame
		/// follows.
		/// </summary>
		public override IEnumerator RevealSymbolsSelected(string[] stringParams)
		{
			if(PickSymbolManager != null)
			{
				IGE2PickGameHelperGameModel gameModelhelper = this.currentEvaluator.GetGameModelHelper();
				IGE2PickGameHelperWritableModel writableModelHelper = this.currentEvaluator.GetWritableModelHelper();

				float waitBeforeReveal;
				float waitAfterReveal;
				GetWaitParameters(stringParams, out waitBeforeReveal, out waitAfterReveal);
				yield return StartCoroutine(this.PickSymbolManager.RevealAllSelected(gameModelhelper.GetPicks(gameModelhelper.GetCurrentRound()), writableModelHelper.GetPickHistory(writableModelHelper.GetCurrentRound()), waitBeforeReveal, waitAfterReveal));
			}
	
			yield return null;
		}
		
		/// <summary>
		/// Same inputs and waits as RevealSymbolsSelected, passed to the manager's
		/// RevealAllNotSelected.
		/// </summary>
		public override IEnumerator RevealSymbolsNotSelected(string[] stringParams)
		{
			if(PickSymbolManager != null)
			{
				IGE2PickGameHelperGameModel gameModelhelper = this.currentEvaluator.GetGameModelHelper();
				IGE2PickGameHelperWritableModel writableModelHelper = this.currentEvaluator.GetWritableModelHelper();

				float waitBeforeReveal;
				float waitAfterReveal;
				GetWaitParameters(stringParams, out waitBeforeReveal, out waitAfterReveal);
				yield return StartCoroutine(this.PickSymbolManager.RevealAllNotSelected(gameModelhelper.GetPicks(gameModelhelper.GetCurrentRound()), writableModelHelper.GetPickHistory(writableModelHelper.GetCurrentRound()), waitBeforeReveal, waitAfterReveal));
			}
	
			yield return null;
		}

		/// <summary>
		/// Same inputs as RevealSymbolsSelected, passed to the manager's RecoverRevealAllSelected.
		/// </summary>
		public override IEnumerator RecoverRevealSymbolsSelected(string[] stringParams)
		{
			if(PickSymbolManager != null)
			{
				IGE2PickGameHelperGameModel gameModelhelper = this.currentEvaluator.GetGameModelHelper();
				IGE2PickGameHelperWritableModel writableModelHelper = this.currentEvaluator.GetWritableModelHelper();

				float waitBeforeReveal;
				float waitAfterReveal;
				GetWaitParameters(stringParams, out waitBeforeReveal, out waitAfterReveal);
				yield return StartCoroutine(this.PickSymbolManager.RecoverRevealAllSelected(gameModelhelper.GetPicks(gameModelhelper.GetCurrentRound()), writableModelHelper.GetPickHistory(writableModelHelper.GetCurrentRound()), waitBeforeReveal, waitAfterReveal));
			}
	
			yield return null;
		}
		
		/// <summary>
		/// Same inputs as RevealSymbolsNotSelected, passed to the manager's
		/// RecoverRevealAllNotSelected.
		/// </summary>
		public override IEnumerator RecoverRevealSymbolsNotSelected(string[] stringParams)
		{
			if(PickSymbolManager != null)
			{
				IGE2PickGameHelperGameModel gameModelhelper = this.currentEvaluator.GetGameModelHelper();
				IGE2PickGameHelperWritableModel writableModelHelper = this.currentEvaluator.GetWritableModelHelper();

				float waitBeforeReveal;
				float waitAfterReveal;
				GetWaitParameters(stringParams, out waitBeforeReveal, out waitAfterReveal);
				yield return StartCoroutine(this.PickSymbolManager.RecoverRevealAllNotSelected(gameModelhelper.GetPicks(gameModelhelper.GetCurrentRound()), writableModelHelper.GetPickHistory(writableModelHelper.GetCurrentRound()), waitBeforeReveal, waitAfterReveal));
			}
	
			yield return null;
		}
		
		public override IEnumerator UnregisterPickSymbolHandler()
		{
			if(this.PickSymbolManager != null)
			{
				(this.PickSymbolManager as IGE2PickSymbolManager).UnregisterPickSymbolHandler(OnPickSymbolSelected);
			}
			
			yield return null;
		}
	
		/// <summary>
		/// Stores the state dispatched both when OnPickSymbolSelected queues a pick and after
		/// GetNextPick processes one. An empty array clears it.
		/// </summary>
		public override IEnumerator SetOnWaitForPickComplete(string[] stringParams)
		{
			if(stringParams.Length > 0)
			{
				if(this.DebugOutput)
				{
					Trace.TraceInformation("GE2PickGameViewStrategy.SetOnWaitForPickComplete: " + stringParams[0]);
				}
					
				this.stateTransitionNameOnWaitForPickComplete = stringParams[0];
			}
			else
			{
				this.stateTransitionNameOnWaitForPickComplete = String.Empty;
			}
			
			yield return null;
		}

		/// <summary>
		/// Stores the state dispatched by OnPickSymbolResponseReceived after the evaluator handles
		/// a pick response.
		/// </summary>
		public override IEnumerator SetOnPickReponseComplete(string[] stringParams)
		{
			if(stringParams.Length > 0)
			{
				if(this.DebugOutput)
				{
					Trace.TraceInformation("GE2PickGameViewStrategy.SetOnPickReponseComplete: " + stringParams[0]);
				}
					
				this.stateTransitionNameOnPickResponseReceivedComplete = stringParams[0];
			}
			else
			{
				this.stateTransitionNameOnPickResponseReceivedComplete = String.Empty;
			}
			
			yield return null;
		}

		/// <summary>
		/// The game-over state is stored before the evaluator is asked. Because of that, a response
		/// handled during the EvaluateGameComplete call still dispatches the new name, and an empty
		/// array dispatches an empty name.
		/// </summary>
		public override IEnumerator EvaluateGameComplete(string[] stringParams)
		{
			this.stateTransitionOnGameOverResponse = String.Empty;
			if(stringParams.Length > 0)
			{
				this.stateTransitionOnGameOverResponse = stringParams[0];
			}

			if(this.currentEvaluator != null)
			{
				this.currentEvaluator.EvaluateGameComplete();
			}
			else
			{
				Trace.TraceError("GE2PickGameViewStrategy.EvaluateGameComplete, no configured evalutor.");
			}
			yield return null;
		}

		/// <summary>
		/// Any position already waiting or already handed to GetNextPick is ignored, so repeated
		/// taps make one pick. For a new position the method queues it, disables that symbol, plays
		/// its anticipation and dispatches the wait-for-pick state. For example, taps at 3, 3 and 5
		/// queue [3, 5], and after GetNextPick takes 3 a further tap on 3 is still ignored.
		/// </summary>
		protected virtual void OnPickSymbolSelected(string name, string tag, int displayPosition)
		{
			if(this.DebugOutput)
			{
				Trace.TraceInformation("GE2PickGameViewStrategy.OnPickSymbolSelected: " + name + ":" + tag + ":" + displayPosition);
			}
			
			if(this.queuedPicks != null)
			{
				// Neither loop breaks early, since the flag only needs to be set once by any
				// match.
				bool alreadyQueued = false;
				foreach(QueuedPick queuedPick in this.queuedPicks)
				{
					if(queuedPick.DisplayPosition == displayPosition)
					{
						alreadyQueued = true;
					}
				}

				// Check explicitly for exausted queuedPicks
				foreach(QueuedPick queuedPick in this.exaustedQueuedPicks)
				{
					if(queuedPick.DisplayPosition == displayPosition)
					{
						alreadyQueued = true;
					}
				}
				
				if(alreadyQueued == false)
				{
					this.queuedPicks.Add(new QueuedPick(name, displayPosition));
					// The symbol is looked up by display position, not by name.
					AGE2PickSymbol ps = (PickSymbolManager as IGE2PickSymbolManager).GetPickSymbol(displayPosition);
					if(ps != null)
					{
						(ps as IGE2PickSymbol).Enable(false);
						ps.RevealSymbolAnticipation();
					}
					else
					{
						Trace.TraceError("GE2PickGameViewStrategy.OnPickSymbolSelected: " + name + ":" + tag + ":" + displayPosition + ", can't disable pick symbol.");
					}

					GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.CHANGE_STATE, this.stateTransitionNameOnWaitForPickComplete);
				}
			}
		}

		/// <summary>
		/// Unregistering is skipped while GE2GameManager.isApplicationQuitting is set.
		/// </summary>
		protected void Handle_ON_DESTROY(object data)
		{
			if(!GE2GameManager.isApplicationQuitting)
			{
				GE2GameManager.GetInstance().Events.UnRegisterAll(this);
			}
		}
		
		/// <summary>
		/// The event payload is ignored by both response handlers.
		/// </summary>
		protected void Handle_GE2PICKGAMEVENT_PICK_REPSONSE_RECEIVED(object data)
		{
			OnPickSymbolResponseReceived();
		}
		
		protected void Handle_GE2PICKGAMEVENT_GAME_OVER_REPSONSE_RECEIVED(object data)
		{
			OnGameOverResponseReceived();
		}
		
		/// <summary>
		/// The state change is dispatched even when no evaluator is set, so the flow still moves on
		/// to the stored state.
		/// </summary>
		protected virtual void OnPickSymbolResponseReceived()
		{
			if(this.DebugOutput)
			{
				Trace.TraceInformation("GE2PickGameViewStrategy.OnPickSymbolResponseReceived");
			}

			if(this.currentEvaluator != null)
			{
				this.currentEvaluator.EvaluatePickResponse();
			}
			else
			{
				Trace.TraceError("GE2PickGameViewStrategy.OnPickSymbolResponseReceived, no configured evalutor.");
			}

			GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.CHANGE_STATE, this.stateTransitionNameOnPickResponseReceivedComplete);
		}

		/// <summary>
		/// Mirrors OnPickSymbolResponseReceived for the game-over response, then dispatches the
		/// state stored by EvaluateGameComplete.
		/// </summary>
		protected virtual void OnGameOverResponseReceived()
		{
			if(this.DebugOutput)
			{
				Trace.TraceInformation("GE2PickGameViewStrategy.OnGameOverResponseReceived");
			}

			if(this.currentEvaluator != null)
			{
				this.currentEvaluator.EvaluateGameCompleteResponse();
			}
			else
			{
				Trace.TraceError("GE2PickGameViewStrategy.OnPickSymbolResponseReceived, no configured evalutor.");
			}

			GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.CHANGE_STATE, this.stateTransitionOnGameOverResponse);
		}

		/// <summary>
		/// Reveals only the writable model's last pick. Its pick index selects the PickDefinition
		/// of the current round, whose PickValues go to the manager together with that index and
		/// display position. A null last pick or definition ends the coroutine with no reveal.
		/// There is no trailing frame yield, so with no evaluator or manager it ends on the first
		/// MoveNext.
		/// </summary>
		public override IEnumerator RevealLastPickSymbol(string[] stringParams)
		{
			if(this.DebugOutput)
			{
				Trace.TraceInformation("GE2PickGameViewStrategy.RevealLastPickSymbol");
			}
			
			if(this.currentEvaluator != null && PickSymbolManager != null)
			{
				float waitBeforeReveal;
				float waitAfterReveal;
				GetWaitParameters(stringParams, out waitBeforeReveal, out waitAfterReveal);
				
				IGE2PickGameHelperGameModel gameModelhelper = this.currentEvaluator.GetGameModelHelper();
				IGE2PickGameHelperWritableModel writableModelHelper = this.currentEvaluator.GetWritableModelHelper();
				PickIndexPair lastPick = writableModelHelper.GetLastPick();
				if(lastPick == null)
				{
					PSLog.LogWarning("GE2PickGameViewStrategy.RevealLastPickSymbol, Invalid pick information.");
					yield break;
				}
				int currentRound = writableModelHelper.GetCurrentRound();
				
				// PickIndex is cast to int here, and DisplayPosition is also cast when passed to
				// RevealSelected.
				PickDefinition pickDefinition = gameModelhelper.GetPickDefinition(currentRound, (int)lastPick.PickIndex);
				if(pickDefinition == null)
				{
					Trace.TraceError("GE2PickGameViewStrategy.RevealLastPickSymbol, Invalid pickDefinition for lastPick.PickIndex: " + lastPick.PickIndex);
					yield break;
				}
				
				yield return StartCoroutine(this.PickSymbolManager.RevealSelected(pickDefinition.PickValues, (int)lastPick.PickIndex, (int)lastPick.DisplayPosition, waitBeforeReveal, waitAfterReveal));
			}
		}
		
		/// <summary>
		/// Enables symbols from the pick history of the writable model's current round. An
		/// evaluator and a symbol manager must both be set.
		/// </summary>
		public override IEnumerator EnableByState()
		{
			IGE2PickGameHelperWritableModel writableModelHelper = this.currentEvaluator.GetWritableModelHelper();

			int currentRound = writableModelHelper.GetCurrentRound();
			yield return StartCoroutine(this.PickSymbolManager.EnableByState(writableModelHelper.GetPickHistory(currentRound)));
		}

		/// <summary>
		/// Passes the current round's picks and pick history to the manager. Both are indexed by
		/// the writable model's round number.
		/// </summary>
		public override IEnumerator ShowValueByState()
		{
			IGE2PickGameHelperGameModel gameModelhelper = this.currentEvaluator.GetGameModelHelper();
			IGE2PickGameHelperWritableModel writableModelHelper = this.currentEvaluator.GetWritableModelHelper();

			int currentRound = writableModelHelper.GetCurrentRound();
			yield return StartCoroutine(this.PickSymbolManager.ShowValueByState(gameModelhelper.GetPicks(currentRound), writableModelHelper.GetPickHistory(currentRound)));
		}

		/// <summary>
		/// After the evaluator updates its state, the checks run in order. If all game picks are
		/// complete, the third state is sent. If the round's picks and all rounds are complete, the
		/// third state is sent as well. If the round is complete but rounds remain, the second
		/// state is sent; otherwise the first. For example, ["Wait","NextRound","End"] with the
		/// round finished and rounds left dispatches "NextRound". Exactly one CHANGE_STATE is sent
		/// while an evaluator exists.
		/// </summary>
		public override IEnumerator EvaluatePickGameState(string[] stringParams)
		{
			if(this.DebugOutput)
			{
				Trace.TraceInformation("GE2PickGameViewStrategy.EvaluatePickGameState");
			}
			// All three parameters are read before the evaluator check, so fewer than three throws
			// IndexOutOfRangeException.
			string stateIfPicksRemaining = stringParams[0];
			string stateIfRoundsRemaining = stringParams[1];
			string stateIfNoPicksRemaining = stringParams[2];
			
			if(this.currentEvaluator != null)
			{
				this.currentEvaluator.EvaluatePickGameState();
				if(this.currentEvaluator.EvaluateGamePicksComplete())
				{
					// Evaluate Game Picks Complete
					GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.CHANGE_STATE, stateIfNoPicksRemaining);
				}
				else if(this.currentEvaluator.EvaluateRoundPicksComplete())
				{
					// Evaluate Round Picks Complete
					if(this.currentEvaluator.EvaluateRoundsComplete())
					{
						// Evaluate Rounds Complete
						GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.CHANGE_STATE, stateIfNoPicksRemaining);
					}
					else
					{
						GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.CHANGE_STATE, stateIfRoundsRemaining);
					}
				}
				else
				{
					GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.CHANGE_STATE, stateIfPicksRemaining);
				}
			}
			else
			{
				Trace.TraceError("GE2PickGameViewStrategy.EvaluatePickGameState, no configured evalutor.");
			}
			
			yield return null;
		}

		/// <summary>
		/// Asks the evaluator to advance the round; it does nothing when no evaluator is set.
		/// </summary>
		public override IEnumerator EvaluateAdvanceRound()
		{
			if(this.currentEvaluator != null)
			{
				this.currentEvaluator.EvaluateAdvanceRound();
			}

			yield return null;
		}

		/// <summary>
		/// Hands the request to the evaluator; it only traces an error when none is set.
		/// </summary>
		public override IEnumerator SendPickSymbolRequest()
		{
			if(this.DebugOutput)
			{
				Trace.TraceInformation("GE2PickGameViewStrategy.SendPickSymbolRequest");
			}
			
			if(this.currentEvaluator != null)
			{
				this.currentEvaluator.SendPickSymbolRequest();
			}
			else
			{
				Trace.TraceError("GE2PickGameViewStrategy.SendPickSymbolRequest, No evaluator configured.");
			}
			
			yield return null;
		}

		/// <summary>
		/// Checks the queue once per frame and keeps waiting until a pick arrives, with no time
		/// limit. It takes the oldest pick and moves it to the exhausted list so the position can't
		/// be queued again. The pick's name and position are written into the writable model before
		/// the evaluator processes it, and then the wait-for-pick state is dispatched.
		/// </summary>
		public override IEnumerator GetNextPick()
		{
			QueuedPick queuedPick = null;
			while(queuedPick == null)
			{
				if(this.queuedPicks.Count > 0)
				{
					queuedPick = this.queuedPicks[0];
					this.exaustedQueuedPicks.Add(queuedPick);
					queuedPicks.Remove(queuedPick);
				}
				
				yield return null;
			}

			// An evaluator must have been chosen by this point, because its writable model is used
			// before the check below.
			IGE2PickGameHelperWritableModel writableModelHelper = this.currentEvaluator.GetWritableModelHelper();
			writableModelHelper.SetPickRequestSymbolName(queuedPick.Name);
			writableModelHelper.SetPickRequestDisplayPosition(queuedPick.DisplayPosition);
			
			if(this.currentEvaluator != null)
			{
				this.currentEvaluator.ProcessPickSymbolSelected();
			}
			else
			{
				Trace.TraceError("GE2PickGameViewStrategy.GetNextPick, No evaluator configured.");
			}

			GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.CHANGE_STATE, this.stateTransitionNameOnWaitForPickComplete);

			yield return null;
		}
		

		/// <summary>
		/// Pairs a symbol's name with its display position. The display position is the identity
		/// used for the duplicate checks.
		/// </summary>
		private class QueuedPick
		{
			public string Name;
			public int DisplayPosition;
			public QueuedPick(string name, int displayPosition)
			{
				Name = name;
				DisplayPosition = displayPosition;
			}
		}
	}
}
