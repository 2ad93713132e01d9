/*
 * Extends GE2PickGameViewStrategy with two parallel sets of abstract coroutines, one for match
 * increment symbols and one for match count symbols. Each set has a single reveal and reveal-all
 * steps for active and for inactive symbols. It also has Recover counterparts of the two
 * reveal-all steps and a show step. Every step takes a string array parameter.
 */
using System.Collections;

namespace GameEngine2.Strategies
{
    public abstract class AGE2PickMatchGameViewStrategy : GE2PickGameViewStrategy
    {
        /* Match Increment Symbols*/

        public abstract IEnumerator RevealMatchIncrement(string[] stringParams);

        public abstract IEnumerator RevealAllActiveMatchIncrementSymbols(string[] stringParams);

        public abstract IEnumerator RevealAllInactiveMatchIncrementSymbols(string[] stringParams);

        public abstract IEnumerator RecoverRevealAllActiveMatchIncrementSymbols(string[] stringParams);

        public abstract IEnumerator RecoverRevealAllInactiveMatchIncrementSymbols(string[] stringParams);

        public abstract IEnumerator ShowMatchIncrementSymbols(string[] stringParams);

        /* Match Count Symbols*/

        public abstract IEnumerator RevealMatchCount(string[] stringParams);

        public abstract IEnumerator RevealAllActiveMatchCountSymbols(string[] stringParams);

        public abstract IEnumerator RevealAllInactiveMatchCountSymbols(string[] stringParams);

        public abstract IEnumerator RecoverRevealAllActiveMatchCountSymbols(string[] stringParams);

        public abstract IEnumerator RecoverRevealAllInactiveMatchCountSymbols(string[] stringParams);

        public abstract IEnumerator ShowMatchCountSymbols(string[] stringParams);
    }
}
