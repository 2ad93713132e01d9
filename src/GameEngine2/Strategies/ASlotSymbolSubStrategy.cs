/*
 * Base type for add-ons attached to a slot symbol. SlotSymbolStrategy calls Init once per symbol,
 * starts the overlay, highlight and cleanup hooks as coroutines, and passes each symbol name
 * through RemapSymbolName. Every hook defaults to a no-op that waits one frame, so subclasses
 * override only the steps they need.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace GameEngine2.Strategies
{
    public abstract class ASlotSymbolSubStrategy : AViewStrategy
    {
        /// <summary>
        /// A SymbolNames list whose first entry equals this value applies to every symbol;
        /// BoxParticleEffect checks it that way.
        /// </summary>
        public string AllSymbolsName = "All"; // The name to be used for Special SymbolNames List

        #region Virtual Properties
        /// <summary>
        /// The name of the object that this subStragy is applied to.  This is for debug purposes only.
        /// </summary>
        public virtual string ObjectName { get; set; }

        /// <summary>
        /// List of symbol names that we will apply this substrategy to when triggered.
        /// </summary>
        public virtual List<string> SymbolNames { get; set; }

        #endregion

        #region Virtual Methods

        public virtual void Init(ASlotSymbolStrategy slotSymbol)
        {

        }

        public virtual IEnumerator ShowSymbolOverlay(ASlotSymbolStrategy slotSymbol)
        {
            yield return null;
        }

        public virtual IEnumerator HideSymbolOverlay(ASlotSymbolStrategy slotSymbol)
        {
            yield return null;
        }

        public virtual IEnumerator ShowHighlight(ASlotSymbolStrategy slotSymbol)
        {
            yield return null;
        }

        public virtual IEnumerator HideHighlight(ASlotSymbolStrategy slotSymbol)
        {
            yield return null;
        }

        public virtual IEnumerator CleanUp(ASlotSymbolStrategy slotSymbol)
        {
            yield return null;
        }

        /// <summary>
        /// Returns the name unchanged by default. SlotSymbolStrategy.GetSymbolName feeds each
        /// non-ignored sub-strategy the previous one's output, so overrides compose in
        /// SubStrategies order.
        /// </summary>
        public virtual string RemapSymbolName(string symbolName)
        {
            return symbolName;
        }

        /// <summary>
        /// Does nothing while SymbolNames is null; names already present are skipped, so repeated
        /// calls never create duplicates.
        /// </summary>
        public void AddToSymbolNames(string[] parameters)
        {
            if (SymbolNames != null)
            {
                foreach (var param in parameters)
                {
                    if (!SymbolNames.Contains(param))
                    {
                        SymbolNames.Add(param);
                    }
                }
            }
        }

        /// <summary>
        /// Also does nothing on a null list; names that are not present are ignored.
        /// </summary>
        public void RemoveFromSymbolNames(string[] parameters)
        {
            if (SymbolNames != null)
            {
                foreach (var param in parameters)
                {
                    if (SymbolNames.Contains(param))
                    {
                        SymbolNames.Remove(param);
                    }
                }
            }
        }

        #endregion
    }
}
