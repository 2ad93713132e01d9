/*
 * Selects the overlay positions from a reveal outcome that lie on one side of a starting symbol
 * and returns them as (reel, row + 1) pairs. Flags choose before or after the starting symbol,
 * whether the starting symbol itself is added first, whether only the starting symbol is returned,
 * and whether the finished list is reversed. Only the first wild feature's overlay is read.
 */
using GameEngine2.ModelStrategies;
using UnityEngine;
using System.Collections.Generic;

namespace GameEngine2.Strategies
{
	public class TweenAssetGetSplitReelAndSymbolIndices : AReelAndSymbolIndicesGetter
	{
		#region Properties
		public bool AfterStartingSymbol { get; set; }
		
		public bool IncludeStartingSymbol { get; set; }
		
		public bool OnlyStartingSymbol { get; set; }
		
		public bool ReverseIndices { get; set; }
		#endregion
		
		#region implemented abstract members of AReelAndSymbolIndicesGetter
		public override List<Vector2> GetReelAndSymbolIndices( ASlotSymbolStrategy startingSymbol, 
		                                                       RevealOutcomesModelStrategy result )
		{
			List<Vector2> indices = new List<Vector2>();
			// With no wild feature data the list is empty, even when OnlyStartingSymbol or
			// IncludeStartingSymbol is set.
			if ( result == null || result.PossibleWildFeature == null || result.PossibleWildFeature.Length == 0 )
			{
				return indices;
			}
			
			if ( OnlyStartingSymbol )
			{
				indices.Add( new Vector2( startingSymbol.ReelIndex, startingSymbol.RowIndex + 1 ) );
				return indices;
			}
			
			int[][] indicesArray = result.PossibleWildFeature[ 0 ].PerReelRowIndicesForOverlay;
			//We currently assume reveal outcome result has one overlay, need to override this strategy for other cases
			int reelLoopStartIndex = 0;
			// Before mode scans reels 0 up to and including the starting reel. After mode scans
			// from the starting reel to the last reel with overlay data.
			int reelLoopEndIndex = startingSymbol.ReelIndex + 1;
			System.Func<int,int,ASlotSymbolStrategy,bool> condition = BeforeStartingSymbolCondition ;
			if ( AfterStartingSymbol )
			{
				reelLoopStartIndex = startingSymbol.ReelIndex;
				reelLoopEndIndex = indicesArray.Length;
				condition = AfterStartingSymbolCondition ;
			}
			
			if ( IncludeStartingSymbol )
			{
				// The starting symbol goes in first, so ReverseIndices moves it to the end.
				indices.Add( new Vector2( startingSymbol.ReelIndex, startingSymbol.RowIndex + 1 ) );
			}
				
			for ( int reelLoopIndex = reelLoopStartIndex; reelLoopIndex < reelLoopEndIndex; reelLoopIndex ++ )
			{
				if ( indicesArray[ reelLoopIndex ].Length > 0 )
				{
					for ( int symbolIndex = 0; symbolIndex < indicesArray[ reelLoopIndex ].Length; symbolIndex ++ )
					{
						//Animation index starts at 1
						int symbolLoopIndex = indicesArray[ reelLoopIndex ][ symbolIndex ] + 1;
						// For example, take a start at reel 2, row 1 (1-based 2) in before mode.
						// All positions on reels 0 and 1 pass. On reel 2, overlay rows [0, 1, 3]
						// become 1, 2 and 4, and only 1 passes.
						if ( condition( reelLoopIndex, symbolLoopIndex, startingSymbol ) )
						{
							indices.Add( new Vector2( reelLoopIndex, symbolLoopIndex ) );
						}
					}
				}
			}
			
			if ( ReverseIndices )
			{
				indices.Reverse();
			}
			
			return indices;
		}
		#endregion
		
		/// <summary>
		/// Within the scanned range, earlier reels pass entirely, while on the starting reel only
		/// rows above the starting symbol pass. The symbol's own row never passes, so including it
		/// cannot add it twice.
		/// </summary>
		protected bool BeforeStartingSymbolCondition( int reelIndex, int symbolIndex, ASlotSymbolStrategy startinSymbol )
		{
			return reelIndex < startinSymbol.ReelIndex || 
				   symbolIndex < startinSymbol.RowIndex + 1;
		}
		
		/// <summary>
		/// The mirror of the before condition: later reels pass entirely, and on the starting reel
		/// only rows below the starting symbol pass.
		/// </summary>
		protected bool AfterStartingSymbolCondition( int reelIndex, int symbolIndex, ASlotSymbolStrategy startingSymbol )
		{
			return reelIndex > startingSymbol.ReelIndex || 
				   symbolIndex > startingSymbol.RowIndex + 1;
		}
	}
}
