/*
 * Defines the abstract contract for animating one reel's spin as coroutines: start, continue and
 * stop, with the spin split into beginning, middle, ending and ending-delay phases, plus intro and
 * nudge animations. Subclasses also rotate the reel's symbol slots, moving the last slot to the
 * front or the first to the back, and fill slots with symbols. Properties tie the spin to its
 * owning ASlotReelStrategy, its ReelSpinConfiguration, its sub-strategies and its reel strip.
 */
using System.Collections;
using System.Collections.Generic;
using GameEngine2.Strategies;

namespace GameEngine2.Strategies
{
	public abstract class AReelSpinStrategy : AViewStrategy
	{
		public abstract void Init (ASlotReelStrategy slotReelStrategy, List<int> reelStrip);

		/// <summary>
		/// A public field rather than a property, kept apart from IsSpinning; it starts false.
		/// </summary>
		public bool isReelStopped = false;

		public abstract IEnumerator StartSpin ();

		public abstract IEnumerator ContinueSpin ();

		/// <summary>
		/// Takes the same three outcome arrays as ASlotReelStrategy.StopSpin and DisplayOutcome.
		/// </summary>
		public abstract IEnumerator StopSpin (int[] reelBySymbolIndex, int[] reelPaddingBefore, int[] reelPaddingAfter);

		public abstract IEnumerator DoSpinBeginning ();

		public abstract IEnumerator DoSpinMiddle ();

		public abstract IEnumerator DoSpinEnding ();

		public abstract IEnumerator DoEndingDelay ();

		public abstract void MakeLastSlotSymbolFirst ();

		public abstract void MakeFirstSlotSymbolLast ();

		public abstract void SetFirstSlotSymbol (int symbolIndex = -1, int reelIndex = -1, int rowIndex = -1, bool showOverlays = true);

		public abstract void SetLastSlotSymbol (int symbolIndex = -1, int reelIndex = -1, int rowIndex = -1, bool showOverlays = true);

		public abstract void SetSlotSymbol (int index, int symbolIndex = -1, int reelIndex = -1, int rowIndex = -1, bool showOverlays = true);	

		public abstract void PositionForIntro ();

		public abstract IEnumerator PlayIntro ();

		public abstract IEnumerator Nudge (string nudgeModelName = "");

		public abstract IEnumerator DoNudge (int nudgeAmount, float duration, List<float> startYPositions);

		public virtual ASlotReelStrategy SlotReelStrategy
		{
			get;
			set;
		}

		public virtual ReelSpinConfiguration ConfigurationData
		{
			get;
			set;
		}

		public virtual List<AReelSpinSubStrategy> SubStrategies
		{
			get;
			set;
		}

		public virtual List<int> ReelStrip
		{
			get;
			set;
		}

		public virtual float ReelStripIndex
		{
			get;
			set;
		}

		public virtual bool IsSpinning
		{
			get;
			set;
		}

		public virtual bool IsLastMove
		{
			get;
			set;
		}

		public virtual float SymbolPositionDelta
		{
			get;
			set;
		}
	}
}
