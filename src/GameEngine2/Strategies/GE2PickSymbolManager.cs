/*
 * Drives the set of pick symbols in a pick game: it numbers them by display position, forwards
 * their selection events to a registered callback, and toggles, fills in and reveals them through
 * coroutines. The pickSymbols list is the shared state, and every lookup finds a symbol by its
 * DisplayPosition, so the positions assigned by ConfigurePickSymbols decide which symbol a pick
 * history refers to. The string-parameter coroutines read a "true" or "false" first argument. The
 * ByState and reveal coroutines take pick definitions and a history of display-position and
 * pick-index pairs to restore or animate values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GameEngine2.ModelStrategies;
using UnityEngine;

namespace GameEngine2.Strategies
{
	public class GE2PickSymbolManager : AGE2PickSymbolManager, IGE2PickSymbolManager
	{
		#region ANGE2PickSymbolManager overrides

		public bool DebugOutput {
			get { return debugOutput; }
			set { debugOutput = value; }
		}

		public override List<AGE2PickSymbol> PickSymbols {
			get { return pickSymbols; }
			set { pickSymbols = value; }
		}

		#endregion

		#region ANGE2PickSymbolManager implementation
		
		/// <summary>
		/// Each entry is cast to IGE2PickSymbol, so every symbol in the list must implement that
		/// interface; with no list configured, only a warning is traced.
		/// </summary>
		public virtual void Init()
		{
			if (PickSymbols != null) {
				PickSymbols.ForEach(pickSymbol => ((IGE2PickSymbol)pickSymbol).Init());
			} else {
				Trace.TraceWarning("GE2PickSymbolManager.Init:  No PickSymbols configured.");
			}
		}
		
		/// <summary>
		/// Assigns positions in list order: the i-th symbol takes displayPositions[i], or i itself
		/// once the array runs out or is null. For example, {5,7} for three symbols gives 5, 7 and
		/// 2.
		/// </summary>
		public virtual void ConfigurePickSymbols(int[] pickOrder, int[] displayPositions)
		{
			int index = 0;
			foreach (AGE2PickSymbol pickSymbol in PickSymbols) {
				if (displayPositions != null && index < displayPositions.Length) {
					pickSymbol.DisplayPosition = displayPositions [index];
				} else {
					pickSymbol.DisplayPosition = index;
				}
				++index;
			}
		}
		
		/// <summary>
		/// List.Find returns the first symbol at the position, or null when none matches; the null
		/// case is traced as an error and returned.
		/// </summary>
		public virtual AGE2PickSymbol GetPickSymbol(int displayPosition)
		{
			AGE2PickSymbol selectedSymbol = PickSymbols.Find(symbol => symbol.DisplayPosition == displayPosition);
			if (selectedSymbol != null) {
				return selectedSymbol;
			} else {
				Trace.TraceError("GE2PickSymbolManager.GetPickSymbol, unable to find pick symbol with display position: " + displayPosition);
			}
			return null;
		}

		/// <summary>
		/// Removing before adding keeps a repeated registration of the same delegate from firing
		/// twice. Each symbol is pointed at PickSymbolSelectedHandler, which relays to the stored
		/// callback.
		/// </summary>
		public virtual void RegisterPickSymbolHandler(PickSymbolSelected onPickSymbolSelected)
		{
			if (DebugOutput) {
				Trace.TraceInformation("GE2PickSymbolManager.RegisterPickSymbolHandler");
			}
			OnPickSymbolSelected -= onPickSymbolSelected;
			OnPickSymbolSelected += onPickSymbolSelected;
			
			if (PickSymbols != null) {
				PickSymbols.ForEach(pickSymbol => ((IGE2PickSymbol)pickSymbol).RegisterPickSymbolHandler(PickSymbolSelectedHandler));
			}
		}
		
		/// <summary>
		/// Also unhooks the relay from every symbol, even if other callbacks are still held in
		/// OnPickSymbolSelected.
		/// </summary>
		public virtual void UnregisterPickSymbolHandler(PickSymbolSelected onPickSymbolSelected)
		{
			OnPickSymbolSelected -= onPickSymbolSelected;
			
			if (PickSymbols != null) {
				PickSymbols.ForEach(pickSymbol => ((IGE2PickSymbol)pickSymbol).UnregisterPickSymbolHandler(PickSymbolSelectedHandler));
			}
		}
		
		protected virtual void Enable(bool enable)
		{
			if (PickSymbols != null) {
				PickSymbols.ForEach(pickSymbol => ((IGE2PickSymbol)pickSymbol).Enable(enable));
			}
		}
		
		/// <summary>
		/// The flag is true only when the first argument equals "true" in any letter case; a
		/// missing or different argument disables the symbols. It yields once so it can run as a
		/// coroutine step.
		/// </summary>
		public override IEnumerator Enable(string[] stringParams)
		{
			if (PickSymbols != null) {
				bool enable = false;
				if (stringParams != null && stringParams.Length > 0) {
					enable = stringParams[0].ToLower() == "true";
				}
				if (DebugOutput) {
					Trace.TraceInformation("GE2PickSymbolManager.Enable: " + enable);
				}
				Enable(enable);
			}
			yield return null;
		}
		
		/// <summary>
		/// Enables every symbol, then disables those whose display position appears in the history,
		/// leaving only unpicked symbols enabled.
		/// </summary>
		public override IEnumerator EnableByState(PickIndexPair[] pickHistory)
		{
			Enable(true);
			
			if (pickHistory != null) {
				List<PickIndexPair> selectedPickInfoList = new List<PickIndexPair>(pickHistory);
				foreach (PickIndexPair pickInfo in selectedPickInfoList) {
					IGE2PickSymbol selectedSymbol = PickSymbols.Find(symbol => symbol.DisplayPosition == pickInfo.DisplayPosition.Value) as IGE2PickSymbol;
					if (selectedSymbol != null) {
						selectedSymbol.Enable(false);
					}
				}
			}
			
			yield return null;
		}

		/// <summary>
		/// Uses the same "true" parsing as Enable and applies the result to every symbol at once.
		/// </summary>
		public override IEnumerator ShowSymbol(string[] stringParams)
		{
			if (PickSymbols != null) {
				bool show = false;
				if (stringParams != null && stringParams.Length > 0) {
					show = stringParams [0].ToLower () == "true";
				}
				if (DebugOutput) {
					Trace.TraceInformation("GE2PickSymbolManager.ShowSymbol: " + show);
				}
				PickSymbols.ForEach(pickSymbol => ((IGE2PickSymbol)pickSymbol).ShowSymbol(show));
			}
			
			yield return null;
		}
		
		protected virtual void ShowValue(bool show)
		{
			if (PickSymbols != null) {
				PickSymbols.ForEach(pickSymbol => ((IGE2PickSymbol)pickSymbol).ShowValue(show));
			}
		}
		
		public override IEnumerator ShowValue(string[] stringParams)
		{
			if (PickSymbols != null) {
				bool show = false;
				if (stringParams != null && stringParams.Length > 0) {
					show = stringParams [0].ToLower () == "true";
				}
				ShowValue(show);
			}
			yield return null;
		}
		
		/// <summary>
		/// Hides every value first, then shows one for each history entry. The definition at the
		/// entry's pick index is set first, but an entry without a pick index, or with one past
		/// pickDefinitions, still shows whatever value the symbol already holds.
		/// </summary>
		public override IEnumerator ShowValueByState(PickDefinition[] pickDefinitions, PickIndexPair[] pickHistory)
		{
			ShowValue(false);
			
			if (pickHistory != null) {
				List<PickIndexPair> selectedPickInfoList = new List<PickIndexPair>(pickHistory);
				foreach (PickIndexPair pickInfo in selectedPickInfoList) {
					IGE2PickSymbol selectedSymbol = PickSymbols.Find(symbol => symbol.DisplayPosition == pickInfo.DisplayPosition.Value) as IGE2PickSymbol;
					if (selectedSymbol != null) {
						if (pickInfo.PickIndex.HasValue && pickInfo.PickIndex.Value < pickDefinitions.Length) {
							selectedSymbol.SetValue(pickDefinitions[pickInfo.PickIndex.Value].PickValues);
						}
						selectedSymbol.ShowValue(true);
					}
				}
			}
			
			yield return null;
		}

		/// <summary>
		/// Relay attached to each symbol; it passes name, tag and position on unchanged and does
		/// nothing while no callback is registered.
		/// </summary>
		protected virtual void PickSymbolSelectedHandler(string name, string tag, int displayPosition)
		{
			if (DebugOutput) {
				Trace.TraceInformation("GE2PickSymbolManager.PickSymbolSelectedHandler: " + name + ":" + tag + ":" + displayPosition);
			}
			if (OnPickSymbolSelected != null) {
				OnPickSymbolSelected (name, tag, displayPosition);
			}
		}
		
		public override IEnumerator Reset()
		{
			PickSymbols.ForEach(pickSymbol => ((IGE2PickSymbol)pickSymbol).Reset());
			yield return null;
		}
		
		/// <summary>
		/// Sets and shows the values on the symbol at displayPosition, then waits, runs its reveal
		/// coroutine and waits again. The total time is therefore both waits plus the symbol's own
		/// reveal.
		/// </summary>
		public override IEnumerator RevealSelected(PickValue[] pickValues, int pickIndex, int displayPosition, float waitBeforeReveal, float waitAfterReveal)
		{
			if (pickValues == null || pickValues.Length <= 0) {
				Trace.TraceError("GE2PickSymbolManager.RevealPickSymbol, Invalid pickValues received.");
				yield return null;
			}

			if (DebugOutput) {
				Trace.TraceInformation("GE2PickSymbolManager.RevealPickSymbol (" + pickIndex + "," + displayPosition + ")");
			}

			if (PickSymbols != null) {
				AGE2PickSymbol selectedSymbol = PickSymbols.Find(symbol => symbol.DisplayPosition == displayPosition);
				
				(selectedSymbol as IGE2PickSymbol).SetValue (pickValues);
				(selectedSymbol as IGE2PickSymbol).ShowValue (true);
				
				yield return new WaitForSeconds (waitBeforeReveal);
				yield return StartCoroutine (selectedSymbol.RevealSelected());
				yield return new WaitForSeconds (waitAfterReveal);
			}
			yield return null;
		}
		
		/// <summary>
		/// Symbols are visited in PickSymbols list order, not pick order; each takes the definition
		/// of the history entry at its own display position.
		/// </summary>
		protected virtual IEnumerator RevealAllSelected(bool isRecovery, PickDefinition[] pickDefinitions, PickIndexPair[] pickHistory, float waitBeforeReveal, float waitAfterReveal)
		{
			// Without definitions there is nothing to show, so the method stops before touching
			// any symbol.
			if (pickDefinitions == null || pickDefinitions.Length <= 0) {
				Trace.TraceError("GE2PickSymbolManager.RevealAllSelected, Invalid pickDefinitions received.");
				yield break;
			}
			
			if (pickHistory != null && pickHistory.Length > 0 && PickSymbols != null && PickSymbols.Count > 0) {
				// historyList mirrors pickHistory by index, so IndexOf maps a symbol's position
				// back to its history entry, and with duplicate positions the first entry wins.
				// For example, history [(pos 3, pick 0), (pos 1, pick 1)] with the symbol at 1
				// listed first reveals position 1 with definition 1 first.
				List<int> historyList = pickHistory.Select(h => h.DisplayPosition.Value).ToList();
				List<AGE2PickSymbol> symbolList = PickSymbols.Where(s => historyList.Contains(s.DisplayPosition)).ToList();
				foreach (AGE2PickSymbol pickSymbol in symbolList) {
					if (DebugOutput) {
						Trace.TraceInformation("GE2PickSymbolManager.RevealAllSelected (" + pickSymbol.DisplayPosition + ")");
					}
					int pickIndex = pickHistory[historyList.IndexOf(pickSymbol.DisplayPosition)].PickIndex.Value;
					// A pick index past the definitions skips setting the value, but the reveal
					// still plays.
					if (pickIndex < pickDefinitions.Length) {
						(pickSymbol as IGE2PickSymbol).SetValue(pickDefinitions[pickIndex].PickValues);
						(pickSymbol as IGE2PickSymbol).ShowValue(true);
					}
					
					yield return new WaitForSeconds(waitBeforeReveal);
					// isRecovery selects the symbol's recovery reveal instead of the normal one;
					// both waits apply in either case.
					if (isRecovery) {
						yield return StartCoroutine(pickSymbol.RecoveryRevealSelected());
					} else {
						yield return StartCoroutine(pickSymbol.RevealSelected());
					}
					yield return new WaitForSeconds(waitAfterReveal);
				}
			}
			yield return null;
		}

		/// <summary>
		/// Runs a normal reveal; RecoverRevealAllSelected below is the same with isRecovery set to
		/// true.
		/// </summary>
		public override IEnumerator RevealAllSelected(PickDefinition[] pickDefinitions, PickIndexPair[] pickHistory, float waitBeforeReveal, float waitAfterReveal)
		{
			yield return StartCoroutine(RevealAllSelected(false, pickDefinitions, pickHistory, waitBeforeReveal, waitAfterReveal));
		}

		public override IEnumerator RecoverRevealAllSelected(PickDefinition[] pickDefinitions, PickIndexPair[] pickHistory, float waitBeforeReveal, float waitAfterReveal)
		{
			yield return StartCoroutine(RevealAllSelected(true, pickDefinitions, pickHistory, waitBeforeReveal, waitAfterReveal));
		}
			
		/// <summary>
		/// Unpicked symbols, in list order, take definitions counting up from the history length.
		/// For example, 2 picks and 5 definitions give the three remaining symbols definitions 2, 3
		/// and 4. Symbols beyond the last definition are revealed without a value.
		/// </summary>
		protected virtual IEnumerator RevealAllNotSelected(bool isRecovery, PickDefinition[] pickDefinitions, PickIndexPair[] pickHistory, float waitBeforeReveal, float waitAfterReveal)
		{
			if (pickDefinitions == null || pickDefinitions.Length <= 0) {
				Trace.TraceError("GE2PickSymbolManager.RevealAllNotSelected, Invalid pickDefinitions received.");
				yield break;
			}
			
			// With no history or no symbols there is nothing to reveal; unlike missing
			// definitions, this case is not logged.
			if (pickHistory == null || pickHistory.Length <= 0 || PickSymbols == null || PickSymbols.Count <= 0) {
				yield break;
			}
			
			List<int> historyList = pickHistory.Select(h => h.DisplayPosition.Value).ToList();
			List<AGE2PickSymbol> symbolList = PickSymbols.Where(s => !historyList.Contains(s.DisplayPosition)).ToList();
			int pickIndex = pickHistory.Length;
			foreach (AGE2PickSymbol pickSymbol in symbolList) {
				if (DebugOutput) {
					Trace.TraceInformation("GE2PickSymbolManager.RevealAllNotSelected (" + pickSymbol.DisplayPosition + ")");
				}
				if (pickIndex < pickDefinitions.Length) {
					(pickSymbol as IGE2PickSymbol).SetValue(pickDefinitions[pickIndex].PickValues);
					(pickSymbol as IGE2PickSymbol).ShowValue(true);
				}
				++pickIndex;
				
				yield return new WaitForSeconds(waitBeforeReveal);
				if (isRecovery) {
					yield return StartCoroutine(pickSymbol.RecoveryRevealNotSelected());
				} else {
					yield return StartCoroutine(pickSymbol.RevealNotSelected());
				}
				yield return new WaitForSeconds(waitAfterReveal);
			}
			yield return null;
		}
		
		/// <summary>
		/// Runs a normal reveal of the unpicked symbols; RecoverRevealAllNotSelected below passes
		/// isRecovery as true.
		/// </summary>
		public override IEnumerator RevealAllNotSelected(PickDefinition[] pickDefinitions, PickIndexPair[] pickHistory, float waitBeforeReveal, float waitAfterReveal)
		{
			yield return StartCoroutine(RevealAllNotSelected(false, pickDefinitions, pickHistory, waitBeforeReveal, waitAfterReveal));
		}
		
		public override IEnumerator RecoverRevealAllNotSelected(PickDefinition[] pickDefinitions, PickIndexPair[] pickHistory, float waitBeforeReveal, float waitAfterReveal)
		{
			yield return StartCoroutine(RevealAllNotSelected(true, pickDefinitions, pickHistory, waitBeforeReveal, waitAfterReveal));
		}
		
		#endregion

		#region Protected methods and members

		/// <summary>
		/// Backs DebugOutput; when set, most operations trace their calls and arguments.
		/// </summary>
		protected bool debugOutput = false;			// whether to output a lot of debug logs
		
		/// <summary>
		/// Multicast callback raised by PickSymbolSelectedHandler; it is null until a handler is
		/// registered.
		/// </summary>
		protected PickSymbolSelected OnPickSymbolSelected;
		
		/// <summary>
		/// Backs PickSymbols; lookups by display position scan this list in order and take the
		/// first match.
		/// </summary>
		protected List<AGE2PickSymbol> pickSymbols;
		
		#endregion
	}
}
