/*
 * Adds to the animation controller behaviour driven by the reveal outcome model and ReelSet.
 * PlayAnimationAtOutcomeReelPosition builds an animation name from a prefix, a 1-based index taken
 * from the first overlay's row data and a postfix, then plays it through the base Play.
 * HandleCuePointStrategies reacts to animation cue point values and can do two things. It can
 * start a symbol asset swap using the value with CuePointEventName removed. It can also decode a
 * reel, symbol and animation name from the value and run AnimateSymbolSubStrategy on the matching
 * displayed symbol. Both lookups need ReelSet to be assigned.
 */
using System.Collections;
using GameEngine2.ModelStrategies;
using GameEngine2;
using UnityEngine;

namespace GameEngine2.Strategies
{
	public class OutcomeAnimationControllerStrategy : AnimationControllerStrategy
	{
		#region Properties
		public SwapSymbolStrategy SwapSymbolStrategy { get; set; }
		
		public AnimateSymbolSubStrategy AnimateSymbolSubStrategy { get; set; }
		
		public AReelSetStrategy ReelSet { get; set; }
		#endregion
		
		public OutcomeAnimationControllerStrategy() : base()
		{
		}
		
		/// <summary>
		/// Returns the model only when it exists and has PossibleWildFeature, so callers only need
		/// to test for null.
		/// </summary>
		protected RevealOutcomesModelStrategy GetRevealOutcomeResult()
		{
			RevealOutcomesModelStrategy result = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<RevealOutcomesModelStrategy>();
			
			if ( result != null && result.PossibleWildFeature != null )
			{
				return result;
			}
			
			return null;
		}
		
		/// <summary>
		/// Returns the first entry of the first non-empty reel's overlay row list, plus one. For
		/// example, [[], [2, 3]] gives 3. It returns -1 when ReelSet is unset, when there is no
		/// overlay data, or when every reel list is empty.
		/// </summary>
		protected int ReelIndexToPlayAnimation( RevealOutcomesModelStrategy result )
		{
			if ( ReelSet == null )
			{
				PSLog.LogError( "[ReelIndexToPlayAnimation] Reel Set reference does not exist.", true, false );
				return -1;
			}
			
			if ( result != null  && 
			     result.PossibleWildFeature != null && 
			     result.PossibleWildFeature.Length > 0 )
			{
				//We currently assume reveal outcome result has one overlay
				int[][] indicies = result.PossibleWildFeature[0].PerReelRowIndicesForOverlay;
				for ( int i = 0; i < indicies.Length; i++ )
				{
					if ( indicies[ i ].Length > 0 )
					{
						//Animation index starts at 1
						return indicies[ i ][ 0 ] + 1;
					}
				}
			}
			
			return -1;
		}
		
		/// <summary>
		/// Scans the symbols of the given reel and returns the first one whose current name
		/// matches. It returns null when ReelSet is unset, when reelIndex is at or beyond the reel
		/// count, or when no symbol matches.
		/// </summary>
		protected ASlotSymbolStrategy SlotSymbolDisplayed( string symbolName, int reelIndex )
		{
			if ( ReelSet == null )
			{
				PSLog.LogError( "[SlotSymbolDisplayed] Reel Set reference does not exist.", true, false );
				return null;
			}
			
			if ( ReelSet.SlotReelStrategies.Count <= reelIndex )
			{
				PSLog.LogError( "[SlotSymbolDisplayed] Reel Index is invalid.", true, false );
				return null;
			}
			
			ASlotReelStrategy slotReel = ReelSet.SlotReelStrategies[ reelIndex ];
			foreach ( ASlotSymbolStrategy slotSymbol in slotReel.SlotSymbolStrategies )
			{
				//Currently on assumes visible symbols are displayed
				if ( slotSymbol.CurrentSymbolName == symbolName )
				{
					return slotSymbol;
				}
			}
			
			return null;
		}
		
		//Parameter = prefix, postfix
		public IEnumerator PlayAnimationAtOutcomeReelPosition( string[] param )
		{
			// Without a reveal outcome that has wild feature data, nothing is played.
			RevealOutcomesModelStrategy result = GetRevealOutcomeResult();
			if ( result == null )
			{
				PSLog.LogError( "[PlayAnimationAtOutcomeReelPosition] Reveal Outcome doesn't exist.", true, false );
				yield break;
			}
			
			string preAnimName = string.Empty;
			if ( param.Length > 0 )
			{
				preAnimName = param[ 0 ];
			}
			
			string postAnimName = string.Empty;
			if ( param.Length > 1 )
			{
				postAnimName = param[ 1 ];
			}
			
			int index = ReelIndexToPlayAnimation( result );
			if ( index == -1 )
			{
				PSLog.LogError( "[PlayAnimationAtOutcomeReelPosition] Reel Index is invalid.", true, false );
				yield break;
			}
			
			string[] animationName = new string[ 1 ];
			// The index is inserted between the two parts. For example, prefix "A", postfix "B"
			// and index 3 give "A3B".
			animationName[ 0 ] = preAnimName + index + postAnimName;
			// Waits for the base class Play to finish before this coroutine completes.
			yield return StartCoroutine( Play( animationName ) );
		}
		
		//@override 
		public override void HandleCuePointStrategies( string value )
		{
			//Handle swap symbol asset
			if ( SwapSymbolStrategy != null )
			{
				// The swap coroutine is started but not awaited, so the animate branch below runs
				// in the same call for the same cue value.
				string symbolName = value.Replace( CuePointEventName, string.Empty );
				string[] param = new string[ 1 ];
				param[ 0 ] = symbolName;
				StartCoroutine( SwapSymbolStrategy.SwapSymbolAssetOnReelFromRevealOutcomeResult( param ) );
			}
			
			//Handle animate symbol
			if ( AnimateSymbolSubStrategy != null )
			{
				// The value is split on underscores into the fields reel, symbol name, animation
				// name and cue point.
				string[] input = value.Split( '_' );
				
				//representation =  [ReelIndex_SymbolName_AnimationName_CuePoint]
				int reelIndex = -1;
				if ( input.Length > 0 )
				{
					// The reel index is the single character at position 4 of the first field, so
					// only reels 0 to 9 can be encoded. A first field shorter than five characters
					// makes Substring throw.
					int.TryParse( input[ 0 ].Substring( 4, 1 ), out reelIndex );
				}
				
				string symbolName = string.Empty;
				if ( input.Length > 1 )
				{
					symbolName = input[ 1 ];
				}
				
				string animationName = string.Empty;
				if ( input.Length > 2 )
				{
					animationName = input[ 2 ];
				}
				
				// All three fields must be present; otherwise the error is logged and no symbol is
				// animated.
				if ( reelIndex == -1 || symbolName == string.Empty || animationName == string.Empty )
				{
					PSLog.LogError( "[HandleCuePointStrategies] Animation name doesn't exist from animation event [ReelIndex_SymbolName_AnimationName_CuePoint].", true, false );
					return;
				}
				
				ASlotSymbolStrategy slotSymbol = SlotSymbolDisplayed( symbolName, reelIndex );
				if ( slotSymbol == null )
				{
					PSLog.LogError( "[HandleCuePointStrategies] Slot Symbol has no reference for cue point animation.", true, false );
					return;
				}
				
				//Disable animator so generic animations could play
				Animator animator = slotSymbol.SlotSymbolObject.GetComponent<Animator>();
				if ( animator != null )
				{
					animator.enabled = false;
				}
				
				// Init binds the sub-strategy to the found symbol before Animate runs, so the
				// order of these two calls matters.
				AnimateSymbolSubStrategy.Init( slotSymbol );
				AnimateSymbolSubStrategy.Animate( symbolName, animationName );
			}
		}
	}
}
