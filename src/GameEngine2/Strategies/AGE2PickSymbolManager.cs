/*
 * Abstract view contract for the manager of a pick game's symbols. Implementations enable, reset
 * and reveal the symbols as coroutines. A reveal works either on one pick, using its values, index
 * and display position, or on all picks at once, using the round's pick definitions and pick
 * history.
 */
using System.Collections.Generic;
using System.Collections;

using UnityEngine;

using GameEngine2.ModelStrategies;

namespace GameEngine2.Strategies
{
    public abstract class AGE2PickSymbolManager : AViewStrategy
    {
        /// <summary>
        /// Delegate shape for reporting a chosen symbol by its name, tag and display position.
        /// </summary>
        public delegate void PickSymbolSelected(string name, string tag, int displayPosition);

        public abstract List<AGE2PickSymbol> PickSymbols { get; set; }

        public abstract IEnumerator Enable(string[] stringParams);

        /// <summary>
        /// This is the state-driven form of Enable: it takes the pick history instead of string
        /// parameters.
        /// </summary>
        public abstract IEnumerator EnableByState(PickIndexPair[] pickHistory);

        public abstract IEnumerator Reset();

        public abstract IEnumerator RevealSelected(PickValue[] pickValues, int pickIndex, int displayPosition, float waitBeforeReveal, float waitAfterReveal);

        public abstract IEnumerator RevealAllSelected(PickDefinition[] pickDefinitions, PickIndexPair[] pickHistory, float waitBeforeReveal, float waitAfterReveal);

        public abstract IEnumerator RevealAllNotSelected(PickDefinition[] pickDefinitions, PickIndexPair[] pickHistory, float waitBeforeReveal, float waitAfterReveal);


        /// <summary>
        /// These are the recovery counterparts of the two reveal-all methods, with the same
        /// arguments.
        /// </summary>
        public abstract IEnumerator RecoverRevealAllSelected(PickDefinition[] pickDefinitions, PickIndexPair[] pickHistory, float waitBeforeReveal, float waitAfterReveal);

        public abstract IEnumerator RecoverRevealAllNotSelected(PickDefinition[] pickDefinitions, PickIndexPair[] pickHistory, float waitBeforeReveal, float waitAfterReveal);


        public abstract IEnumerator ShowSymbol(string[] stringParams);

        public abstract IEnumerator ShowValue(string[] stringParams);

        public abstract IEnumerator ShowValueByState(PickDefinition[] pickDefinitions, PickIndexPair[] pickHistory);
    }
}
