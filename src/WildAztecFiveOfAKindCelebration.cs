/*
 * Finds winning paylines whose five positions all match, with wild symbols substituting, and
 * gathers the reel symbol objects for the celebration. The constructor can copy one reel's symbol
 * indices onto other reels before the check runs. CheckSymbolsFiveOfKind walks m_PLW in steps of
 * three, treats the first value of each triple as a payline number and looks up that payline in
 * the metadata registered with GameManager. It then compares symbols reel by reel through
 * CheckNext.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.WildAztecGameModels;

public class WildAztecFiveOfAKindCelebration : GarvetraFiveOfAKindCelebration
{
	protected IList<string> m_wildSymbols;

	public WildAztecFiveOfAKindCelebration(long[] PLW, int[][] ReelsBySymbolIndex, GameObject fxPrefab, IList<string> validSymbols, IList<string> symbolsAtIndexPosition, SlotReel[] slotReels, IList<string> wildSymbols, int sourceReelIndex = 0, int[] destinationReelIndices = null)
		: base(PLW, ReelsBySymbolIndex, fxPrefab, validSymbols, symbolsAtIndexPosition, slotReels,null)
	{
		m_wildSymbols = wildSymbols;

		//override the reels to use a specific reel
		if(destinationReelIndices != null)
		{
			for(int j=0; j<destinationReelIndices.Length; j++)
			{
				for(int i=0; i< m_ReelsBySymbolIndex[destinationReelIndices[j]].Length; i++)
				{
					// For example, with source 0 and destinations {2, 3}, reels 2 and 3 take reel
					// 0's symbol indices. The source reel must be at least as long as each
					// destination reel.
					m_ReelsBySymbolIndex[destinationReelIndices[j]][i] = m_ReelsBySymbolIndex[sourceReelIndex][i];
				}
			}
		}
	}

	/*******************************************
	 * CheckSymbolsFiveOfKind()
	 * Description:
	 * 		Compare the symbols against 5 reel paylines
	 * Input:
	 * 	None
	 * Output:
	 * 	List<Symbol> symbolsInFiveOfAKind
	 ********************************************/
	protected override void CheckSymbolsFiveOfKind()
	{
		int index = 0;
		symbolsInFiveOfAKind.Clear();
		
		List<GameObject> fiveOfAKindSymbols = new List<GameObject>();

		string symbol;
		
		while( index < m_PLW.Length)
		{
			// Only the first value of each triple is used; the index advances by three below.
			int payLineNumber = (int)m_PLW[index];
			
			List<int> payline = GameManager.GetInstance().GetMetaData().GetSlotPaylines()[payLineNumber];
			
			int firstSetIndex = m_ReelsBySymbolIndex[0][payline[0]];
			string firstSetSymbol = m_symbolsAtIndexPosition[firstSetIndex];

			if(m_validSymbols.Contains(firstSetSymbol))
			{
				symbol = firstSetSymbol;

				// Starting at reel 0 compares the first symbol with itself, so it is always added
				// to the list.
				for(int i=0; i<payline.Count; i++)
				{
					int symbolIndex = m_ReelsBySymbolIndex[i][payline[i]];
					string currentSymbolAtPosition = m_symbolsAtIndexPosition[symbolIndex];

					//if the symbol is different from the one in this position and isn't a wild symbol abort
					if(!CheckNext(symbol,currentSymbolAtPosition))
					{
						// On a mismatch the partial line is discarded, so the AddRange below adds
						// nothing. Only full five-reel matches are collected, and a symbol object
						// can appear once for each payline it completes.
						fiveOfAKindSymbols.Clear();
						break;
					}
					else
					{
						//Only switch to the symbol in the next position if it isn't wild
						if(!m_wildSymbols.Contains(currentSymbolAtPosition))
						{
							// Keeping the last non-wild symbol lets A, W, A, A, A match. A line
							// starting with W also works, as in W, B, B, B, B: the symbol becomes
							// B on reel 1.
							symbol=currentSymbolAtPosition;
						}
						fiveOfAKindSymbols.Add(m_slotReels[i].getSymbolByLocation(payline[i]));
					}
				}
				symbolsInFiveOfAKind.AddRange(fiveOfAKindSymbols);
				fiveOfAKindSymbols.Clear();
			}
			index = index + 3;
		}
	}

	/// <summary>
	/// The target must be a valid symbol, and a wild counts only if it is also in the valid list.
	/// Otherwise the check passes when either symbol is wild or the two are equal.
	/// </summary>
	protected bool CheckNext(string previous, string target)
	{
		if(!m_validSymbols.Contains(target))
		{
			return false;
		}
		else
		{
			if(m_wildSymbols.Contains(previous) || m_wildSymbols.Contains(target) || target == previous)
			{
				return true;
			}
		}
		return false;
	}
	
}
