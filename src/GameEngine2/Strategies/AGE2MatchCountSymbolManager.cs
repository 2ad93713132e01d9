/*
 * Abstract view contract for a manager of match-count display symbols within one match category.
 * Implementations return coroutines that set up, reset, show or reveal the symbols based on the
 * match history. Each reveal takes a delay before and a delay after it as float arguments.
 */
using System.Collections;
using System.Collections.Generic;

using GameEngine2.ModelStrategies;

namespace GameEngine2.Strategies
{
    public abstract class AGE2MatchCountSymbolManager : AViewStrategy
    {
        public abstract string MatchCategory { get; set; }
        public abstract List<AGE2MatchDisplaySymbol> MatchCountSymbols { get; set; }

        public abstract IEnumerator Init();
        public abstract IEnumerator Reset();
        public abstract IEnumerator RevealActivated(PickMatch[] matchHistory, float waitBeforeReveal, float waitAfterReveal);
        /// <summary>
        /// The isRecovery flag selects between the normal and recovery reveal paths in the same
        /// call.
        /// </summary>
        public abstract IEnumerator RevealAllActive(bool isRecovery, PickMatch[] matchHistory, float waitBeforeReveal, float waitAfterReveal);
        public abstract IEnumerator RevealAllInactive(bool isRecovery, PickMatch[] matchHistory, float waitBeforeReveal, float waitAfterReveal);
        public abstract IEnumerator ShowByState(PickMatch[] matchHistory);
        public abstract IEnumerator Show(bool show);
    }
}
