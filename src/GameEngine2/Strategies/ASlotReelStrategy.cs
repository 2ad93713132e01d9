/*
 * Defines the abstract contract for one slot reel: setting it up from an outcome and a reel strip,
 * displaying outcomes, spinning and stopping through coroutines, and answering queries about the
 * symbols it holds. Its properties link the reel to its symbol strategies, its sub-strategies and
 * the AReelSpinStrategy that animates it. They also record its index, its place in the stop order
 * and its outcome symbol counts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameEngine2.Strategies;

namespace GameEngine2.Strategies
{
	public abstract class ASlotReelStrategy : AViewStrategy
	{
		/// <summary>
		/// StopSpin takes a callback of this type, whose parameter is the reel itself.
		/// </summary>
		public delegate void StopSpinCompleteCallback (ASlotReelStrategy slotReel);

		public abstract void Init (int reelIndex, int[] reelBySymbolIndex, int[] reelPaddingBefore, int[] reelPaddingAfter, List<int> reelStrip);

		public abstract void DisplayOutcome (int[] reelBySymbolIndex, int[] reelPaddingBefore, int[] reelPaddingAfter);

		public abstract List<ASlotSymbolStrategy> VisibleSymbols ();

		public abstract void Reset ();

		public abstract IEnumerator StartSpin ();

		public abstract IEnumerator StopSpin (int[] reelBySymbolIndex, int[] reelPaddingBefore, int[] reelPaddingAfter, StopSpinCompleteCallback stopSpinCompleteCallback);

		public abstract ASlotSymbolStrategy GetSlotSymbol (int index);

		public abstract bool Contains (string symbolName);

		public abstract int SymbolCount (string symbolName);

		public abstract bool IsReelStopped ();

		public abstract void PositionForIntro ();

		public abstract IEnumerator PlayIntro ();

		public abstract IEnumerator Fade (string[] parameters);

		public virtual List<ASlotSymbolStrategy> SlotSymbolStrategies
		{
			get;
			set;
		}

		public virtual List<ASlotReelSubStrategy> SlotReelSubStrategies
		{
			get;
			set;
		}

		public virtual AReelSpinStrategy ReelSpinStrategy
		{
			get;
			set;
		}

		public virtual int ReelIndex
		{
			get;
			set;
		}

		/// <summary>
		/// ReelStopSoundStrategy checks this stop-order position, not ReelIndex, against a
		/// configuration's ValidIndices.
		/// </summary>
		public virtual int StopSpinReelOrderIndex
		{
			get;
			set;
		}

		public virtual int OutcomeSymbolsCount
		{
			get;
			set;
		}

		public virtual int BeforeOutcomeSymbolsCount
		{
			get;
			set;
		}

		public virtual int AfterOutcomeSymbolsCount
		{
			get;
			set;
		}

		public virtual int[] ReelBySymbolIndex
		{
			get;
			set;
		}

		public virtual Vector3 CenterPosition
		{
			get;
			set;
		}

		/// <summary>
		/// ReelStopSoundStrategy sets this to true when it picks a stop sound for the reel.
		/// </summary>
		public virtual bool ReelStopSoundTriggered
		{
			get;
			set;
		}
		
	}
}
