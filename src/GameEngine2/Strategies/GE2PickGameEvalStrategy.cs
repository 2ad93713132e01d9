/*
 * Evaluates pick-game state on the client. Init creates a reader for the game model, a writable
 * model and the rules evaluators. Each Evaluate or Process method then copies or derives values
 * from the game model into the writable model, and asks the evaluators whether picks, collects or
 * rounds are done. BuildLocalGameState chooses the mode: when it is on, pick requests, pick
 * history and round advances are computed locally; when it is off, they are copied from the game
 * model. Network requests run as coroutines through NetworkController under NetworkStrategyName,
 * and SynchronousMessaging picks which pick request is sent. Init must run first, because the
 * helpers and the evaluator list start out null.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameEngine2;
using GameEngine2.ModelStrategies;

namespace GameEngine2.Strategies
{
	public class GE2PickGameEvalStrategy : AGE2PickGameEvalStrategy, IGE2PickGameEvalStrategy
	{
		/// <summary>
		/// Source of game-model values; this class only reads from it through Get calls and never
		/// writes to it.
		/// </summary>
		protected IGE2PickGameHelperGameModel gameModelHelper;
		/// <summary>
		/// Client-side model that receives every derived value, such as remaining picks and
		/// collects, the pick request, pick history and last pick.
		/// </summary>
		protected IGE2PickGameHelperWritableModel writableModelHelper;
		/// <summary>
		/// Evaluators consulted by the completion checks and pick responses; ResetEvaluator sets
		/// this to null, so Init must run again before any of those are called.
		/// </summary>
		protected List<IGE2PickGameRulesEvaluator> rulesEvaluators;
		/// <summary>
		/// Held apart from the list because rounds are only checked by EvaluateRoundsComplete and
		/// advanced by EvaluateAdvanceRound.
		/// </summary>
		protected IGE2PickGameRulesEvaluator roundsRulesEvaluator;
		
		/// <summary>
		/// When true, SendPickSymbolRequest sends "SendPickRequestAndWait"; when false, it sends
		/// "SendPickRequest", whose coroutine then dispatches the pick-response event itself.
		/// </summary>
		protected bool	synchronousMessaging = true;
		/// <summary>
		/// When true, the client builds the pick request, history and round advances itself; when
		/// false, these values are taken from the game model.
		/// </summary>
		protected bool	buildLocalGameState = true;
		/// <summary>
		/// Passed to every NetworkController.processRequest call; only SetNetworkStrategy registers
		/// a name with NetworkController, and this default is not registered here.
		/// </summary>
		protected string networkStrategyName = "GE2PickGameNetworkStrategy";
				
		public GE2PickGameEvalStrategy() : base()
		{
		}

		protected bool SynchronousMessaging
		{
			get { return synchronousMessaging; } 
			set { synchronousMessaging = value; } 
		}

		public virtual void SetSynchronousMessaging(bool synchronousMessaging) {
			SynchronousMessaging = synchronousMessaging;
		}

		protected virtual bool GetSynchronousMessaging() {
			return SynchronousMessaging;
		}

		protected bool BuildLocalGameState
		{
			get { return buildLocalGameState; }
			set { buildLocalGameState = value; }
		}

		public virtual void SetBuildLocalGameState(bool buildLocalGameState) {
			BuildLocalGameState = buildLocalGameState;
		}

		protected virtual bool GetBuildLocalGameState() {
			return BuildLocalGameState;
		}

		protected string NetworkStrategyName 
		{
			get { return networkStrategyName; }
			set { networkStrategyName = value; }
		}

		/// <summary>
		/// The name is stored first and then registered, so the request coroutines use the same
		/// name that was registered.
		/// </summary>
		public virtual void SetNetworkStrategy(string networkStrategy) {
			NetworkStrategyName = networkStrategy;
			NetworkController.GetInstance().addNetworkStrategy(networkStrategy);
		}

		protected IGE2PickGameHelperGameModel GameModelHelper
		{
			get {
				return gameModelHelper;
			}
			
			set {
				gameModelHelper = value;
			}
		}

		public virtual IGE2PickGameHelperGameModel GetGameModelHelper() {
			return GameModelHelper;
		}

		/// <summary>
		/// Virtual so that a subclass can supply another helper type; called from Init.
		/// </summary>
		protected virtual void CreateGameModelHelper() {
			GameModelHelper = new GE2PickGameHelperGameModel();
		}

		protected IGE2PickGameHelperWritableModel WritableModelHelper
		{
			get {
				return writableModelHelper;
			}
			
			set {
				writableModelHelper = value;
			}
		}

		public virtual IGE2PickGameHelperWritableModel GetWritableModelHelper() {
			return WritableModelHelper;
		}

		/// <summary>
		/// Virtual so that a subclass can supply another writable model type; called from Init.
		/// </summary>
		protected virtual void CreateWritableModelHelper() {
			WritableModelHelper = new GE2PickGameHelperWritableModel();
		}

		protected List<IGE2PickGameRulesEvaluator> RulesEvaluators
		{
			get { return rulesEvaluators; }
		}

		protected IGE2PickGameRulesEvaluator RoundsRulesEvaluator
		{
			get { return roundsRulesEvaluator; }
			set { roundsRulesEvaluator = value; }
		}

		/// <summary>
		/// The list is rebuilt from scratch each time. The completion loops return on the first
		/// evaluator that reports true, so the picks evaluator is asked before the collect
		/// evaluator.
		/// </summary>
		protected virtual void CreateRulesEvaluators() {
			rulesEvaluators = new List<IGE2PickGameRulesEvaluator>();
			RulesEvaluators.Add(new GE2PickGamePicksEvaluator());
			RulesEvaluators.Add(new GE2PickGameCollectEvaluator());
			roundsRulesEvaluator = new GE2PickGameRoundsEvaluator();
		}

		/// <summary>
		/// The helpers are created before the evaluators, so both exist by the time any evaluator
		/// is handed them.
		/// </summary>
		public virtual void Init()
		{
			CreateGameModelHelper();
			CreateWritableModelHelper();
			CreateRulesEvaluators();
		}

		/// <summary>
		/// Clears the writable model and drops the evaluators, but keeps both helpers. Until Init
		/// runs again, EvaluateRoundsComplete returns false because it tests for null, and the
		/// list-based methods need the list rebuilt.
		/// </summary>
		public virtual void ResetEvaluator()
		{
			WritableModelHelper.ClearModel();
			RulesEvaluators.Clear();
			rulesEvaluators = null;
			roundsRulesEvaluator = null;
		}
		
		public virtual void InitFromGameModel()
		{
			// The game info in the model is specific to the packet received and for 
			// local evaluation is not necessarily current so we build our own version 
			// for use by the client
			WritableModelHelper.SetPickGameInfo(GameModelHelper.GetPickGameInfo());
			// Passed by ref, so the writable helper may replace the reference; the local is not
			// used afterwards.
			PickRoundInfo[] rounds = GameModelHelper.GetPickRounds();
			WritableModelHelper.SetPickRounds(ref rounds);
			WritableModelHelper.SetTotalRounds(GameModelHelper.GetTotalRounds());

			// Read after the rounds are copied, so the round index and the per-round limits below
			// come from the same writable model.
			int	currentRound = WritableModelHelper.GetCurrentRound();
			
			// Remaining counts are limits minus completed counts. For example, a game limit of 10
			// with 3 picks done gives 7 remaining, and a round limit of 4 with 3 picks done gives
			// 1 remaining.
			WritableModelHelper.SetGamePicksRemaining(WritableModelHelper.GetMaxPicks() - WritableModelHelper.GetTotalPicksComplete());
			WritableModelHelper.SetRoundPicksRemaining(WritableModelHelper.GetMaxPicks(currentRound) - WritableModelHelper.GetPicksComplete(currentRound));
			
			// Collects are set twice: first game-wide, then through the per-round overload for the
			// current round.
			WritableModelHelper.SetCollectsRemaining(WritableModelHelper.GetMaxCollects() - WritableModelHelper.GetCollectsComplete());
			WritableModelHelper.SetCollectsRemaining(currentRound, WritableModelHelper.GetMaxCollects(currentRound) - WritableModelHelper.GetCollectsComplete(currentRound));
		}
		
		/// <summary>
		/// Unlike InitFromGameModel, this leaves total rounds and collects untouched. In local mode
		/// it keeps the client's own game info and rounds, and only recomputes the remaining pick
		/// counts.
		/// </summary>
		public virtual void EvaluatePickGameState()
		{
			if (!GetBuildLocalGameState()) {
				// The game info in the model is specific to the packet received and for 
				// local evaluation is not necessarily current so we build our own version 
				// for use by the client
				WritableModelHelper.SetPickGameInfo(GameModelHelper.GetPickGameInfo());
				PickRoundInfo[] rounds = GameModelHelper.GetPickRounds();
				WritableModelHelper.SetPickRounds(ref rounds);
			}
			int	currentRound = WritableModelHelper.GetCurrentRound();
			
			WritableModelHelper.SetGamePicksRemaining(WritableModelHelper.GetMaxPicks() - WritableModelHelper.GetTotalPicksComplete());
			WritableModelHelper.SetRoundPicksRemaining(WritableModelHelper.GetMaxPicks(currentRound) - WritableModelHelper.GetPicksComplete(currentRound));
		}
		
		public virtual void EvaluateAdvanceRound()
		{
			// Only local mode advances the round here. The non-local paths read the current round
			// from the game model instead.
			if (GetBuildLocalGameState()) {
				RoundsRulesEvaluator.AdvanceRound(GameModelHelper, WritableModelHelper);
			}
		}
		
		public virtual bool EvaluateRoundsComplete()
		{
			// The null check covers the time after ResetEvaluator and before Init.
			if (RoundsRulesEvaluator != null) {
				return RoundsRulesEvaluator.IsRuleCompleteForGame(GameModelHelper, WritableModelHelper);
			}
			else {
				return false;
			}
		}

		/// <summary>
		/// Returns true as soon as any evaluator reports the game complete; for example, if the
		/// picks evaluator reports true, the collect evaluator is not asked.
		/// </summary>
		public virtual bool EvaluateGamePicksComplete()
		{
			foreach (IGE2PickGameRulesEvaluator rule in RulesEvaluators) {
				if (rule.IsRuleCompleteForGame(GameModelHelper, WritableModelHelper) == true) {
					return true;
				}
			}
			
			return false;
		}

		/// <summary>
		/// Same first-true rule as EvaluateGamePicksComplete, but each evaluator judges only the
		/// current round.
		/// </summary>
		public virtual bool EvaluateRoundPicksComplete()
		{
			foreach (IGE2PickGameRulesEvaluator rule in RulesEvaluators) {
				if (rule.IsRuleCompleteForRound(GameModelHelper, WritableModelHelper) == true) {
					return true;
				}
			}
			
			return false;
		}		
		
		/// <summary>
		/// An empty hook for subclasses to finish game-completion state.
		/// </summary>
		protected virtual void DoEvaluateGameComplete()
		{
		}
		
		// Minimal game completion details
		public virtual void EvaluateGameComplete()
		{
			// The hook runs first, so anything it writes is in place before the request coroutine
			// starts.
			DoEvaluateGameComplete();
			
			DoSendGameCompleteRequest();
		}
		
		protected virtual void DoSendGameCompleteRequest()
		{
			// StartCoroutine with a string finds the method by name at run time, so renaming
			// SendGameCompleteRequestCoroutine also requires changing this string.
			StartCoroutine("SendGameCompleteRequestCoroutine");
		}

		public virtual void ProcessPickSymbolSelected()
		{
			// In local mode the pick index is looked up from the game model's pick list for the
			// current round, at the position equal to the number of picks already done. For
			// example, with 2 picks done in round 0, GetPickIndex(0, 2) is used.
			if (GetBuildLocalGameState()) {
				int	currentRound = WritableModelHelper.GetCurrentRound();
				int	picksComplete = WritableModelHelper.GetPicksComplete(currentRound);
				int	displayPosition = WritableModelHelper.GetPickRequestDisplayPosition();
				int	pickIndex = GameModelHelper.GetPickIndex(currentRound, picksComplete);

				PickIndexPair	pickRequest = new PickIndexPair();
				
				pickRequest.PickIndex = pickIndex;
				pickRequest.DisplayPosition = displayPosition;

				WritableModelHelper.SetPickRequest(pickRequest);
			}
			else {
				// In non-local mode the count of completed picks in the game model's current round
				// is used directly as PickIndex. The display position comes from the writable
				// model in both modes.
				int	picksComplete = GameModelHelper.GetPicksComplete(GameModelHelper.GetCurrentRound());
				int	displayPosition = WritableModelHelper.GetPickRequestDisplayPosition();

				PickIndexPair	pickRequest = new PickIndexPair();
				
				pickRequest.PickIndex = picksComplete;
				pickRequest.DisplayPosition = displayPosition;

				WritableModelHelper.SetPickRequest(pickRequest);
			}
		}

		/// <summary>
		/// As in DoSendGameCompleteRequest, both coroutines are started by their method names.
		/// </summary>
		public virtual void SendPickSymbolRequest()
		{
			if (GetSynchronousMessaging()) {
				StartCoroutine("SendPickRequestAndWaitCoroutine");
			}
			else {
				StartCoroutine("SendPickRequestCoroutine");
			}
		}
		
		public virtual void EvaluatePickResponse()
		{
			PickIndexPair lastPick = null;

			// In local mode a copy of the pending request is appended to the round's history. The
			// copy means later changes to the request object do not alter the stored entry.
			if (GetBuildLocalGameState()) {
				int	currentRound = WritableModelHelper.GetCurrentRound();
				PickIndexPair pickRequest = WritableModelHelper.GetPickRequest();
				PickIndexPair[] pickHistory = WritableModelHelper.GetPickHistory(currentRound);

				// The first pick of a round creates a one-element history.
				if (pickHistory == null) {
					pickHistory = new PickIndexPair[1];
					pickHistory[0] = pickRequest.Copy();

					WritableModelHelper.SetPickHistory(currentRound, ref pickHistory);
				}
				else {
					// The array grows by one each pick; for example, a history of length 2 becomes
					// length 3, with the new pick at index 2.
					PickIndexPair[] pickHistory2 = new PickIndexPair[pickHistory.Length + 1];
					System.Array.Copy(pickHistory, pickHistory2, pickHistory.Length);

					pickHistory2[pickHistory.Length] = pickRequest.Copy();
					WritableModelHelper.SetPickHistory(currentRound, ref pickHistory2);
				}

				// Extract latest pick from history
				lastPick = WritableModelHelper.GetLastHistoryPick(currentRound);
				
				WritableModelHelper.SetLastPick(lastPick);
				
				// The evaluators run after the history and last pick are updated, so they see the
				// new pick.
				foreach (IGE2PickGameRulesEvaluator rule in RulesEvaluators) {
					rule.ProcessPickSymbolResponse(GameModelHelper, WritableModelHelper);
				}
			}
			else {
				// In non-local mode the round, history and last pick all come from the game model,
				// and the evaluators are not run.
				int	currentRound = GameModelHelper.GetCurrentRound();
				PickIndexPair[] pickHistory = GameModelHelper.GetPickHistory(currentRound);
				
				WritableModelHelper.SetPickHistory(currentRound, ref pickHistory);

				// Extract latest pick from history
				lastPick = GameModelHelper.GetLastHistoryPick(currentRound);
				WritableModelHelper.SetLastPick(lastPick);
			}
		}

		public virtual void EvaluateGameCompleteResponse()
		{
			// Overwrite game info in the model with the info we got back from the server
			WritableModelHelper.SetPickGameInfo(GameModelHelper.GetPickGameInfo());
		}
		
		/// <summary>
		/// Waits for the request to finish before dispatching the response event; only the
		/// asynchronous path dispatches it here.
		/// </summary>
		protected virtual IEnumerator SendPickRequestCoroutine()
		{
			yield return StartCoroutine(NetworkController.GetInstance().processRequest(NetworkStrategyName, "SendPickRequest"));
			
			OnPickRequestSuccess();
		}

		/// <summary>
		/// Dispatches no event after the request, unlike SendPickRequestCoroutine.
		/// </summary>
		protected virtual IEnumerator SendPickRequestAndWaitCoroutine()
		{
			yield return StartCoroutine(NetworkController.GetInstance().processRequest(NetworkStrategyName, "SendPickRequestAndWait"));
		}

		protected virtual IEnumerator SendGameCompleteRequestCoroutine()
		{
			yield return StartCoroutine(NetworkController.GetInstance().processRequest(NetworkStrategyName, "SendGameCompleteRequest"));
		}

		protected virtual void OnPickRequestSuccess()
		{
			// The event carries a null payload.
			GE2GameManager.GetInstance().Events.DispatchEvent("GE2PickGamePickResponseReceived", null);
		}
	}
}
