/*
 * Provides a reel spin with linear beginning easing and a custom spin ending, plus helpers that
 * move a given symbol to the top of the reel list and slide a symbol down by a number of slot
 * positions over time. A subclass rotates the reel's last symbol to the top and destroys its
 * "Junk" child on the way.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GameEngine2;
using GameEngine2.ModelStrategies;

namespace GameEngine2.Strategies
{
    public class JunkCleanUpReelSpinStrategy : GarvetraReelSpinStrategy
    {
        /// <summary>
        /// Here topSlotSymbol holds the list's last element and lastSlotSymbol holds its first. The
        /// last symbol is placed one SymbolPositionDelta above the first one and moved to index 0.
        /// </summary>
        public override void MakeLastSlotSymbolFirst()
        {
            ASlotSymbolStrategy topSlotSymbol = SlotReelStrategy.SlotSymbolStrategies.Last();
            ASlotSymbolStrategy lastSlotSymbol = SlotReelStrategy.SlotSymbolStrategies[0];

            //remove junk
            if (topSlotSymbol.SlotSymbolObject.transform.Find("Junk") != null)
            {
                Destroy(topSlotSymbol.SlotSymbolObject.transform.Find("Junk").gameObject);                
            }
            
            Vector3 topPosition = lastSlotSymbol.LocalPosition;

            topPosition.y += SymbolPositionDelta;

            topSlotSymbol.LocalPosition = topPosition;

            SlotReelStrategy.SlotSymbolStrategies.Remove(topSlotSymbol);

            SlotReelStrategy.SlotSymbolStrategies.Insert(0, topSlotSymbol);
        }
    }

    public class GarvetraReelSpinStrategy : ReelSpinStrategy
    {
        protected override float BeginningEasing(float t, float b, float c, float d)
        {
            return GoEaseLinear.EaseNone(t, b, c, d);
        }

        /// <summary>
        /// Sub-strategy endings are started without waiting for them. Time advances by
        /// smoothDeltaTime, and the final call with t = 1 and d = 1 snaps every symbol to the exact
        /// eased end position, whatever the last frame's time overshoot.
        /// </summary>
        public override IEnumerator DoSpinEnding()
        {
            float currentTime = 0f;
            float internalEndingSpinTime = ConfigurationData.EndingSpinTime;
            if (SubStrategies != null)
            {
	            foreach (AReelSpinSubStrategy substrategy in SubStrategies)
	            {
		            StartCoroutine(substrategy.DoSpinEnding(this));
	            }
            }
            while (currentTime < internalEndingSpinTime)
            {
                easeSlotSymbols(currentTime, spinningStartYPositions, -SymbolPositionDelta, internalEndingSpinTime, EndingEasing);

                float timeDelta = Time.smoothDeltaTime;
                currentTime += timeDelta;
                yield return null;
            }
            easeSlotSymbols(1f, spinningStartYPositions, -SymbolPositionDelta, 1f, EndingEasing);

            yield return null;
        }

        /// <summary>
        /// For example, if the current top symbol is at y = 2 and SymbolPositionDelta is 1,
        /// slotSymbol is placed at y = 3 and becomes index 0. It is removed before being inserted
        /// so the list holds it only once.
        /// </summary>
        public void MakeSlotSymbolFirst(ASlotSymbolStrategy slotSymbol)
        {
            ASlotSymbolStrategy topSlotSymbol = SlotReelStrategy.SlotSymbolStrategies[0];

            Vector3 topPosition = topSlotSymbol.LocalPosition;

            topPosition.y += SymbolPositionDelta; ;

            slotSymbol.LocalPosition = topPosition;

            SlotReelStrategy.SlotSymbolStrategies.Remove(slotSymbol);

            SlotReelStrategy.SlotSymbolStrategies.Insert(0, slotSymbol);
        }

        /// <summary>
        /// For example, starting at y = 0 with a delta of 1.5 and 2 positions gives endY = -3. The
        /// fraction is clamped to 0–1, and the last lines set endY exactly. A duration of 0 or less
        /// skips the loop and jumps straight to the end.
        /// </summary>
        public IEnumerator MoveDownSlotSymbol(ASlotSymbolStrategy slotSymbol, int numberOfSlotPositions, float duration)
        {
            float startY = slotSymbol.LocalPosition.y;
            float endY = slotSymbol.LocalPosition.y - (SymbolPositionDelta * numberOfSlotPositions);

            float currentTime = 0f;
            while (currentTime < duration)
            {
                Vector3 pos = slotSymbol.LocalPosition;
                pos.y = Mathf.Lerp(startY, endY, Mathf.Clamp01(currentTime / duration));
                slotSymbol.LocalPosition = pos;

                currentTime += Time.deltaTime;
                yield return null;
            }

            Vector3 newPosition = slotSymbol.LocalPosition;
            newPosition.y = endY;
            slotSymbol.LocalPosition = newPosition;
        }
    } 
}
