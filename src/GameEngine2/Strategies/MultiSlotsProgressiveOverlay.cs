/*
 * Restricts the progressive overlay to slot symbols that the multi-slot reel-set utility reports
 * as having a playfield extension. Init and ShowProgressiveSymbol both return early for any other
 * symbol. Those symbols therefore get no cached progressive object and never show one. Qualifying
 * symbols behave exactly as in the base overlay.
 */
using UnityEngine;

namespace GameEngine2.Strategies
{
    internal class MultiSlotsProgressiveOverlay : ProgressiveOverlay
    {
        /// <summary>
        /// Must be assigned before Init is called, because both overrides dereference it on every
        /// call.
        /// </summary>
        public AMultiSlotsReelSetUtilityStrategy MultiSlotsReelSetUtilityStrategy
        {
            get;
            set;
        }
        public MultiSlotsProgressiveOverlay()
        {
        }

        public override void Init(ASlotSymbolStrategy slotSymbol)
        {
            if (MultiSlotsReelSetUtilityStrategy.HasSymbolPlayfieldExtension(slotSymbol) == false)
                return;

            if(ProgressiveAdapter.GetProgressiveActiveOnGame())
            {
                GameObject progressiveSymbol = ProgressiveAdapter.CreateSymbol(slotSymbol.SlotSymbolObject);
                
                if (progressiveSymbol != null)
                {
                    progressiveSymbol.SetActive(false);
                    progressiveSymbol.name = ProgressiveSymbolName;
                    cachedProgressiveSymbols.Add(slotSymbol, progressiveSymbol);
                }
            }
        }

        protected override void ShowProgressiveSymbol(ASlotSymbolStrategy slotSymbol, int reelIndex = -1)
        {
            if (!MultiSlotsReelSetUtilityStrategy.HasSymbolPlayfieldExtension(slotSymbol))
                return;

            base.ShowProgressiveSymbol(slotSymbol, reelIndex);                
        }
    }
}
