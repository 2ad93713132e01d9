/*
 * Finds the symbols to celebrate on winning LionFestival paylines. It walks the payline entries in
 * m_PLW and looks up each line's row positions in the game's payline table. A line's symbols are
 * collected when every reel matches the first reel's symbol or shows the wild symbol. The
 * collected GameObjects go into symbolsInFiveOfAKind, which is cleared at the start of each check.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LionFestivalFiveOfAKindCelebration : GarvetraFiveOfAKindCelebration
{
	// The wildcard symbol
	private const string WILDCARD = "" ;
    /// <summary>
    /// The WILDCARD parameter hides the class constant of the same name. m_wildSymbol therefore
    /// takes the caller's value.
    /// </summary>
    public LionFestivalFiveOfAKindCelebration (long[] PLW, int[][] ReelsBySymbolIndex, GameObject fxPrefab
                                                     , IList<string> validSymbols, IList<string> symbolsAtIndexPosition
                                                     ,SlotReel[] slotReels, string WILDCARD)
                                             : base(PLW, ReelsBySymbolIndex, fxPrefab
                                                    , validSymbols, symbolsAtIndexPosition, slotReels, WILDCARD)
	{
		m_PLW =PLW; 
		m_ReelsBySymbolIndex = ReelsBySymbolIndex; 
		m_fxPrefab = fxPrefab;
		m_validSymbols =validSymbols; 
		m_symbolsAtIndexPosition =symbolsAtIndexPosition; 
		m_slotReels  = slotReels; 
		m_wildSymbol = WILDCARD; 
	}

    protected override void CheckSymbolsFiveOfKind()
	{
        int i = 0;
        symbolsInFiveOfAKind.Clear();
        List<GameObject> symbolsInFiveOfAKindTmp = new List<GameObject>();
        // m_PLW is read in steps of three, and only the first value of each triple is used, as a
        // payline index into GetSlotPaylines.
        while (i < m_PLW.Length)
        {
            int payLine = (int)m_PLW[i];
            List<int> paylineYValues = GameManager.GetInstance().GetMetaData().GetSlotPaylines()[payLine];
            // Starting symbol of a fiveOfAKind
            int yPosPayline0 = m_ReelsBySymbolIndex[0][paylineYValues[0]];
            PSLog.LogWarning(string.Format("Payline:{0} PaylineYvalues={1} symbol={2}/{3}",
                            payLine, paylineYValues.ToArray().ToMyString(), yPosPayline0, m_symbolsAtIndexPosition[yPosPayline0]));
            PSLog.LogWarning(string.Format("ValidSymbols ={0} ", m_validSymbols.ToArray().ToMyString()));
            PSLog.LogWarning(string.Format("symbolsAtIndexPosition ={0} ", m_symbolsAtIndexPosition.ToArray().ToMyString()));

            // Lines whose first symbol is not in m_validSymbols add nothing.
            if (m_validSymbols.Contains(m_symbolsAtIndexPosition[yPosPayline0]))
            {
                for(int reelIndex = 0; reelIndex < paylineYValues.Count; reelIndex++)
                {
                    int yPos = paylineYValues[reelIndex];
                    if(reelIndex == 2)
                    {
                        // The middle reel is indexed with a doubled row, plus one from payline 20
                        // on. For example, row 1 gives position 2 on payline 5 and position 3 on
                        // payline 25. The same position is used to fetch the GameObject below.
                        yPos = (payLine < 20)? paylineYValues[reelIndex]*2  : paylineYValues[reelIndex]*2+1 ;
                    }


                    int yPosPaylineReel = m_ReelsBySymbolIndex[reelIndex][yPos];

                    // A reel that neither matches the first symbol nor shows the wild symbol
                    // empties this line's list. The AddRange below then adds nothing for it. Reel
                    // 0 always matches itself.
                    if ((yPosPaylineReel != yPosPayline0) && 
                        (m_symbolsAtIndexPosition[yPosPaylineReel] != m_wildSymbol))
                    {
                        symbolsInFiveOfAKindTmp.Clear();
                        break;
                    }
                    symbolsInFiveOfAKindTmp.Add(m_slotReels[reelIndex].getSymbolByLocation(yPos));
                }
                // Only complete lines reach here with symbols; the temporary list is emptied for
                // the next payline.
                symbolsInFiveOfAKind.AddRange(symbolsInFiveOfAKindTmp);
                symbolsInFiveOfAKindTmp.Clear();
            }
            i = i + 3;
        }
    }
}
