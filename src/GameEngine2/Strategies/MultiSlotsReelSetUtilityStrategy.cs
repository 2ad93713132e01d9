/*
 * Splits one long reel list and one long payline index range into equal blocks, one block per
 * playfield. Callers use it to turn a global reel or payline index into a playfield index and a
 * local payline index. Init must run first: it counts the playfields from the container list and
 * divides the reel count among them. A name filter decides which symbols get a playfield
 * extension.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static GameEngine2.GameEvents;

namespace GameEngine2.Strategies
{
    public class MultiSlotsReelSetUtilityStrategy : AMultiSlotsReelSetUtilityStrategy
    {
		#region Protected Properties

		protected int totalReelSets;
		protected int totalReelsPerReelSet;
		protected List<string> playfieldOverlayToDisplayExtension = new List<string>();

		#endregion
        #region Methods

        public MultiSlotsReelSetUtilityStrategy(){}

		public override IEnumerator Init(int reelCount)
		{
			if (GameObjectContainerList == null)
				yield break;

			totalReelSets = GameObjectContainerList.GameObjects.Count;
			// Integer division: 20 reels over 4 playfields gives 5 reels each, and any remainder
			// is dropped. Both fields stay 0 when the container list is null.
			totalReelsPerReelSet = reelCount / totalReelSets;
			yield return null;
		}

		#endregion

		#region Properties
		public List<string> PlayfieldOverlayToDisplayExtension
		{
			get { return playfieldOverlayToDisplayExtension; }
			set {  playfieldOverlayToDisplayExtension = value; }
		}
		#endregion

		#region AMultiSlotsReelSetUtilityStrategy implementation

		/// <summary>
		/// Payline indices run in blocks of P, the current stage's payline count, one block per
		/// playfield. With P = 20 and 4 playfields, index 45 fails 45 &lt; 20 and 45 &lt; 40, then
		/// passes 45 &lt; 60, returning 2. An index at or past the end of the last block, such as
		/// 85, returns 0.
		/// </summary>
		public override int ActivePlayfieldIndexFromPaylineIndex (int index)
		{
			int id = 0;
			for (int i = 1; i <= totalReelSets; i++)
			{
				if (index < (i * GE2GameManager.GetInstance().getCurrentStage().MetaData.Paylines.PaylineList.Count))
				{
					return id;
				}
				id++;
			}
			return 0;
		}

		/// <summary>
		/// Reel 12 with 5 reels per set gives playfield 2.
		/// </summary>
		public override int GetPlayfieldIndexFromReelIndex(int index)
		{
			return index / TotalReelsPerReelSet();
		}

		/// <summary>
		/// Gives the payline's position within its playfield block: 45 % 20 = 5.
		/// </summary>
		public override int GetSinglePaylineIndex (int index)
		{
			return (index % GE2GameManager.GetInstance().getCurrentStage().MetaData.Paylines.PaylineList.Count);
		}

		public override int TotalReelSets ()
		{
			return totalReelSets;
		}

		public override int TotalReelsPerReelSet ()
		{
			return totalReelsPerReelSet;
		}

		/// <summary>
		/// An empty filter list lets every symbol through; otherwise the symbol's object name must
		/// contain one of the entries as a substring.
		/// </summary>
		public override bool HasSymbolPlayfieldExtension(ASlotSymbolStrategy symbol)
		{
			if(PlayfieldOverlayToDisplayExtension.Count == 0)
			{
				return true;
			}
			foreach(string allowedName in PlayfieldOverlayToDisplayExtension)
			{
				if(symbol.name.Contains(allowedName))
				{
					return true;
				}
			}
			return false;
		}
		#endregion
	}
}
