/*
 * Creates one extra object per slot symbol through the progressive adapter at Init, caches it
 * hidden, and toggles it as the symbol's overlay is shown or hidden. ShowSymbolOverlay first asks
 * the adapter whether the symbol's reel and row position qualifies. If it does, the cached object
 * is activated and, for a real reel index, the adapter's effect is triggered. HideSymbolOverlay
 * simply deactivates the object. The highlight calls only yield one frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GameEngine2.Strategies
{
    internal class ProgressiveOverlay : ASlotSymbolSubStrategy
    {
        protected AProgressiveAdapterStrategy progressiveAdapter;

        /// <summary>
        /// Keyed by slot symbol and filled only by Init. A symbol that was never initialised, or
        /// whose adapter returned null, has no entry, and show and hide silently skip it.
        /// </summary>
        protected Dictionary<ASlotSymbolStrategy, GameObject> cachedProgressiveSymbols = new Dictionary<ASlotSymbolStrategy, GameObject>();

        protected string progressiveSymbolName = "ProgressiveSymbol";

        public AProgressiveAdapterStrategy ProgressiveAdapter 
        {
            get { return progressiveAdapter; }
            set { progressiveAdapter = value;}
        }

        public string ProgressiveSymbolName 
        {
            get { return progressiveSymbolName; }
            set { progressiveSymbolName = value; }
        }

        public ProgressiveOverlay()
        {

        }

        public override void Init(ASlotSymbolStrategy slotSymbol)
        {
            if (ProgressiveAdapter.GetProgressiveActiveOnGame())
            {
                GameObject progressiveSymbol = ProgressiveAdapter.CreateSymbol(slotSymbol.SlotSymbolObject);
                
                if (progressiveSymbol != null)
                {
                    progressiveSymbol.SetActive(false);
                    progressiveSymbol.name = ProgressiveSymbolName;
                    // Dictionary.Add throws if the same slot symbol is initialised twice.
                    cachedProgressiveSymbols.Add(slotSymbol, progressiveSymbol);
                }
            }
        }

        protected virtual void ShowProgressiveSymbol(ASlotSymbolStrategy slotSymbol, int reelIndex = -1)
        {
            GameObject progressiveSymbol;
            if(cachedProgressiveSymbols.TryGetValue(slotSymbol, out progressiveSymbol))
            {
                progressiveSymbol.SetActive(true);

                // With a reel index of -1, the default, the object is shown without the adapter
                // effect.
                if (reelIndex > -1)
                {
                    ProgressiveAdapter.ShowSymbolEffect(progressiveSymbol, reelIndex);
                }
            }
        }

        protected void HideProgressiveSymbol(ASlotSymbolStrategy slotSymbol)
        {
            GameObject progressiveSymbol;
            if (cachedProgressiveSymbols.TryGetValue(slotSymbol, out progressiveSymbol))
            {
                progressiveSymbol.SetActive(false);
            }
        }

        public override IEnumerator ShowSymbolOverlay(ASlotSymbolStrategy slotSymbol)
        {
            if(ProgressiveAdapter != null && ProgressiveAdapter.GetProgressiveActiveOnGame())
            {
                // When the reel index is -1 the row is also passed as -1, so the adapter sees both
                // coordinates as unset.
                if (ProgressiveAdapter.ShouldShowSymbolAtIndex(slotSymbol.ReelIndex, (slotSymbol.ReelIndex == -1) ? -1 : slotSymbol.RowIndex))
                {
                    ShowProgressiveSymbol(slotSymbol, slotSymbol.ReelIndex);
                }
            }
            yield return null;
        }

        public override IEnumerator HideSymbolOverlay(ASlotSymbolStrategy slotSymbol)
        {
            HideProgressiveSymbol(slotSymbol);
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
