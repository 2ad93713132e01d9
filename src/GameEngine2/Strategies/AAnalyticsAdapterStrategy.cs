/*
 * Abstract contract for gameplay analytics logging. Init is a coroutine. The other members are
 * fire-and-forget log calls for spins, bet changes and loyalty awards, plus a generic call that
 * takes an AnalyticsEventData.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameEngine2;

namespace GameEngine2.Strategies
{
    public abstract class AAnalyticsAdapterStrategy : AViewStrategy
    {
        public virtual AProgressiveAdapterStrategy ProgressiveAdapterStrategy { get; set; }


        public abstract IEnumerator Init();
        public abstract void LogEventWithParameters(AnalyticsEventData eventData);
        public abstract void LogManualSpin();
        public abstract void LogStopSpin();
        public abstract void LogAutoSpinSelect(int value);
        public abstract void LogAutoSpin();
        public abstract void LogFreeSpin();
        public abstract void LogSpinResult();
        public abstract void LogGameLoyaltyAward(int value);
        /// <summary>
        /// The direction string is handed to implementations as it is, and no values are defined
        /// here.
        /// </summary>
        public abstract void LogBetChanged(string direction);
        public abstract void LogBetMax();
    }
}
