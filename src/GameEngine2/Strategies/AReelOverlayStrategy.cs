/*
 * Contract for a reel overlay view that holds sub-strategies and has coroutine steps to
 * initialise, run and hide it.
 */
using System.Collections.Generic;
using System.Collections;

namespace GameEngine2.Strategies
{
	public abstract class AReelOverlayStrategy : AViewStrategy
	{
		public virtual List<AReelOverlaySubStrategy> ReelOverlaySubStrategies { get; set; }
		
		public abstract IEnumerator Init();
		
		public abstract IEnumerator Run();

		public abstract IEnumerator Hide();
	}
}
