/*
 * Extends symbol highlighting to reel lists that hold several games side by side, each game using
 * totalReelsPerGame consecutive reels. Init runs the base setup, then the multi-slot utility,
 * which supplies the game count and the reels per game. The utility also maps a global payline
 * index to a playfield and a per-game payline. Payline highlights shift per-game reel positions by
 * the playfield offset, bonus highlights are counted per game, and matrix highlights use global
 * reel indices as given.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static GameEngine2.GameEvents;
using GameEngine2.ModelStrategies;

namespace GameEngine2.Strategies
{
	// A version of the SlotSymbolHighlight strategy that is designed for slot games with multiple slot reel sets.
	// E.g. multiframe game, multiple games, etc.
	class MultiSlotsSlotSymbolHighlight : SlotSymbolHighlight
	{

		protected int totalReelsPerGame;
		protected int totalGamesDisplayed;
		protected int minimumBonusSymbolTriggerCount = 3;

		public MultiSlotsSlotSymbolHighlight()
		{
		}

		public override IEnumerator Init(List<ASlotReelStrategy> slotReelStrategies, float resolveSpeed, float waitTime)
		{
			yield return StartCoroutine(base.Init(slotReelStrategies, resolveSpeed, waitTime));
			// Without a utility strategy, Init stops here and both totals keep their default of 0.
			if (MultiSlotsReelSetUtilityStrategy == null)
				yield break;

			yield return StartCoroutine(MultiSlotsReelSetUtilityStrategy.Init(SlotReelStrategies.Count));

			totalGamesDisplayed = MultiSlotsReelSetUtilityStrategy.TotalReelSets();
			totalReelsPerGame = MultiSlotsReelSetUtilityStrategy.TotalReelsPerReelSet();
		}

		/// <summary>
		///  Highlights the symbols for the results of a payline.
		/// </summary>
		/// <returns>Coroutine.</returns>
		/// <param name="paylineIndex">Payline index.</param>
		/// <param name="paylineMask">Mask of the reels that contribute to the win.</param>
		protected override IEnumerator HighlightPaylineSymbols( int paylineIndex, int paylineMask )
		{
			// The playfield index times reels per game gives the first global reel of that game:
			// with 5 reels per game, playfield 1 starts at reel 5, so position 2 maps to reel 7.
			int resultOffset = MultiSlotsReelSetUtilityStrategy.ActivePlayfieldIndexFromPaylineIndex(paylineIndex) * totalReelsPerGame;
			int paylineDataIndex = MultiSlotsReelSetUtilityStrategy.GetSinglePaylineIndex(paylineIndex);
			// Loop through the symbols, only looking at the reels.
			List<int> symbols = parsedPaylines[paylineDataIndex];
			float accumulatedResolveTime = 0.0f;
			for (int reelPosition = 0; reelPosition < symbols.Count; ++reelPosition)
			{		
				int reelIndex = reelPosition + resultOffset;
				// Tests this reel position's bit in paylineMask; positions outside the mask are
				// skipped with no wait.
				if ( (paylineMask & (1 << reelPosition)) >> reelPosition == 1 )
				{				
					ASlotSymbolStrategy symbol = SlotReelStrategies[reelIndex].GetSlotSymbol( symbols[reelPosition] );
					highlightingSlotSymbols.Add( symbol );
					symbol.ShowHighlight();
					// Each highlighted symbol waits ResolveSpeed divided by the payline length.
					accumulatedResolveTime += (ResolveSpeed / symbols.Count);
					yield return new WaitForSeconds( ResolveSpeed / symbols.Count );
				}		
			}
			// The final wait brings the total up to WaitTime plus ResolveSpeed. With ResolveSpeed
			// 1, five positions and three highlighted, 0.6 has passed and WaitTime plus 0.4
			// remains.
			yield return new WaitForSeconds( WaitTime + ResolveSpeed - accumulatedResolveTime );
			StopHighlightingSymbols();
		}

		protected void ShowBonusHighlightsForReelSet( int reelIndex, List<ASlotSymbolStrategy> symbolList  )
		{
			// Fires at the last reel of each game or at the last reel overall; with 5 reels per
			// game, that is reels 4 and 9.
			if (((reelIndex + 1) % totalReelsPerGame == 0) || reelIndex == SlotReelStrategies.Count - 1)
			{
				if (symbolList.Count >= MinimumBonusSymbolTriggerCount)
				{
					foreach (ASlotSymbolStrategy symbol in symbolList)
					{
						highlightingSlotSymbols.Add( symbol );
						symbol.ShowHighlight();
					}
					
				}
				// Clearing here makes the trigger count apply per game rather than across all
				// games.
				symbolList.Clear();				
			}
		}		

		public AMultiSlotsReelSetUtilityStrategy MultiSlotsReelSetUtilityStrategy { get; set; }
		public int MinimumBonusSymbolTriggerCount { get { return minimumBonusSymbolTriggerCount; } set { minimumBonusSymbolTriggerCount = value; } }
		
		public override IEnumerator CyclePaylineOutcome( long[] winParameters )
		{
			// winParameters follows the PLW triple layout: index 0 is the payline index and index
			// 2 is the reel mask.
			coSymbolHighlight = StartCoroutine( HighlightPaylineSymbols( (int)winParameters[0], (int)winParameters[2] ) );
			yield return coSymbolHighlight;
		}	

		/// <summary>
		/// Shows the highlight on the bonus symbols.
		/// </summary>
		/// <returns>Coroutine.</returns>
		public override IEnumerator ShowBonusHighlight()
		{
			// Highlight bonus symbols from left to right.
			List<ASlotSymbolStrategy > symbolList = new List<ASlotSymbolStrategy>();

			// Bonus symbols are gathered reel by reel, and a game's set is highlighted only if it
			// reaches MinimumBonusSymbolTriggerCount, which defaults to 3.
			for ( int reelIndex = 0; reelIndex < SlotReelStrategies.Count; ++reelIndex )
			{
				ASlotReelStrategy slotReel = SlotReelStrategies[reelIndex];
				for (int symbolIndex = 0; symbolIndex < slotReel.OutcomeSymbolsCount; ++symbolIndex )
				{
					ASlotSymbolStrategy slotSymbol = slotReel.SlotSymbolStrategies[ slotReel.BeforeOutcomeSymbolsCount + symbolIndex ];
					
					string symbol = slotSymbol.CurrentSymbolName;
					// This is a substring match, so any symbol name containing BonusSymbolName
					// counts.
					if ( symbol.Contains( BonusSymbolName ) )
					{
						symbolList.Add( slotSymbol );
					}
				}
				ShowBonusHighlightsForReelSet( reelIndex, symbolList );
			}

			yield return new WaitForSeconds( WaitTime );
		}

		/// <summary>
		/// Highlights the symbols in the reel matrix (e.g. non-payline games such as Scatter)
		/// </summary>
		public override IEnumerator HighlightSymbols( int[][] reelRowsContributing )
		{
			// Each pair is a global reel index and a row, with no playfield offset applied.
			foreach ( int[] reelRow in reelRowsContributing )
			{
				ASlotSymbolStrategy slotSymbol = SlotReelStrategies[reelRow[0]].GetSlotSymbol(reelRow[1]);
				highlightingSlotSymbols.Add( slotSymbol );
				slotSymbol.ShowHighlight();
			}
			yield return new WaitForSeconds( WaitTime + ResolveSpeed );
			StopHighlightingSymbols();
		}

	}

}
