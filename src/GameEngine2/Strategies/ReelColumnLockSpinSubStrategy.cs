/*
 * Hides symbol overlays on reels that the column-lock model marks as overlay reels. The middle
 * phase of a spin is the only one that does work. It looks up the ReelColumnLockModelStrategy from
 * the game model and checks whether this reel's index is in its overlay list. If so, it runs every
 * sub-strategy's HideSymbolOverlay on every symbol of the reel, one after another. All other
 * phases just yield a single frame.
 */
using UnityEngine;
using System.Collections;
using static GameEngine2.GameEvents;
using System.Collections.Generic;
using GameEngine2.ModelStrategies;

namespace GameEngine2.Strategies
{
	public class ReelColumnLockSpinSubStrategy : AReelSpinSubStrategy
	{

		#region Public Methods

		public ReelColumnLockSpinSubStrategy()
		{
		}

		protected IEnumerator HideLockedOverlays(ASlotReelStrategy reel)
		{
			// If no such model is registered, nothing is hidden.
			ReelColumnLockModelStrategy comp = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<ReelColumnLockModelStrategy>(string.Empty, string.Empty, true);
			if(comp == null) yield break;

			List<int> overlayReels = comp.GetOverlayReels();
			if(overlayReels.Contains(reel.ReelIndex))
			{
				for(int i = 0; i < reel.SlotSymbolStrategies.Count; i++)
				{
					ASlotSymbolStrategy symbol = reel.SlotSymbolStrategies[i];
					// Each hide coroutine is awaited before the next starts, so the middle phase
					// takes as long as all of them together.
					for(int s = 0; s < symbol.SubStrategies.Count; s++)
					{
						ASlotSymbolSubStrategy symbolSub = symbol.SubStrategies[s];
						yield return StartCoroutine(symbolSub.HideSymbolOverlay(symbol));
					}
				}
			}
		}

		
		#endregion
		
		public override IEnumerator StartSpin(AReelSpinStrategy baseStrategy)
		{
			yield return null;
		}
		
		public override IEnumerator ContinueSpin(AReelSpinStrategy baseStrategy)
		{
			yield return null;
		}
		
		public override IEnumerator StopSpin(AReelSpinStrategy baseStrategy, 
		                                     int[] reelBySymbolIndex, 
		                                     int[] reelPaddingBefore, 
		                                     int[] reelPaddingAfter)
		{
			yield return null;
		}
		
		public override IEnumerator DoSpinBeginning(AReelSpinStrategy baseStrategy)
		{
			yield return null;
		}
		
		public override IEnumerator DoSpinMiddle(AReelSpinStrategy baseStrategy)
		{
			yield return StartCoroutine(HideLockedOverlays(baseStrategy.SlotReelStrategy));
		}
		
		public override IEnumerator DoSpinEnding(AReelSpinStrategy baseStrategy)
		{
			yield return null;
		}
		
		public override IEnumerator DoEndingDelay(AReelSpinStrategy baseStrategy)
		{
			yield return null;
		}
		
		public override IEnumerator PlayIntro(AReelSpinStrategy baseStrategy)
		{
			yield return null;
		}
	}
}
