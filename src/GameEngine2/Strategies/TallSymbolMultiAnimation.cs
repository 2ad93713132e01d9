/*
 * Highlights runs of stacked bonus symbols before the win cycle and clears them afterwards, acting
 * as one sub-strategy of a win cycler. PrePaylineEvent takes [reel, row] pairs. When a pair sits
 * on a bonus symbol, it grows that pair into the whole contiguous bonus run on its reel and stores
 * those symbols in highlightingSlotSymbols. That list is the shared state.
 * StopHighlightingSymbols, reached through HideBonusHighlight, hides the highlights and drops the
 * list. CleanUp resets every reel symbol and clears the state tag. The scatter and ways cycle
 * methods start HighlightSymbols on this component and wait for it to finish.
 */
namespace GameEngine2.Strategies
{
    using GameEngine2.ModelStrategies;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    class TallSymbolMultiAnimation : AWinCyclerSubStrategy
    {
        /// <summary>
        /// Symbols highlighted and tagged by PrePaylineEvent. CleanUp empties it in place, while
        /// StopHighlightingSymbols replaces it with a new list.
        /// </summary>
        protected List<ASlotSymbolStrategy> highlightingSlotSymbols = new List<ASlotSymbolStrategy>();
        protected List<List<int>> parsedPaylines;
        /// <summary>
        /// Handle of the last HighlightSymbols coroutine started by the scatter or ways cycle
        /// methods.
        /// </summary>
        protected Coroutine coSymbolHighlight;

        public TallSymbolMultiAnimation()
        {

        }

        /// <summary>
        /// Stores the cycler's reels and timing. The stage payline table is cached only when the
        /// current stage metadata defines one; otherwise parsedPaylines keeps its previous value.
        /// </summary>
        public override IEnumerator Init(List<ASlotReelStrategy> slotReelStrategies, float resolveSpeed, float waitTime)
        {
            this.SlotReelStrategies = slotReelStrategies;
            this.ResolveSpeed = resolveSpeed;
            this.WaitTime = waitTime;

            if (GameEngine2.GE2GameManager.GetInstance().getCurrentStage().MetaData.Paylines != null)
            {
                this.parsedPaylines = GameEngine2.GE2GameManager.GetInstance().getCurrentStage().MetaData.Paylines.PaylineList;
            }

            yield return null;
        }

        /// <summary>
        /// Each entry of reelRowsContributing is read as [reel, row]. The method waits one frame
        /// before doing any work.
        /// </summary>
        public override IEnumerator PrePaylineEvent(int[][] reelRowsContributing)
        {
            yield return null;
            foreach (var reelRow in reelRowsContributing)
            {
                int reel = reelRow[0];
                int row = reelRow[1];
                ASlotReelStrategy slotReel = this.SlotReelStrategies[reel];

                // The match uses Contains, so any symbol whose name includes BonusSymbolName
                // counts as part of the tall symbol.
                if (slotReel.GetSlotSymbol(row).CurrentSymbolName.Contains(this.BonusSymbolName))
                {
                    // Walks up from the contributing row itself to row 0 and stops at the first
                    // non-bonus symbol. Example: visible rows 0 to 3, bonus at rows 1 and 2,
                    // contributing row 2; this adds rows 2 and 1, then stops at row 0.
                    for (int i = row; i >= 0; i--)
                    {
                        var symbol = slotReel.GetSlotSymbol(i);

                        if (!symbol.CurrentSymbolName.Contains(this.BonusSymbolName))
                            break;
                        highlightingSlotSymbols.Add(symbol);
                    }

                    // Walks down starting from the row below, so the contributing row is not added
                    // twice. In the example, row 3 is checked and the walk stops there if it is
                    // not bonus.
                    for (int i = row + 1; i < slotReel.VisibleSymbols().Count; i++)
                    {
                        var symbol = slotReel.GetSlotSymbol(i);

                        if (!symbol.CurrentSymbolName.Contains(this.BonusSymbolName))
                            break;
                        highlightingSlotSymbols.Add(symbol);
                    }
                }
            }

            // Repeats are not filtered. Two contributing rows in the same run add that run twice,
            // so ShowHighlight can run more than once per symbol. The state tag stays until
            // CleanUp sets it back to null.
            foreach (ASlotSymbolStrategy symbol in highlightingSlotSymbols)
            {
                symbol.ShowHighlight();
                symbol.State = "AnimatingTallSymbol";
            }
        }

        protected string evalType { get; set; }
        public override string EvalType
        {
            get
            {
                return evalType;
            }
            set
            {
                evalType = value;
            }
        }

        protected float resolveSpeed { get; set; }
        public override float ResolveSpeed
        {
            get
            {
                return resolveSpeed;
            }
            set
            {
                resolveSpeed = value;
            }
        }

        protected float waitTime { get; set; }
        public override float WaitTime
        {
            get
            {
                return waitTime;
            }
            set
            {
                waitTime = value;
            }
        }

        public override IEnumerator ShowOutcomes()
        {
            yield return null;
        }

        public override IEnumerator HideOutcomes()
        {
            yield return null;
        }

        public override IEnumerator EndCycleOutcomes()
        {
            yield return null;
        }

        /// <summary>
        /// Resets every symbol on every reel, then the highlighted ones again so their State can be
        /// cleared. SlotReelStrategies must already be set by Init, or the first loop has nothing
        /// to walk.
        /// </summary>
        public override IEnumerator CleanUp()
        {
            foreach(ASlotReelStrategy reel in this.SlotReelStrategies)
            {
                foreach(ASlotSymbolStrategy symbol in reel.SlotSymbolStrategies)
                {
                    symbol.CleanUp();
                }
            }

            foreach(ASlotSymbolStrategy symbol in highlightingSlotSymbols)
            {
                symbol.CleanUp();
                symbol.State = null;
            }
            highlightingSlotSymbols.Clear();
            yield return null;
        }

        public override IEnumerator CyclePaylineOutcome(long[] winParameters)
        {
            yield return null;
        }

        /// <summary>
        /// Starts HighlightSymbols as its own coroutine and waits on it, keeping the handle in
        /// coSymbolHighlight. The ways variant below does the same with the ways entry's pairs.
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

        public override IEnumerator ShowBonusHighlight()
        {
            yield return null;
        }

        /// <summary>
        /// Only hides highlights. Because the stored symbols are dropped, a later CleanUp no longer
        /// resets their State.
        /// </summary>
        public override IEnumerator HideBonusHighlight()
        {
            StopHighlightingSymbols();
            yield return null;
        }

        public override IEnumerator HighlightSymbols(int[][] reelRowsContributing)
        {
            yield return null;
        }

        /// <summary>
        /// Hides every non-null highlighted symbol and swaps in a new empty list. Unlike CleanUp,
        /// it leaves each symbol's State unchanged.
        /// </summary>
        public void StopHighlightingSymbols()
        {
            if (highlightingSlotSymbols != null)
            {
                foreach (ASlotSymbolStrategy slotSymbolStrategy in highlightingSlotSymbols)
                {
                    if (slotSymbolStrategy != null)
                    {
                        slotSymbolStrategy.HideHighlight();
                    }
                }
                highlightingSlotSymbols = new List<ASlotSymbolStrategy>();
            }
        }

    }
}
