/*
 * Finds five-of-a-kind wins on winning paylines, treating wild symbols as matching anything, and
 * plays a three-second effect when at least one is found. Play calls CheckSymbolsFiveOfKind, which
 * maps each winning payline through the metadata's payline table to reel rows and collects the
 * reel symbol objects of every line whose symbols all match according to CheckNext. CleanUp
 * destroys any leftover effect objects and stops a looping sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OpulentPhoenixFiveOfAKindCelebration : GarvetraFiveOfAKindCelebration
{

    protected IList<string> m_wildSymbols;
    /// <summary>
    /// The base receives null as its last argument; the wild list is kept in this class's own
    /// field.
    /// </summary>
    public OpulentPhoenixFiveOfAKindCelebration(long[] PLW, int[][] ReelsBySymbolIndex, GameObject fxPrefab, IList<string> validSymbols, IList<string> symbolsAtIndexPosition, SlotReel[] slotReels, IList<string> wildSymbols) :
        base(PLW, ReelsBySymbolIndex, fxPrefab, validSymbols, symbolsAtIndexPosition, slotReels, null)
    {
        m_wildSymbols = wildSymbols;
    }

    /// <summary>
    /// Play removes its effect from m_ObjectsToClear after the wait, so only an effect cut off
    /// mid-play is left for this method to destroy.
    /// </summary>
    public override IEnumerator CleanUp()
    {
        yield return null;

        foreach (GameObject obj in m_ObjectsToClear)
        {
            GameObject.Destroy(obj);
        }

        SoundManager.GetInstance().StopLoopingSoundEffect(m_soundToStop);
    }

    /// <summary>
    /// Every third value of m_PLW, starting at index 0, is read as a payline id, and the two values
    /// after it are skipped; for example {4, a, b, 7, c, d} checks paylines 4 and 7.
    /// </summary>
    protected override void CheckSymbolsFiveOfKind()
    {
        int x = 0;

        symbolsInFiveOfAKind.Clear();
        List<GameObject> tempSymbolsInFiveOfAKind = new List<GameObject>();

        // Clear out the items that aren't in valid Five of a Kind Combinations
        for (; x < m_PLW.Length; x += 3)
        {
            int paylineId = (int)m_PLW[x];

            // The payline id must be a valid index into the metadata's payline table, which holds
            // 30 entries for this game.
            List<int> payLineList = GameManager.GetInstance().GetMetaData().GetSlotPaylines()[paylineId];

            // A line qualifies only if the symbol on the first reel is in m_validSymbols.
            int symbolIndex0 = m_ReelsBySymbolIndex[0][payLineList[0]];

            if (m_validSymbols.Contains(m_symbolsAtIndexPosition[symbolIndex0]))
            {
                string symbol = m_symbolsAtIndexPosition[symbolIndex0];

                // symbol tracks the last non-wild symbol, so wilds bridge a match. Tracing
                // W,A,W,A,A with W wild: the first reel sets symbol to W, A matches after a wild
                // and becomes symbol, W matches as a wild, and both later As equal A, so all five
                // objects are collected.
                for (int count = 0; count < payLineList.Count; count++)
                {
                    int symbolIndex = m_ReelsBySymbolIndex[count][payLineList[count]];

                    if (!CheckNext(symbol, m_symbolsAtIndexPosition[symbolIndex]))
                    {
                        // Clearing before the break means AddRange below adds nothing for a line
                        // that fails part way.
                        tempSymbolsInFiveOfAKind.Clear();
                        break;
                    }
                    else 
                    {
                        if ((m_wildSymbols.Contains(m_symbolsAtIndexPosition[symbolIndex]) == false))
                        {
                            symbol = m_symbolsAtIndexPosition[symbolIndex];
                        }
                    }
                    tempSymbolsInFiveOfAKind.Add(m_slotReels[count].getSymbolByLocation(payLineList[count]));
                }

                symbolsInFiveOfAKind.AddRange(tempSymbolsInFiveOfAKind);
                tempSymbolsInFiveOfAKind.Clear();
            }
        }
    }

    /// <summary>
    /// Target must be a valid symbol; it then matches if either symbol is wild or both are equal.
    /// </summary>
    protected bool CheckNext (string previous, string target)
    {
        if (m_validSymbols.Contains(target))
        {
            if ((m_wildSymbols.Contains(previous) == true) || (m_wildSymbols.Contains(target) == true))
            {
                return true;
            } 
            else if (target == previous) 
            {
                return true;
            }
            else 
            {
                return false;
            }
        } 
        else 
        {
            return false;
        }
    }

    /// <summary>
    /// The effect appears only when a line qualified; the collected list is cleared afterwards so
    /// the next play starts fresh, and the callback runs in both cases.
    /// </summary>
    public override IEnumerator Play(fxCompleteCallback completeCallback)
    {
        CheckSymbolsFiveOfKind();

        if (symbolsInFiveOfAKind.Count > 0)
        {
            GameObject FiveOfAKindFX = ViewManager.GetInstance().GetViewController().GetSubview().InstantiateAndAnchorPrefab(m_fxPrefab, NinePointAnchor.Location.MiddleCenter);
            // Tracked so that CleanUp can destroy it if this coroutine stops during the wait.
            m_ObjectsToClear.Add(FiveOfAKindFX);

            yield return new WaitForSeconds(3f);

            m_ObjectsToClear.Remove(FiveOfAKindFX);
            GameObject.Destroy(FiveOfAKindFX);
        }

        symbolsInFiveOfAKind.Clear();

        completeCallback(this);
    }
}
