/*
 * Shows or hides a multiplier label on the slot symbol captured at Init. Activate and Deactivate
 * search the direct children of the symbol's current symbol object for the first one whose name
 * equals the given parent name. Activate enables that child and writes the multiplier into its
 * tk2dTextMesh, while Deactivate disables it. The highlight and overlay coroutines only yield one
 * frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GameEngine2.Strategies
{
    public class SymbolMultiplierSubStrategy : ASlotSymbolSubStrategy
    {
        public ASlotSymbolStrategy SlotSymbol {
            get;
            set;
        }

        public SymbolMultiplierSubStrategy()
        {

        }

        /// <summary>
        /// Must run before Activate or Deactivate, which read SlotSymbol on each call.
        /// </summary>
        public override void Init(ASlotSymbolStrategy slotSymbolStrategy)
        {
            SlotSymbol = slotSymbolStrategy;
        }

        public void Activate(string multiplierParentName, int multiplier) 
        {
            if(multiplierParentName != string.Empty)
            {
                // Iterating a Transform visits only its immediate children, so a label nested
                // deeper is not found and the call does nothing.
                foreach(Transform child in SlotSymbol.SymbolDictionary[SlotSymbol.CurrentSymbolName].transform)
                {
                    if(child.name.CompareTo(multiplierParentName) == 0)
                    {
                        child.gameObject.SetActive(true);
                        tk2dTextMesh text = child.GetComponent<tk2dTextMesh>();
                        // A multiplier of 3 is written as "3X".
                        text.text = multiplier + "X";
                        break;
                    }
                }
            }
            else
            {
                // An empty parent name changes nothing and only logs an error.
                PSLog.LogError("Multiplier Parent Name Is Not Defined.");
            }
        }

        public void Deactivate(string multiplierParentName)
        {
            if(multiplierParentName != string.Empty)
            {
                foreach(Transform child in SlotSymbol.SymbolDictionary[SlotSymbol.CurrentSymbolName].transform)
                {
                    if(child.name.CompareTo(multiplierParentName) == 0)
                    {
                        child.gameObject.SetActive(false);
                        break;
                    }
                }
            }
            else
            {
                PSLog.LogError("Multiplier Parent Name Is Not Defined.");
            }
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
    }
}
