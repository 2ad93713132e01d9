/*
 * Drives two lists of symbol managers for pick-match games, one for match increments and one for
 * match counts. DoInit starts each manager's Init coroutine without waiting for it. Each reveal
 * coroutine reads the current round and data from currentEvaluator's helpers: picks and pick
 * history for increment symbols, or match history for count symbols. It then parses wait times
 * from stringParams and runs the managers one after another, waiting for each. The Recover
 * variants pass true as the first reveal argument and the others pass false. If a list is null,
 * the coroutine only yields once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using GameEngine2.ModelStrategies;

namespace GameEngine2.Strategies
{
	public class GE2PickMatchGameViewStrategy : AGE2PickMatchGameViewStrategy
	{
		/// <summary>
		/// Assigned from outside through MatchIncrementSymbolManagers; when null, every increment
		/// coroutine does nothing beyond its final yield.
		/// </summary>
		protected List<AGE2MatchIncrementSymbolManager> matchIncrementSymbolManagers;
		/// <summary>
		/// Assigned from outside through MatchCountSymbolManagers; when null, every count coroutine
		/// does nothing beyond its final yield.
		/// </summary>
		protected List<AGE2MatchCountSymbolManager> matchCountSymbolManagers;
		
		public GE2PickMatchGameViewStrategy() : base()
		{
		}
		
		public virtual List<AGE2MatchIncrementSymbolManager> MatchIncrementSymbolManagers
		{
			get
			{
				return matchIncrementSymbolManagers;
			}
			
			set
			{
				matchIncrementSymbolManagers = value;
			}
		}

		public virtual List<AGE2MatchCountSymbolManager> MatchCountSymbolManagers
		{
			get {
				return matchCountSymbolManagers;
			}
			
			set {
				matchCountSymbolManagers = value;
			}
		}
		
		/// <summary>
		/// The base initialisation runs first. Manager Init coroutines are started but not awaited,
		/// so they run side by side and may still be running when DoInit returns.
		/// </summary>
		protected override void DoInit()
		{
			base.DoInit();
			
			if (MatchIncrementSymbolManagers != null) {
				foreach  (AGE2MatchIncrementSymbolManager symbolManager in MatchIncrementSymbolManagers) {
					StartCoroutine(symbolManager.Init());
				}
			}
			else {
				// Trace here resolves to System.Diagnostics.Trace, from the using directive, and
				// not to a UnityEngine type.
				Trace.TraceError("GE2PickMatchGameViewStrategy.Init:  No MatchCountSymbolManagers configured.");
			}
			
			if (MatchCountSymbolManagers != null) {
				foreach (AGE2MatchCountSymbolManager symbolManager in MatchCountSymbolManagers) {
					StartCoroutine(symbolManager.Init());
				}
			}
			else {
				Trace.TraceError("GE2PickMatchGameViewStrategy.Init:  No MatchCountSymbolManagers configured.");
			}
		}

		public override IEnumerator RevealMatchIncrement(string[] stringParams)
		{
			if (MatchIncrementSymbolManagers != null) {
				// Both helpers come from currentEvaluator, so it must be set before any reveal
				// coroutine runs.
				IGE2PickGameHelperGameModel gameModelhelper = currentEvaluator.GetGameModelHelper();
				IGE2PickGameHelperWritableModel writableModelHelper = currentEvaluator.GetWritableModelHelper();

				float	waitBeforeReveal = 0;
				float	waitAfterReveal = 0;
				
				// The same two wait values are passed unchanged to every manager.
				GetWaitParameters(stringParams, out waitBeforeReveal, out waitAfterReveal);

				// The round index comes from the game model helper. It is used to read both the
				// game model's picks and the writable model's pick history.
				int currentRound = gameModelhelper.GetCurrentRound();
				// Each manager's reveal is yielded on, so the second manager starts only after the
				// first one's coroutine ends.
				foreach  (AGE2MatchIncrementSymbolManager symbolManager in MatchIncrementSymbolManagers) {
					yield return StartCoroutine(symbolManager.RevealActivated(gameModelhelper.GetPicks(currentRound), writableModelHelper.GetPickHistory(currentRound), waitBeforeReveal, waitAfterReveal));
				}
			}

			// The final yield makes the coroutine take at least one frame, even when the list is
			// null.
			yield return null;
		}

		public override IEnumerator RevealAllActiveMatchIncrementSymbols(string[] stringParams)
		{
			if (MatchIncrementSymbolManagers != null) {
				IGE2PickGameHelperGameModel gameModelhelper = currentEvaluator.GetGameModelHelper();
				IGE2PickGameHelperWritableModel writableModelHelper = currentEvaluator.GetWritableModelHelper();

				float	waitBeforeReveal = 0;
				float	waitAfterReveal = 0;
				
				GetWaitParameters(stringParams, out waitBeforeReveal, out waitAfterReveal);

				int currentRound = gameModelhelper.GetCurrentRound();
				foreach  (AGE2MatchIncrementSymbolManager symbolManager in MatchIncrementSymbolManagers) {
					// false marks a normal reveal; the Recover variants below pass true to the
					// same manager method.
					yield return StartCoroutine(symbolManager.RevealAllActive(false, gameModelhelper.GetPicks(currentRound), writableModelHelper.GetPickHistory(currentRound), waitBeforeReveal, waitAfterReveal));
				}
			}

			yield return null;
		}

		public override IEnumerator RevealAllInactiveMatchIncrementSymbols(string[] stringParams)
		{
			if (MatchIncrementSymbolManagers != null) {
				IGE2PickGameHelperGameModel gameModelhelper = currentEvaluator.GetGameModelHelper();
				IGE2PickGameHelperWritableModel writableModelHelper = currentEvaluator.GetWritableModelHelper();

				float	waitBeforeReveal = 0;
				float	waitAfterReveal = 0;
				
				GetWaitParameters(stringParams, out waitBeforeReveal, out waitAfterReveal);

				int currentRound = gameModelhelper.GetCurrentRound();
				foreach  (AGE2MatchIncrementSymbolManager symbolManager in MatchIncrementSymbolManagers) {
					yield return StartCoroutine(symbolManager.RevealAllInactive(false, gameModelhelper.GetPicks(currentRound), writableModelHelper.GetPickHistory(currentRound), waitBeforeReveal, waitAfterReveal));
				}
			}

			yield return null;
		}

		public override IEnumerator RecoverRevealAllActiveMatchIncrementSymbols(string[] stringParams)
		{
			if (MatchIncrementSymbolManagers != null) {
				IGE2PickGameHelperGameModel gameModelhelper = currentEvaluator.GetGameModelHelper();
				IGE2PickGameHelperWritableModel writableModelHelper = currentEvaluator.GetWritableModelHelper();

				float	waitBeforeReveal = 0;
				float	waitAfterReveal = 0;
				
				GetWaitParameters(stringParams, out waitBeforeReveal, out waitAfterReveal);

				int currentRound = gameModelhelper.GetCurrentRound();
				foreach  (AGE2MatchIncrementSymbolManager symbolManager in MatchIncrementSymbolManagers) {
					// Same as RevealAllActiveMatchIncrementSymbols except for the true flag.
					yield return StartCoroutine(symbolManager.RevealAllActive(true, gameModelhelper.GetPicks(currentRound), writableModelHelper.GetPickHistory(currentRound), waitBeforeReveal, waitAfterReveal));
				}
			}

			yield return null;
		}

		public override IEnumerator RecoverRevealAllInactiveMatchIncrementSymbols(string[] stringParams)
		{
			if (MatchIncrementSymbolManagers != null) {
				IGE2PickGameHelperGameModel gameModelhelper = currentEvaluator.GetGameModelHelper();
				IGE2PickGameHelperWritableModel writableModelHelper = currentEvaluator.GetWritableModelHelper();

				float	waitBeforeReveal = 0;
				float	waitAfterReveal = 0;
				
				GetWaitParameters(stringParams, out waitBeforeReveal, out waitAfterReveal);

				int currentRound = gameModelhelper.GetCurrentRound();
				foreach  (AGE2MatchIncrementSymbolManager symbolManager in MatchIncrementSymbolManagers) {
					// Same as RevealAllInactiveMatchIncrementSymbols except for the true flag.
					yield return StartCoroutine(symbolManager.RevealAllInactive(true, gameModelhelper.GetPicks(currentRound), writableModelHelper.GetPickHistory(currentRound), waitBeforeReveal, waitAfterReveal));
				}
			}

			yield return null;
		}

		public override IEnumerator ShowMatchIncrementSymbols(string[] stringParams)
		{
			if (MatchIncrementSymbolManagers != null) {
				foreach  (AGE2MatchIncrementSymbolManager symbolManager in MatchIncrementSymbolManagers) {
					// Parameter 0 is parsed again for each manager, so every manager receives the
					// same value.
					bool show = GetBooleanParameter(stringParams, 0);
					yield return StartCoroutine(symbolManager.Show(show));
				}
			}
			
			yield return null;
		}

		public override IEnumerator RevealMatchCount(string[] stringParams)
		{
			if (MatchCountSymbolManagers != null) {
				// The evaluator's writable helper must implement
				// IGE2PickMatchGameHelperWritableModel, because the as-cast yields null otherwise.
				IGE2PickMatchGameHelperWritableModel writableModelHelper = currentEvaluator.GetWritableModelHelper() as IGE2PickMatchGameHelperWritableModel;
				// Cast back to the base interface to reach GetCurrentRound.
				int currentRound = (writableModelHelper as IGE2PickGameHelperWritableModel).GetCurrentRound();
				// The match history is read once, before the waits, and the same array is passed
				// to every manager.
				PickMatch[] matchHistory = writableModelHelper.GetMatchHistory(currentRound);
				
				float	waitBeforeReveal = 0;
				float	waitAfterReveal = 0;
		
				GetWaitParameters(stringParams, out waitBeforeReveal, out waitAfterReveal);

				foreach (AGE2MatchCountSymbolManager symbolManager in MatchCountSymbolManagers) {
					yield return StartCoroutine(symbolManager.RevealActivated(matchHistory, waitBeforeReveal, waitAfterReveal));
				}
			}

			yield return null;
		}

		public override IEnumerator RevealAllActiveMatchCountSymbols(string[] stringParams)
		{
			if (MatchCountSymbolManagers != null) {
				IGE2PickMatchGameHelperWritableModel writableModelHelper = currentEvaluator.GetWritableModelHelper() as IGE2PickMatchGameHelperWritableModel;
				int currentRound = (writableModelHelper as IGE2PickGameHelperWritableModel).GetCurrentRound();
				PickMatch[] matchHistory = writableModelHelper.GetMatchHistory(currentRound);
	
				float	waitBeforeReveal = 0;
				float	waitAfterReveal = 0;
		
				GetWaitParameters(stringParams, out waitBeforeReveal, out waitAfterReveal);

				foreach (AGE2MatchCountSymbolManager symbolManager in MatchCountSymbolManagers) {
					// false marks a normal reveal; the Recover variants pass true.
					yield return StartCoroutine(symbolManager.RevealAllActive(false, matchHistory, waitBeforeReveal, waitAfterReveal));
				}
			}

			yield return null;
		}

		public override IEnumerator RevealAllInactiveMatchCountSymbols(string[] stringParams)
		{
			if (MatchCountSymbolManagers != null) {
				IGE2PickMatchGameHelperWritableModel writableModelHelper = currentEvaluator.GetWritableModelHelper() as IGE2PickMatchGameHelperWritableModel;
				int currentRound = (writableModelHelper as IGE2PickGameHelperWritableModel).GetCurrentRound();
				PickMatch[] matchHistory = writableModelHelper.GetMatchHistory(currentRound);
				
				float	waitBeforeReveal = 0;
				float	waitAfterReveal = 0;
		
				GetWaitParameters(stringParams, out waitBeforeReveal, out waitAfterReveal);

				foreach (AGE2MatchCountSymbolManager symbolManager in MatchCountSymbolManagers) {
					// Same pattern as RevealAllActiveMatchCountSymbols, but reveals the inactive
					// symbols.
					yield return StartCoroutine(symbolManager.RevealAllInactive(false, matchHistory, waitBeforeReveal, waitAfterReveal));
				}
			}

			yield return null;
		}

		public override IEnumerator RecoverRevealAllActiveMatchCountSymbols(string[] stringParams)
		{
			if (MatchCountSymbolManagers != null) {
				IGE2PickMatchGameHelperWritableModel writableModelHelper = currentEvaluator.GetWritableModelHelper() as IGE2PickMatchGameHelperWritableModel;
				int currentRound = (writableModelHelper as IGE2PickGameHelperWritableModel).GetCurrentRound();
				PickMatch[] matchHistory = writableModelHelper.GetMatchHistory(currentRound);
	
				float	waitBeforeReveal = 0;
				float	waitAfterReveal = 0;
		
				GetWaitParameters(stringParams, out waitBeforeReveal, out waitAfterReveal);

				foreach (AGE2MatchCountSymbolManager symbolManager in MatchCountSymbolManagers) {
					// Same as RevealAllActiveMatchCountSymbols except for the true flag.
					yield return StartCoroutine(symbolManager.RevealAllActive(true, matchHistory, waitBeforeReveal, waitAfterReveal));
				}
			}

			yield return null;
		}

		public override IEnumerator RecoverRevealAllInactiveMatchCountSymbols(string[] stringParams)
		{
			if (MatchCountSymbolManagers != null) {
				IGE2PickMatchGameHelperWritableModel writableModelHelper = currentEvaluator.GetWritableModelHelper() as IGE2PickMatchGameHelperWritableModel;
				int currentRound = (writableModelHelper as IGE2PickGameHelperWritableModel).GetCurrentRound();
				PickMatch[] matchHistory = writableModelHelper.GetMatchHistory(currentRound);
				
				float	waitBeforeReveal = 0;
				float	waitAfterReveal = 0;
		
				GetWaitParameters(stringParams, out waitBeforeReveal, out waitAfterReveal);

				foreach (AGE2MatchCountSymbolManager symbolManager in MatchCountSymbolManagers) {
					// Same as RevealAllInactiveMatchCountSymbols except for the true flag.
					yield return StartCoroutine(symbolManager.RevealAllInactive(true, matchHistory, waitBeforeReveal, waitAfterReveal));
				}
			}

			yield return null;
		}

		public override IEnumerator ShowMatchCountSymbols(string[] stringParams)
		{
			if (MatchCountSymbolManagers != null) {
				foreach  (AGE2MatchCountSymbolManager symbolManager in MatchCountSymbolManagers) {
					// As in ShowMatchIncrementSymbols, the flag is parsed for each manager from
					// parameter 0.
					bool show = GetBooleanParameter(stringParams, 0);
					yield return StartCoroutine(symbolManager.Show(show));
				}
			}
			
			yield return null;
		}
	}
}
