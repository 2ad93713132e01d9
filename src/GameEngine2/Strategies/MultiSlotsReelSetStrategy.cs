/*
 * Extends the base reel set for layouts that show several slot games side by side, keeping two
 * per-spin maps of reel locks that StartSpin empties before the base spin begins. IsReelLockActive
 * reads those maps. Stop callbacks pass through a coroutine that forwards straight to the base
 * handler. A helper finds a symbol's sprite by matching the symbol's name against child objects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static GameEngine2.GameEvents;

namespace GameEngine2.Strategies
{
    public class MultiSlotsReelSetStrategy : ReelSetStrategy
    {
        #region Protected Properties
        /// <summary>
        /// Maps a lock key to a symbol ID; it is emptied at the start of every spin along with the
        /// lock-reel map.
        /// </summary>
        protected Dictionary<int, int> reelLockIndexToSymbolID = new Dictionary<int, int>();
        protected Dictionary<int, List<int>> reelLockIndexToLockReels = new Dictionary<int, List<int>>(); 
		protected int totalGamesDisplayed = 4;
		#endregion

        #region Methods

        public MultiSlotsReelSetStrategy(){}

		public override IEnumerator Init()
        {
			yield return StartCoroutine(base.Init());
        }

		/// <summary>
		/// Returns true only when reelIndex is neither a key of reelLockIndexToLockReels nor listed
		/// in any of its reel lists; with the map empty, as right after StartSpin, every reel gives
		/// true.
		/// </summary>
		protected bool IsReelLockActive(int reelIndex)
		{
			bool active = true;

			foreach (KeyValuePair<int, List<int>> reelLockKVP in reelLockIndexToLockReels)
			{
				if (reelLockKVP.Key == reelIndex || reelLockKVP.Value.Contains(reelIndex))
				{
					active = false;
					break;
				}
			}

			return active;
		}

		/// <summary>
		/// Calls the base stop handler at once, before its first yield, so the base work happens in
		/// the same frame the coroutine is started.
		/// </summary>
		protected IEnumerator WaitForReelStopCompletion(ASlotReelStrategy slotReel)
		{
			base.ReelStoppedCompleteCallback(slotReel);
			yield break;
		}

		/// <summary>
		/// Returns the sprite of the first child of the symbol object whose name equals the
		/// symbol's name for symbolID. The search stops at that child even when it has no
		/// SpriteRenderer, which gives null; a null symbol or no matching child also gives null.
		/// </summary>
		protected Sprite GetSymbolSpriteFromID(ASlotSymbolStrategy slotSymbol, int symbolID)
		{
			Sprite symbolSprite = null;
			if(slotSymbol != null)
			{
				string spriteName = slotSymbol.GetSymbolName(symbolID);
				foreach(Transform child in slotSymbol.SlotSymbolObject.transform)
				{
					if (spriteName.CompareTo(child.gameObject.name) == 0)
					{
						SpriteRenderer childSpriteRenderer = child.gameObject.GetComponent<SpriteRenderer>();
						if (childSpriteRenderer != null)
						{
							symbolSprite = childSpriteRenderer.sprite;
						}
						break;
					}
				}
			}

			return symbolSprite;
		}
        #endregion

        #region Properties
		public int TotalGamesDisplayed
		{
			get { return totalGamesDisplayed; }
			set {  totalGamesDisplayed = value; }
		}
        #endregion

        #region AViewStrategy implementation

        public override IEnumerator StartSpin()
		{
			// Both lock maps are emptied before the base spin starts, so locks from the previous
			// spin never affect this one.
			reelLockIndexToLockReels.Clear();
			reelLockIndexToSymbolID.Clear();
			yield return StartCoroutine(base.StartSpin());
		}

        public override IEnumerator StopSpin()
        {
            yield return StartCoroutine(base.StopSpin());
        }
		
		public override void ReelStoppedCompleteCallback(ASlotReelStrategy slotReel)
		{
			StartCoroutine(WaitForReelStopCompletion(slotReel));
		}

		#endregion
	}
}
