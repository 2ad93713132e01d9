/*
 * Shows a per-symbol bingo marker. At Init each slot symbol gets a hidden sub-symbol, created
 * through the BingoAccumulatorStrategy's reel controller and cached by slot symbol.
 * ShowSymbolOverlay reveals that marker when the adapter says the reel/row position qualifies, and
 * HideSymbolOverlay deactivates it again. The highlight hooks do nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace GameEngine2.Strategies
{
    public class BingoOverlay : ASlotSymbolSubStrategy
    {
        protected BingoAccumulatorStrategy bingoAdapter;
        /// <summary>
        /// Holds one hidden marker per slot symbol; Add throws if Init runs twice for the same
        /// symbol.
        /// </summary>
        private Dictionary<ASlotSymbolStrategy, GameObject> cachedBingoSymbols = new Dictionary<ASlotSymbolStrategy, GameObject>();

        /// <summary>
        /// Reads BingoAdapter without a null check, so the adapter must be assigned before Init. If
        /// bingo is inactive in the current view, no marker is cached, and later show and hide
        /// calls find nothing.
        /// </summary>
        public override void Init(ASlotSymbolStrategy slotSymbol)
        {
            if (BingoAdapter.BingoCtrl.IsBingoActiveInCurrentView())
            {
                GameObject newBingoSymbol = BingoAdapter.ReelCtrl.CreateSubSymbol(slotSymbol.SlotSymbolObject, 0f, 0f);

                if (newBingoSymbol != null)
                {
                    newBingoSymbol.SetActive(false);
                    cachedBingoSymbols.Add(slotSymbol, newBingoSymbol);
                }
            }
        }

        protected void ShowBingoSymbol(ASlotSymbolStrategy slotSymbol, int reelIndex, int columnIndex)
        {
            GameObject symbol = null;
            if (cachedBingoSymbols.TryGetValue(slotSymbol, out symbol))
            {
                BingoAdapter.ReelCtrl.ShowSubSymbolAtIndex(symbol, reelIndex, columnIndex, 0f);
            }
        }

        protected void HideBingoSymbol(ASlotSymbolStrategy slotSymbol)
        {
            GameObject symbol = null;
            if (cachedBingoSymbols.TryGetValue(slotSymbol, out symbol))
            {
                symbol.SetActive(false);
            }
        }

        public BingoAccumulatorStrategy BingoAdapter
        {
            get
            {
                return bingoAdapter;
            }

            set
            {
                bingoAdapter = value;
            }
        }

        public override IEnumerator ShowSymbolOverlay(ASlotSymbolStrategy slotSymbol)
        {
            if (BingoAdapter != null && BingoAdapter.BingoCtrl.IsBingoActiveInCurrentView()) 
            {
                // A reel index of -1 forces the row index to -1 as well, so the check and the
                // display use the same pair.
                if (BingoAdapter.ShouldShowSymbolAtIndex(slotSymbol.ReelIndex, slotSymbol.ReelIndex == -1 ? -1 : slotSymbol.RowIndex))
                {
                    ShowBingoSymbol(slotSymbol, slotSymbol.ReelIndex, slotSymbol.ReelIndex == -1 ? -1 : slotSymbol.RowIndex);
                }
            }
            yield return null;
        }

        public override IEnumerator HideSymbolOverlay(ASlotSymbolStrategy slotSymbol)
        {
            // Runs whatever the bingo state; symbols without a cached marker are skipped.
            HideBingoSymbol(slotSymbol);
            yield return null;
        }

        public override IEnumerator ShowHighlight(ASlotSymbolStrategy slotSymbol)
        {
            yield return null;
        }

        public override IEnumerator HideHighlight(ASlotSymbolStrategy slotSymbol)
        {
            yield return null;
        }
    }
}
