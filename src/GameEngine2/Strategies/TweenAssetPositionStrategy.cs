/*
 * Moves TweenObject by a fixed local offset. Init records the object's local position, Play adds
 * ToPositionOffset to the current position and tweens there over Duration or jumps there, and
 * ResetPosition restores the recorded position. PlayToRevealOutcomePosition and Clear only yield
 * one frame here. GetRevealOutcomeResult fetches the reveal outcome model from the game manager
 * for subclasses.
 */
using System.Collections;
using UnityEngine;
using GameEngine2.ModelStrategies;

namespace GameEngine2.Strategies
{
	public class TweenAssetPositionStrategy : ATweenAssetPositionStrategy
	{
		//Properties
		protected Vector3 initialPosition;
		protected float duration;
		protected Vector3 toPositionOffset = Vector3.zero;
		protected bool resetPositionOnStop = true;
		
		public TweenAssetPositionStrategy() : base()
		{
		}
		
		#region implemented abstract members of ATweenAssetPositionStrategy
		/// <summary>
		/// Must run before ResetPosition; otherwise initialPosition is still the default zero
		/// vector.
		/// </summary>
		public override IEnumerator Init()
		{
			if ( TweenObject == null )
			{
				PSLog.LogError( "[Init] Tween Object has no reference", true, false );
				yield break;
			}
			
			initialPosition = TweenObject.transform.localPosition;
			yield return null;
		}
		#endregion
		
		#region Properties
		public float Duration
		{ 
		    get{ return duration; }
		    set{ duration = value; }
		}
		
		public Vector3 ToPositionOffset
		{ 
		    get{ return toPositionOffset; }
		    set{ toPositionOffset = value; }
		}
		
		public bool ResetPositionOnStop
		{ 
		    get{ return resetPositionOnStop; }
		    set{ resetPositionOnStop = value; }
		}
		#endregion
		
		//@override
		public override IEnumerator Play()
		{
			if ( TweenObject == null )
			{
				PSLog.LogError( "[Play] Tween Object has no reference", true, false );
				yield break;
			}
			
			// The offset is applied to the current position, so repeated Play calls add up. For
			// example, two calls with offset (0, 10, 0) move the object 20 units up.
			Vector3 newPosition = TweenObject.transform.localPosition + ToPositionOffset;
			// A Duration of zero or less places the object at once instead of tweening it.
			if ( Duration > 0 )
			{
				yield return StartCoroutine( TweenObject.transform.localPositionTo( Duration, newPosition ).waitForCompletion() );
			}
			else
			{
				TweenObject.transform.localPosition = newPosition;
			}
			
			yield return null;
		}
		
		//@override
		public override IEnumerator PlayToRevealOutcomePosition( string[] param )
		{
			yield return null;
		}
		
		//@override
		public override IEnumerator ResetPosition()
		{
			// Uses TweenObject without checking it, so TweenObject must be assigned.
			TweenObject.transform.localPosition = initialPosition;
			yield return null;
		}

		//@override
		public override IEnumerator Clear()
		{
			yield return null;
		}
		
		//@override
		public override RevealOutcomesModelStrategy GetRevealOutcomeResult()
		{
			// Returns null when the model is absent or has no PossibleWildFeature, so callers only
			// test for null.
			RevealOutcomesModelStrategy result = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<RevealOutcomesModelStrategy>();
			
			if ( result != null && result.PossibleWildFeature != null )
			{
				return result;
			}
			
			return null;
		}
	}
}
