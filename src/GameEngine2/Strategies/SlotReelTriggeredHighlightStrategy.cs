/*
 * Highlights a reel only when its stop sound has been triggered, without any symbol-name check,
 * using the inherited timed highlight coroutine.
 */
using UnityEngine;

using static GameEngine2.GameEvents;

namespace GameEngine2.Strategies
{
	public class SlotReelTriggeredHighlightStrategy : SlotReelHighlightStrategy
	{
		public SlotReelTriggeredHighlightStrategy()
		{
		}
		
		#region Public Methods
		public override void HighlightReel(ASlotReelStrategy slotReel)
		{
			if(!slotReel.ReelStopSoundTriggered)
			{
				return;
			}
			
			StartCoroutine(coCreateHighlightEffect(slotReel));
		}
		
		#endregion
	}
	
}
