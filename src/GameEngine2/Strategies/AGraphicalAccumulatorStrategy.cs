/*
 * Defines the contract for a counter-based accumulator view: initialise, reset, update, and fetch
 * the next object to count into.
 */
using UnityEngine;

namespace GameEngine2.Strategies
{
    public abstract class AGraphicalAccumulatorStrategy : AViewStrategy
    {
        public abstract void Init();

        public abstract void ResetCount();

        public abstract void UpdateCounterToTotal();

        public abstract void UpdateCount();

        public abstract GameObject GetNextCountObject();

        public virtual GameObject AccumulatorObject { get; set; }
    }
}
