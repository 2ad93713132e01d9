/*
 * Contract for swapping slot symbol assets on a reel set, either from the reveal outcome result or
 * for one symbol. The target name and the post-effect parent names are held in properties.
 */
using System.Collections.Generic;
using System.Collections;

namespace GameEngine2.Strategies
{
	public abstract class ASwapSymbolStrategy : AViewStrategy
	{
		public virtual ReelSetStrategy ReelSet
		{ 
			get; 
			set; 			
		}
		
		public virtual string SwapSymbolName
		{ 
			get; 
			set; 			
		}

		public virtual List<string> PostEffectsParentName
		{ 
			get; 
			set; 			
		}
		
		public abstract IEnumerator SwapSymbolAssetOnReelFromRevealOutcomeResult(string[] param);
		
		public abstract IEnumerator SwapAllSymbolAssetsFromRevealOutcomeResult();
		
		public abstract IEnumerator SwapSymbolAsset(ASlotSymbolStrategy symbol, bool showOverlay = false);
		
		public abstract IEnumerator ResetEffectsFromRevealOutcomeResult();
	}
}
