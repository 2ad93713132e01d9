/*
 * Abstract view contract for the symbols that show match progress within one category. Unlike the
 * count manager, its reveal coroutines read the pick definitions and pick history instead of the
 * match history. Delays before and after each reveal are passed as float arguments.
 */
using System.Collections;
using System.Collections.Generic;

using GameEngine2.ModelStrategies;

namespace GameEngine2.Strategies
{
    public abstract class AGE2MatchIncrementSymbolManager : AViewStrategy
    {
        public abstract string MatchCategory { get; set; }
        public abstract List<AGE2MatchDisplaySymbol> MatchIncrementSymbols { get; set; }

        public abstract IEnumerator Init();
        public abstract IEnumerator Reset();
        public abstract IEnumerator RevealActivated(PickDefinition[] pickDefinitions, PickIndexPair[] pickHistory, float waitBeforeReveal, float waitAfterReveal);
        public abstract IEnumerator RevealAllActive(bool isRecovery, PickDefinition[] pickDefinitions, PickIndexPair[] pickHistory, float waitBeforeReveal, float waitAfterReveal);
        public abstract IEnumerator RevealAllInactive(bool isRecovery, PickDefinition[] pickDefinitions, PickIndexPair[] pickHistory, float waitBeforeReveal, float waitAfterReveal);
        public abstract IEnumerator Show(bool show);
    }
}
