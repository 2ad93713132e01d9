/*
 * Abstract contract for one match display symbol that carries a match count. Every step is a
 * coroutine, with separate reveals for the activated and not-activated states and a recovery form
 * of each.
 */
using System.Collections;

namespace GameEngine2.Strategies
{
    public abstract class AGE2MatchDisplaySymbol : AViewStrategy
    {
        public abstract int MatchCount { get; set; }
        
        public abstract IEnumerator Init();
        public abstract IEnumerator Reset();
        public abstract IEnumerator Show(bool show);
        public abstract IEnumerator RevealActivated();
        public abstract IEnumerator RevealNotActivated();
        public abstract IEnumerator RecoveryRevealActivated();
        public abstract IEnumerator RecoveryRevealNotActivated();
    }
}
