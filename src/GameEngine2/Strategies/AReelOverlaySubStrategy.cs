/*
 * Contract for one piece of a reel overlay, driven by the column-lock model through init, run,
 * resolve and hide coroutines. PreviousReelLockModel lets Hide, which takes no model, reuse an
 * earlier one.
 */
using System.Collections.Generic;
using System.Collections;
using GameEngine2.ModelStrategies;

namespace GameEngine2.Strategies
{
	public abstract class AReelOverlaySubStrategy : AViewStrategy
	{
		protected ReelColumnLockModelStrategy PreviousReelLockModel
		{ 
			get; 
			set; 			
		}
		
		public abstract IEnumerator Init (ReelColumnLockModelStrategy component);
		
		public abstract IEnumerator Run (ReelColumnLockModelStrategy component);

		public abstract IEnumerator Resolve (ReelColumnLockModelStrategy component);

		public abstract IEnumerator Hide ();

	}
}
