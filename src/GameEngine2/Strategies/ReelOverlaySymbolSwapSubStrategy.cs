/*
 * Replaces the symbols on overlaid reels with random names when the overlay is hidden. Init and
 * Run only record the model, and Resolve does nothing. Hide, once it has a recorded model, a swap
 * strategy and a reel set, finds every reel whose ReelIndex the model lists as overlaid and swaps
 * each of its symbols.
 */
using System.Collections.Generic;
using System.Collections;
using GameEngine2.ModelStrategies;

namespace GameEngine2.Strategies
{
	public class ReelOverlaySymbolSwapSubStrategy : AReelOverlaySubStrategy 
	{
		public ReelOverlaySymbolSwapSubStrategy ()
		{
		}
		
		
		#region     Component Getters/Setters
		
		public AReelSetStrategy ReelSetStrategy
		{ 
			get; 
			set; 			
		}
		#endregion
		
		#region     GameObject Getters/Setters
		
		public ASwapSymbolStrategy SwapSymbolStrategy
		{ 
			get; 
			set; 			
		}
		#endregion
		
		public override IEnumerator Init (ReelColumnLockModelStrategy model)
		{
			yield return StartCoroutine (Run(model));
		}
		
		/// <summary>
		/// Names are drawn uniformly from the first strip of the current stage's "Reels" strips;
		/// Random.Range with int bounds excludes the maximum, so the index stays inside that strip.
		/// The name passes through the shared SwapSymbolName property, which is overwritten for the
		/// next symbol right after each swap is started, and the swaps are not awaited.
		/// </summary>
		protected IEnumerator SwapSymbolsInReel(ASlotReelStrategy reel)
		{
			List<List<string>> reelStrip = null;
			GE2GameManager.GetInstance ().getCurrentStage().MetaData.ReelStrips.ReelStripsDictionary.TryGetValue("Reels", out reelStrip);
			
			if (reelStrip == null)
			{
				yield break;
			}
			
			foreach( ASlotSymbolStrategy symbol in reel.SlotSymbolStrategies)
			{										
				int index = UnityEngine.Random.Range (0, reelStrip[0].Count);
				SwapSymbolStrategy.SwapSymbolName = reelStrip[0][index];
				
				StartCoroutine(SwapSymbolStrategy.SwapSymbolAsset (symbol));
			}
			
			yield return null;
		}
		
		public override IEnumerator Run (ReelColumnLockModelStrategy model)
		{
			PreviousReelLockModel = model;
			yield return null;
		}

		public override IEnumerator Resolve (ReelColumnLockModelStrategy model)
		{
			yield return null;
		}
		
		public override IEnumerator Hide ()
		{
			if (PreviousReelLockModel == null || SwapSymbolStrategy == null || ReelSetStrategy == null)
			{
				yield break;
			}
			
			List<int> overlayReels = PreviousReelLockModel.GetOverlayReels ();			
			
			foreach (ASlotReelStrategy reel in ReelSetStrategy.SlotReelStrategies)
			{
				if(overlayReels.Contains( reel.ReelIndex ))
				{
					yield return StartCoroutine (SwapSymbolsInReel (reel));
				}					
			}
			
			yield return null;
		}
	}
}
