/*
 * Highlights payline wins on an overlay layer rather than on the reel symbols. OverlayController
 * decides whether each position is enabled and which overlay symbol stands there.
 * CyclePaylineOutcome runs HighlightPaylineSymbols with the payline index and reel mask from the
 * win parameters. It lights symbols in reel order, holds them until WaitTime plus ResolveSpeed has
 * passed, and then clears them through StopHighlightingSymbols. Bonus highlighting uses the reel
 * symbols themselves and the same tracking list, and no art events are sent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GE2 = GameEngine2.GE2GameManager;

namespace GameEngine2.Strategies
{
    class SlotSymbolHighlightOverlay : AWinCyclerSubStrategy
    {
        /// <summary>
        /// For each payline, the symbol index on each reel, read in Init.
        /// </summary>
        protected List<List<int>> parsedPaylines;
        protected Coroutine coPaylineTrace;
        protected List<ASlotSymbolStrategy> highlightingSlotSymbols = new List<ASlotSymbolStrategy>();

        #region InitLogic
        public override IEnumerator Init(List<ASlotReelStrategy> slotReelStrategies, float resolveSpeed, float waitTime)
        {
            SlotReelStrategies = slotReelStrategies;
            ResolveSpeed = resolveSpeed;
            WaitTime = waitTime;

            // Paylines is read without a null check, so the stage must define payline metadata
            // before Init.
            parsedPaylines = GE2.GetInstance().getCurrentStage().MetaData.Paylines.PaylineList;
            
            yield return null;
        }
        /// <summary>
        /// Bit n of paylineMask selects reel n. A selected reel is used only if
        /// OverlayController.SymbolEnabled marks that position as enabled and an overlay symbol
        /// exists there. Only lit symbols add a stepped wait, and the final wait makes up the
        /// difference, so the total stays WaitTime plus ResolveSpeed. For example, with
        /// ResolveSpeed 1 on 5 reels, mask 7 and reel 1 disabled, it waits 0.2 twice, then WaitTime
        /// + 0.6.
        /// </summary>
        protected IEnumerator HighlightPaylineSymbols(int paylineIndex, int paylineMask)
        {
            List<int> symbolIndecies = parsedPaylines[paylineIndex];
            float accumulatedResolveTime = 0.0f;
            for (int reelIndex = 0; reelIndex < symbolIndecies.Count; reelIndex++)
            {
                if (((paylineMask & (1 << reelIndex)) >> reelIndex) == 1 && OverlayController.SymbolEnabled[reelIndex][symbolIndecies[reelIndex]])
                {
                    
                    ASlotSymbolStrategy slotSymbol = OverlayController.GetOverlaySlotSymbol(reelIndex, symbolIndecies[reelIndex]);
                    
                    if (slotSymbol != null)
                    {
                        highlightingSlotSymbols.Add(slotSymbol);
                        slotSymbol.ShowHighlight();
                        float resolveTime = ResolveSpeed / symbolIndecies.Count;
                        accumulatedResolveTime += resolveTime;
                        if(resolveTime > 0f){
							yield return new WaitForSeconds(ResolveSpeed / symbolIndecies.Count);
						}
                    }                   
                }

            }
            yield return new WaitForSeconds(WaitTime + ResolveSpeed - accumulatedResolveTime);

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

        /// <summary>
        /// Must be assigned before a payline is highlighted. SymbolEnabled is indexed as
        /// [reel][symbol index].
        /// </summary>
        public OverlayControllerStrategy OverlayController
        {
            get;
            protected set;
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
        /// This resets highlights on the reel symbols and on the overlay symbols added in
        /// HighlightPaylineSymbols.
        /// </summary>
        public override IEnumerator EndCycleOutcomes()
        {
            if (coPaylineTrace != null)
            {
                StopCoroutine(coPaylineTrace);
            }
            StopHighlightingSymbols();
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
        /// index[0] is the payline index and index[2] the reel mask.
        /// </summary>
        public override IEnumerator CyclePaylineOutcome(long[] index)
        {
            coPaylineTrace = StartCoroutine(HighlightPaylineSymbols((int)index[0], (int)index[2]));
            yield return coPaylineTrace;
        }
        #endregion

        #region BonusLogic
        /// <summary>
        /// Uses the reel symbols rather than overlay symbols. It checks only the outcome rows,
        /// matches names by substring against BonusSymbolName, and leaves the highlights on until
        /// HideBonusHighlight.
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
        /// Hides each tracked symbol, skipping nulls, and replaces the list with a new empty one.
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

        /// <summary>
        /// Nothing is stopped, hidden or destroyed on clean-up here.
        /// </summary>
        public override IEnumerator CleanUp()
        {
            yield return null;
        }
    }
}
