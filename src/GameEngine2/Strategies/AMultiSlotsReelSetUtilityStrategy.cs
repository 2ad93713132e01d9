/*
 * Abstract contract for multi-slot index mapping: Init is a coroutine taking the overall reel
 * count, and the remaining methods turn global reel or payline indices into a reel-set index or
 * per-set payline index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static GameEngine2.GameEvents;

namespace GameEngine2.Strategies
{
	/// <summary>
	/// Maps reel and payline indices across several reel sets shown side by side.
	/// </summary>
	public abstract class AMultiSlotsReelSetUtilityStrategy : AViewStrategy
	{
		/// <summary>
		/// One entry per reel set; the concrete Init divides the reel count by this list's
		/// GameObjects count.
		/// </summary>
		public virtual AGameObjectListStrategy GameObjectContainerList { set; get; }

		public abstract IEnumerator Init(int reelCount);
		public abstract int ActivePlayfieldIndexFromPaylineIndex (int index);
		public abstract int GetPlayfieldIndexFromReelIndex (int index);
		public abstract int GetSinglePaylineIndex (int index);
		public abstract int TotalReelSets();
		public abstract int TotalReelsPerReelSet();
		public abstract bool HasSymbolPlayfieldExtension(ASlotSymbolStrategy symbol);
	}
}
