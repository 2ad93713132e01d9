/*
 * Maps a displayed symbol name to a replacement in two stages. First, RemapTransformSymbolName
 * turns any name listed among the stage metadata's transform symbols into the symbol at a target
 * index. That index comes from the transform-symbol model, or from the first entry of its array
 * variant. Then RemapSymbolName applies a SymbolRemaps table of symbol indices taken from the
 * writable game model, producing a combined name. Init must run first to capture the slot symbol
 * and the transform names.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GameEngine2.ModelStrategies;

namespace GameEngine2.Strategies
{
    public class SymbolRemaps : ASlotSymbolSubStrategy
    {
        protected string[] transformSymbolNames;

        protected string transformSymbolComponentName = "TransformSymbolComponent";
        public string TransformSymbolComponentName
        {
            get { return transformSymbolComponentName; }
            set { transformSymbolComponentName = value; }
        }

        public SymbolRemaps()
        {

        }

        public override void Init(ASlotSymbolStrategy slotSymbolStrategy)
        {
            SlotSymbol = slotSymbolStrategy;
            // Captured once per Init from the current stage.
            transformSymbolNames = GE2GameManager.GetInstance().getCurrentStage().MetaData.TransformSymbolName;
        }

        public ASlotSymbolStrategy SlotSymbol 
        {
            get; 
            set;
        }

        public void Animate(string symbol, string animation)
        {
        }

        public override IEnumerator ShowSymbolOverlay(ASlotSymbolStrategy slotSymbol)
        {
            yield return null;
        }

        public override IEnumerator HideSymbolOverlay(ASlotSymbolStrategy slotSymbol)
        {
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

        public virtual string RemapTransformSymbolName(string symbolName)
        {
            string TransformedSymbolName = symbolName;

            TransformSymbolModelStrategy TransformSymbolModelStrategy = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<TransformSymbolModelStrategy>(string.Empty, string.Empty, true);
            TransformSymbolArrayModelStrategy TransformSymbolArrayModelStrategy = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<TransformSymbolArrayModelStrategy>(string.Empty, string.Empty, true);

            // The single-value model is checked before the array model, so when both hold a
            // target, the single-value one wins.
            if (TransformSymbolModelStrategy != null)
            {
                if (TransformSymbolModelStrategy.processedTransformTargetSymoblIndex != null)
                {
                    int TransformTargetSymoblIndex = (int)TransformSymbolModelStrategy.processedTransformTargetSymoblIndex;
                    foreach (string s in transformSymbolNames)
                    {
                        // An index of -1 means there is no transform target. With transform names
                        // ["T"] and index 4, "T" becomes SymbolNames[4], and any other name passes
                        // through unchanged.
                        if (TransformTargetSymoblIndex != -1 && symbolName == s)
                        {
                            return SlotSymbol.SymbolNames[TransformTargetSymoblIndex];
                        }
                    }
                }
            }
            if (TransformSymbolArrayModelStrategy != null)
            {
                if (TransformSymbolArrayModelStrategy.processedTransformTargetSymoblIndex != null)
                {
                    // Only the first index in the array is used, for every transform name.
                    int TransformTargetSymoblIndex = TransformSymbolArrayModelStrategy.processedTransformTargetSymoblIndex.First<int>();
                    foreach (string s in transformSymbolNames)
                    {
                        if (TransformTargetSymoblIndex != -1 && symbolName == s)
                        {
                            return SlotSymbol.SymbolNames[TransformTargetSymoblIndex];
                        }
                    }
                }
            }
            return TransformedSymbolName;
        }

        public override string RemapSymbolName(string symbolName)
        {
            string RemappedSymbolName = symbolName;
            RemappedSymbolName = RemapTransformSymbolName(RemappedSymbolName);

            // A missing entry, or one that is not a Dictionary<int, int>, becomes null through the
            // as cast, and the transformed name is returned as the result.
            Dictionary<int, int> remaps = GE2GameManager.GetInstance().GameModel.writableModel.GetElement("SymbolRemaps") as Dictionary<int, int>;

            if (remaps == null)
                return RemappedSymbolName;


            // Keys and values are indices into SlotSymbol.SymbolNames, and the first pair whose
            // key names the current symbol wins. With SymbolNames[2] = "W" and SymbolNames[5] =
            // "M", the pair 2→5 turns "W" into "WM": the original name followed by the destination
            // name.
            foreach (KeyValuePair<int, int> pair in remaps)
            {
                int originalSymbol = pair.Key;
                string temp = SlotSymbol.SymbolNames[originalSymbol];

                int destinationSymbol = pair.Value;
                string destination = SlotSymbol.SymbolNames[destinationSymbol];

                if (temp == RemappedSymbolName && destination != null)
                {
                    RemappedSymbolName = temp + destination;
                    break;
                }
            }

            return RemappedSymbolName;
        }
    }
}
