/*
 * Defines the contract for a view strategy that shows slot wins in a cycle. Subclasses supply the
 * reels, timing values and model names. They also supply the coroutine steps, from Init and
 * FetchData through showing, cycling and hiding outcomes, bonus highlighting and CleanUp. The two
 * implemented setters take string parameters. SetWaitTime also forwards the same parameters to
 * each entry of SubStrategies, so the main strategy and its sub-strategies share one wait time.
 */
using System.Collections;
using System.Collections.Generic;
using GameEngine2;

namespace GameEngine2.Strategies
{
	public abstract class AWinCyclerStrategy : AViewStrategy
	{
		/************* Inplemented Interface ****************/
		// Public
		// Methods

		public virtual void SetNextEvent(string[] parameters)
		{
			// A null or empty parameter array leaves NextEvent unchanged.
			if ((parameters != null) && (parameters.Length > 0)){
				NextEvent = parameters[0];
			}
		}

		public virtual void SetWaitTime(string[] parameters)
		{
			if ((parameters != null) && (parameters.Length > 0)){
				WaitTime = float.Parse(parameters[0], System.Globalization.CultureInfo.InvariantCulture);
				// SubStrategies must be non-null once a parameter is present. Each sub-strategy
				// parses the same first parameter itself.
				foreach (AWinCyclerSubStrategy subStrategy in SubStrategies){
					subStrategy.SetWaitTime(parameters);
				}
			}
		}

		/************ Abstract Interface ********************/
		// Public
		public abstract List<AWinCyclerSubStrategy> SubStrategies { get; set; }
		public abstract List<ASlotReelStrategy> SlotReelStrategies { get; set; }
		public abstract float ShowOutcomesDelay { get; set; }
		public abstract float ResolveSpeed { get; set; }
		public abstract float WaitTime { get; set; }
		public abstract bool HighlightSymbolsOnShowOutcomes { get; set; }
		public abstract string NextEvent { get; set; }
		public abstract string PaylineModelName { get; set; }
		public abstract string WaysModelName { get; set; }
		public abstract string ScatterModelName { get; set; }

		// Methods
		public abstract IEnumerator Init();
		public abstract void Reset();
		public abstract IEnumerator FetchData();
		public abstract IEnumerator ShowOutcomes();
		public abstract IEnumerator HideOutcomes();
		public abstract void HighlightAllWinningSymbols();
		public abstract void CycleOutcomes();
		public abstract IEnumerator CycleOutcomesOnce();
		public abstract IEnumerator EndCycleOutcomes();
		public abstract IEnumerator ShowBonusHighlight();
		public abstract IEnumerator HideBonusHighlight();
		public abstract IEnumerator CleanUp();
		public abstract IEnumerator PreCycleEvents();
	}
}
