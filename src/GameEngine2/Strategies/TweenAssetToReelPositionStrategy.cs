/*
 * Moves the parent of TweenObject, in world space, to the centre of the first reel that has
 * overlay rows in the reveal outcome, while keeping the object's own z. Duration and the choice
 * between tweening and jumping work as in the base class.
 */
using System.Collections;
using UnityEngine;
using GameEngine2.ModelStrategies;

namespace GameEngine2.Strategies
{
	public class TweenAssetToReelPositionStrategy : TweenAssetPositionStrategy
	{
		public ReelSetStrategy ReelSet { get; set; }
		public TweenAssetToReelPositionStrategy():base()
		{
		}

		/// <summary>
		/// For example, overlay rows [[], [], [1]] give reel 2's CenterPosition. Missing ReelSet or
		/// wild feature data, or overlay lists that are all empty, give the zero vector.
		/// </summary>
		protected Vector3 ReelPosition( RevealOutcomesModelStrategy result )
		{
			Vector3 position = Vector3.zero;
			
			if ( ReelSet == null || 
				 result.PossibleWildFeature == null ||
				 result.PossibleWildFeature.Length == 0 )
			{
				PSLog.LogError( "[ReelPosition] Reveal Outcome Result does not exist.", true, false );
				return position;
			}

			int[][] indicies = result.PossibleWildFeature[0].PerReelRowIndicesForOverlay;
			if ( result.PossibleWildFeature[ 0 ].PerReelRowIndicesForOverlay != null )
			{
				for ( int i = 0; i < indicies.Length; i++ )
				{
					if ( indicies[ i ].Length > 0 )
					{
						ASlotReelStrategy slotReel = ReelSet.SlotReelStrategies[ i ];
						position = slotReel.CenterPosition;
						break;
					}
				}
			}
			
			return position;
		}

		#region implemented abstract members of ATweenAssetPositionStrategy
		public override IEnumerator PlayToRevealOutcomePosition( string[] param )
		{
			if ( TweenObject == null )
			{
				PSLog.LogError( "[PlayWithRevealOutcome] Tween Object has no reference", true, false );
				yield break;
			}
			
			RevealOutcomesModelStrategy result = GetRevealOutcomeResult();
			if ( result == null )
			{
				PSLog.LogError( "[PlayWithRevealOutcome] Reveal Outcome Result does not exist.", true, false );
				yield break;
			}
			
			//assumes one reveal outcome and one overlay exists
			Vector3 position = ReelPosition( result );
			//Coutning for parallax within overlay camera, set position.z to be the same as reel
			position = new Vector3( position.x, position.y, TweenObject.transform.position.z );
			
			// A Duration of zero or less moves the parent at once.
			if ( Duration > 0 )
			{
				// The parent is moved rather than TweenObject itself, so everything under that
				// parent travels with it.
				yield return StartCoroutine( TweenObject.transform.parent.positionTo( Duration, position ).waitForCompletion() );
			}
			else
			{
				TweenObject.transform.parent.position = position;
			}
			
			yield return null;
		}
		#endregion
	}
}
