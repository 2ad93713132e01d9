/*
 * Highlights the symbols that make up each win and announces them through art events. For a
 * payline win, the winning reels' symbols light one after another, with a SYMBOL_PAYLINE_ACTIVE
 * event for each and SYMBOL_PAYLINE_INACTIVE events for all of them at the end. For scatter and
 * ways wins, all contributing symbols light at once. Every lit symbol is tracked in
 * highlightingSlotSymbols, so StopHighlightingSymbols can turn it off. pendingWinEndLocations
 * holds the announced locations of a running payline, so EndCycleOutcomes can still send the
 * INACTIVE events when it stops that coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using GameEngine2.ModelStrategies;
using UnityEngine;
using GE2 = GameEngine2.GE2GameManager;
using AE = GameEngine2.GameEvents.ArtEvent;
namespace GameEngine2.Strategies
{
    class SlotSymbolHighlight : AWinCyclerSubStrategy
    {
        /// <summary>
        /// For each payline, the symbol index on each reel. It is null when the stage has no
        /// payline metadata.
        /// </summary>
        protected List<List<int>> parsedPaylines;
        /// <summary>
        /// Handle of the highlight coroutine started last, whether payline, scatter or ways, so
        /// EndCycleOutcomes and CleanUp can stop it.
        /// </summary>
        protected Coroutine coSymbolHighlight;
        /// <summary>
        /// Reel and row pairs that the running payline highlight has announced as active. It is
        /// null when no location is waiting for its INACTIVE event.
        /// </summary>
        protected List<List<int>> pendingWinEndLocations;
        /// <summary>
        /// Symbols currently lit by this class. The list is replaced with a new empty one whenever
        /// highlights are cleared.
        /// </summary>
        protected List<ASlotSymbolStrategy> highlightingSlotSymbols = new List<ASlotSymbolStrategy>();

        #region InitLogic
        public override IEnumerator Init(List<ASlotReelStrategy> slotReelStrategies, float resolveSpeed, float waitTime)
        {
            SlotReelStrategies = slotReelStrategies;
            ResolveSpeed = resolveSpeed;
            WaitTime = waitTime;
            
            if (GE2.GetInstance().getCurrentStage().MetaData.Paylines != null)
            {
                parsedPaylines = GE2.GetInstance().getCurrentStage().MetaData.Paylines.PaylineList;
            }

            yield return null;
        }
        /// <summary>
        /// Bit n of paylineMask selects reel n. Each selected symbol is lit, its reel and row are
        /// recorded and announced, and the coroutine waits ResolveSpeed divided by the reel count.
        /// The final wait brings the total up to WaitTime plus ResolveSpeed. For example, with
        /// ResolveSpeed 1, 5 reels and mask 7, it waits 0.2 three times, accumulating 0.6, then
        /// waits WaitTime + 0.4.
        /// </summary>
        protected virtual IEnumerator HighlightPaylineSymbols(int paylineIndex, int paylineMask)
        {
            List<int> symbolIndecies = parsedPaylines[paylineIndex];
            float accumulatedResolveTime = 0.0f;
            List<List<int>> cachedPaylineList=new List<List<int>>();
            // The same list, not a copy, so locations added below are visible to EndCycleOutcomes
            // while the coroutine runs.
            pendingWinEndLocations = cachedPaylineList;
            for (int reelIndex = 0; reelIndex < symbolIndecies.Count; reelIndex++)
            {
                if (((paylineMask & (1 << reelIndex)) >> reelIndex) == 1)
                {
                    ASlotSymbolStrategy slotSymbol = SlotReelStrategies[reelIndex].GetSlotSymbol(symbolIndecies[reelIndex]);
                    highlightingSlotSymbols.Add(slotSymbol);
                    slotSymbol.ShowHighlight();
                    cachedPaylineList.Add(new List<int>(){slotSymbol.ReelIndex,slotSymbol.RowIndex});
                    GE2.GetInstance().Events.DispatchEvent(AE.SYMBOL_PAYLINE_ACTIVE, cachedPaylineList[cachedPaylineList.Count - 1]);
					float resolveTime = ResolveSpeed / symbolIndecies.Count;
					accumulatedResolveTime += resolveTime;
					// A zero ResolveSpeed lights all selected symbols in the same frame.
					if(resolveTime > 0f){
						yield return new WaitForSeconds(resolveTime);
					}
                }                

            }
            yield return new WaitForSeconds(WaitTime + ResolveSpeed - accumulatedResolveTime);
            // Cleared before the INACTIVE events are sent, so a later EndCycleOutcomes does not
            // send them again.
            pendingWinEndLocations = null;
            foreach (List<int> gridLocation in cachedPaylineList)
            {
                GE2.GetInstance().Events.DispatchEvent(AE.SYMBOL_PAYLINE_INACTIVE, gridLocation);
            }
            StopHighlightingSymbols();            
        }
        #endregion

        #region PublicMembers
        protected string evalType
        {
            get;
            set;
        }

        public override string EvalType
        {
            get { return evalType; }
            set { evalType = value; }
        }

        protected float resolveSpeed
        {
            get;
            set;
        }

        public override float ResolveSpeed
        {
            get { return resolveSpeed; }
            set { resolveSpeed = value; }
        }

        protected float waitTime
        {
            get;
            set;
        }

        public override float WaitTime
        {
            get { return waitTime; }
            set { waitTime = value; }
        }
        #endregion

        #region PublicMethods
        public override IEnumerator ShowOutcomes()
        {
            yield return null;
        }

        public override IEnumerator HideOutcomes()
        {
            yield return null;
        }

        /// <summary>
        /// Stopping the coroutine skips its END events and its own cleanup, so pending END events
        /// are sent and every symbol on every reel is unhighlighted here.
        /// </summary>
        public override IEnumerator EndCycleOutcomes()
        {
            if (coSymbolHighlight != null)
            {
                StopCoroutine(coSymbolHighlight);
            }
            if (pendingWinEndLocations != null)
            {
                // The field is cleared before dispatch, so these locations are released only once.
                List<List<int>> pendingLocations = pendingWinEndLocations;
                pendingWinEndLocations = null;
                foreach (List<int> gridLocation in pendingLocations)
                {
                    GE2.GetInstance().Events.DispatchEvent(AE.SYMBOL_PAYLINE_INACTIVE, gridLocation);
                }
            }
            foreach (ASlotReelStrategy reel in SlotReelStrategies)
            {
                foreach (ASlotSymbolStrategy symbol in reel.SlotSymbolStrategies)
                {
                    symbol.HideHighlight();
                }
            }

            yield return null;
        }

        /// <summary>
        /// Stops any highlight coroutine and calls CleanUp on every symbol of every reel. No
        /// INACTIVE events are sent here, even if a payline highlight was running.
        /// </summary>
        public override IEnumerator CleanUp()
        {
            if (coSymbolHighlight != null)
            {
                StopCoroutine(coSymbolHighlight);
            }
            foreach (ASlotReelStrategy reel in SlotReelStrategies)
            {
                foreach (ASlotSymbolStrategy symbol in reel.SlotSymbolStrategies)
                {
                    symbol.CleanUp();
                }
            }

            yield return null;
        }



        /// <summary>
        /// Uses winParameters[0] as the payline index and winParameters[2] as the reel mask; the
        /// pay in winParameters[1] is not used here.
        /// </summary>
        public override IEnumerator CyclePaylineOutcome(long[] winParameters)
        {
            coSymbolHighlight = StartCoroutine(HighlightPaylineSymbols((int)winParameters[0], (int)winParameters[2]));
            yield return coSymbolHighlight;
        }

        /// <summary>
        /// Scatter and ways wins both use HighlightSymbols, which lights every contributing symbol
        /// at once and sends no art events.
        /// </summary>
        public override IEnumerator CycleScatterPayOutcome(SingleScatterPayModelStrategy dto)
        {
            coSymbolHighlight = StartCoroutine(HighlightSymbols(dto.ReelRowsContributing));
            yield return coSymbolHighlight;
        }

        public override IEnumerator CycleWaysWinOutcome(SingleWaysModelStrategy dto)
        {
            coSymbolHighlight = StartCoroutine(HighlightSymbols(dto.ReelRowsContributing));
            yield return coSymbolHighlight;
        }
        #endregion

        #region BonusLogic
        /// <summary>
        /// Checks only the outcome rows: on each reel, the OutcomeSymbolsCount symbols starting at
        /// BeforeOutcomeSymbolsCount. A symbol counts as a bonus when its name contains
        /// BonusSymbolName, so with Bonus a name such as BonusWild also matches. The highlights
        /// stay on after the wait until HideBonusHighlight.
        /// </summary>
        public override IEnumerator ShowBonusHighlight()
        {
            for (int i = 0; i < SlotReelStrategies.Count; i++)
            {
                ASlotReelStrategy slotReel = SlotReelStrategies[i];
                for (int j = 0; j < slotReel.OutcomeSymbolsCount; j++)
                {
                    ASlotSymbolStrategy slotSymbol = slotReel.SlotSymbolStrategies[slotReel.BeforeOutcomeSymbolsCount + j];
                    
                    string currentSymbolName = slotSymbol.CurrentSymbolName;
                    if (currentSymbolName.Contains(BonusSymbolName))
                    {
                        highlightingSlotSymbols.Add(slotSymbol);
                        slotSymbol.ShowHighlight();
                    }
                }
            }
            yield return new WaitForSeconds(WaitTime);
        }

        public override IEnumerator HideBonusHighlight()
        {
            StopHighlightingSymbols();
            yield return null;
        }
        #endregion

        /// <summary>
        /// Each entry is a pair: the first value picks the reel, and the second is passed to
        /// GetSlotSymbol. All symbols light at once, stay lit for WaitTime plus ResolveSpeed, and
        /// then go off.
        /// </summary>
        public override IEnumerator HighlightSymbols(int[][] reelRowsContributing)
        {
            foreach (int[] reelRow in reelRowsContributing)
            {
                ASlotSymbolStrategy slotSymbol = SlotReelStrategies[reelRow[0]].GetSlotSymbol(reelRow[1]);
                highlightingSlotSymbols.Add(slotSymbol);
                slotSymbol.ShowHighlight();
            }
            yield return new WaitForSeconds(WaitTime + ResolveSpeed);
            StopHighlightingSymbols();
        }
        /// <summary>
        /// Hides every tracked symbol, skipping null entries, then starts a fresh list instead of
        /// clearing the old one.
        /// </summary>
        public void StopHighlightingSymbols()
        {
            if (highlightingSlotSymbols != null)
            {
                foreach (ASlotSymbolStrategy slot in highlightingSlotSymbols)
                {
                    if (slot != null)
                    {
                        slot.HideHighlight();
                    }
                }
                highlightingSlotSymbols = new List<ASlotSymbolStrategy>();
            }
        }
    }
}
