/*
 * Base for reel-level view hooks: a subclass keeps its owning reel strategy, sets it up in Init,
 * and runs coroutines when the reel starts and stops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameEngine2;

namespace GameEngine2.Strategies
{
	/// <summary>
	/// Sub view strategy for slot reels.
	/// </summary>
	public abstract class ASlotReelSubStrategy : AViewStrategy 
	{		
		#region public members

		public virtual ASlotReelStrategy SlotReelStgy { get; set; }

		#endregion

		#region constructors
		
		protected ASlotReelSubStrategy()
		{
		}

		#endregion

		#region public methods
		#region public abstract methods
		
		/// <summary>
		/// The subclasses shown set SlotReelStgy here, and both hooks read it, so Init must run
		/// first.
		/// </summary>
		public abstract void Init(ASlotReelStrategy slotReelStrategy);

		public abstract IEnumerator OnReelStart();

		public abstract IEnumerator OnReelStop();
		
		#endregion
		#endregion
	}
}
