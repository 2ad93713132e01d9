/*
 * Defines the settings and steps shared by each part of the win cycler. Init stores the reels,
 * resolve speed and wait time, and the outcome, highlight and cleanup coroutines then run against
 * that state.
 */
using System.Collections;
using System.Collections.Generic;
using GameEngine2;
using GameEngine2.ModelStrategies;
using UnityEngine;

namespace GameEngine2.Strategies
{
	/// <summary>
	/// Base for one part of the win cycler. The virtual outcome hooks do nothing unless a subclass
	/// overrides them.
	/// </summary>
	public abstract class AWinCyclerSubStrategy : AViewStrategy
	{	
		// implemented
		public virtual string EvalType { get; set; }
		public virtual float ResolveSpeed { get; set; }
		public virtual float WaitTime { get; set; }
		public virtual string BonusSymbolName { get; set; }
		/// <summary>
		/// Unlike the other settings this property is not virtual, so subclasses cannot replace its
		/// storage; the Init overrides shown assign it.
		/// </summary>
		public List<ASlotReelStrategy> SlotReelStrategies { get; set; }

		public virtual IEnumerator PrePaylineEvent(int[][] reelRowsContributing)
		{
			// Yielding null waits one frame, so a caller that yields on a hook still resumes a
			// frame later.
			yield return null;
		}

		public virtual IEnumerator CyclePaylineOutcome(long[] winParameters)
		{
			yield return null;
		}

		public virtual IEnumerator CycleScatterPayOutcome(SingleScatterPayModelStrategy dto)
		{
			yield return null;
		}

		public virtual IEnumerator CycleWaysWinOutcome(SingleWaysModelStrategy dto)
		{
			yield return null;
		}

		public virtual IEnumerator HighlightSymbols(int[][] reelRowsContributing)
		{
			yield return null;
		}

		public virtual void SetWaitTime(string[] parameters)
		{
			// Null or empty parameters leave WaitTime unchanged.
			if ((parameters != null) && (parameters.Length > 0)) {
				// Only the first parameter is read, parsed with the invariant culture so "1.5"
				// means 1.5 in any locale; text that is not a number throws.
				WaitTime = float.Parse(parameters [0], System.Globalization.CultureInfo.InvariantCulture);
			}
		}
		// abstract
		public abstract IEnumerator Init(List<ASlotReelStrategy> slotReelStrategies, float resolveSpeed, float waitTime);
		public abstract IEnumerator ShowOutcomes();
		public abstract IEnumerator HideOutcomes();
		public abstract IEnumerator EndCycleOutcomes();
		public abstract IEnumerator ShowBonusHighlight();
		public abstract IEnumerator HideBonusHighlight();
		public abstract IEnumerator CleanUp();
	}
}
