/*
 * Abstract contract for coroutine-driven strategies that move TweenObject. They can initialise it,
 * play a move, move it to a reveal outcome position, reset it and clear it, and they give access
 * to the reveal outcome model.
 */
using System.Collections;
using GameEngine2.ModelStrategies;
using UnityEngine;

namespace GameEngine2.Strategies
{
	public abstract class ATweenAssetPositionStrategy : AViewStrategy 
	{
		#region Properties
		public virtual GameObject TweenObject { get; set; }
		#endregion

		protected ATweenAssetPositionStrategy():base()
        {
        }

		public abstract IEnumerator Init();
		
		public abstract IEnumerator Play();

		public abstract IEnumerator PlayToRevealOutcomePosition( string[] param );
		
		public abstract IEnumerator ResetPosition();
		
		public abstract IEnumerator Clear();
		
		public abstract RevealOutcomesModelStrategy GetRevealOutcomeResult();
	}
}
