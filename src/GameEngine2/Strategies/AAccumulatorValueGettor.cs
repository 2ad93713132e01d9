/*
 * Contract for reporting an accumulator's total and latest counts as integers.
 */
using GameEngine2;
using UnityEngine;

namespace GameEngine2.Strategies
{
    public abstract class AAccumulatorValueGettor : AViewStrategy 
    {
        public abstract int GetTotalCount();
        public abstract int GetLatestCount();
    }
}
