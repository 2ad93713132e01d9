/*
 * Shows a count as child objects named "1" to MaxCount, each with On and Off children, so that the
 * first currentCount slots show On. Init caches the slots and syncs them to ValueGettor's total,
 * so MaxCount, AccumulatorObject and ValueGettor must be set first. UpdateCount adds ValueGettor's
 * latest count, and ResetCount returns to 0. All changes go through UpdateCounterToValue, which
 * toggles only the slots between the old count and the new one.
 */
namespace GameEngine2.Strategies
{
    using System.Collections.Generic;
    using UnityEngine;

    public class GraphicalAccumulatorStrategy : AGraphicalAccumulatorStrategy
    {
        public int MaxCount { get; set; }

        protected List<CounterCache> countObjects;

        protected int currentCount;

        protected GameObject accumulatorObject;

        /// <summary>
        /// Caches one slot with its On and Off children; Toggle(true) shows On and hides Off.
        /// </summary>
        protected struct CounterCache
        {
            public GameObject countObject;
            public GameObject On;
            public GameObject Off;

            public CounterCache(GameObject count)
            {
                this.countObject = count;
                On = count.transform.Find("On").gameObject;
                Off = count.transform.Find("Off").gameObject;
            }

            public void Toggle(bool state)
            {
                On.SetActive(state);
                Off.SetActive(!state);
            }
        }

        protected AAccumulatorValueGettor valueGettor;

        public GraphicalAccumulatorStrategy()
        {
        }

        public override GameObject AccumulatorObject
        {
            get
            {
                return this.accumulatorObject;
            }
            set
            {
                this.accumulatorObject = value;
            }
        }

        public override GameObject GetNextCountObject()
        {
            // Returns the slot at index currentCount, which is the next one to light: with 3 lit
            // it returns object "4".
            if(countObjects.Count > currentCount)
            {
                return countObjects[currentCount].countObject;
            }
            else
            {
                PSLog.LogWarning("No object available, already at max count");
                return null;
            }
        }

        public AAccumulatorValueGettor ValueGettor
        {
            get
            {
                return this.valueGettor;
            }
            set
            {
                this.valueGettor = value;
            }
        }

        public override void Init()
        {
            countObjects = new List<CounterCache>();

            Transform countTrans = null;

            // Slots are found by 1-based names. If one is missing, Init logs an error and returns,
            // leaving a partial list and skipping the sync.
            for(int i = 1; i <= MaxCount; i++)
            {
                countTrans = accumulatorObject.transform.Find(i.ToString());

                if(countTrans == null)
                {
                    PSLog.LogError("Missing count [" + i + "]");
                    return;
                }

                CounterCache newCounter = new CounterCache(countTrans.gameObject);

                countObjects.Add(newCounter);
            }

            // Init does not reset the slots, so those above the total keep their authored On and
            // Off states.
            UpdateCounterToTotal();
        }

        public override void ResetCount()
        {
            UpdateCounterToValue(0);
        }

        public override void UpdateCounterToTotal()
        {
            UpdateCounterToValue(this.valueGettor.GetTotalCount());
        }

        /// <summary>
        /// Reads the latest count and advances the counter by it from the current count
        /// </summary>
        public override void UpdateCount()
        {
            var latestCount = this.valueGettor.GetLatestCount();

            UpdateCounterToValue(currentCount + latestCount);
        }
        
        protected void UpdateCounterToValue(int target)
        {
            // A target equal to currentCount returns before the range check, and an out-of-range
            // target leaves the count unchanged.
            if(target == currentCount)
            {
                return;
            }
            else if(target < 0 || target > MaxCount)
            {
                PSLog.LogError("Accumulator Count [" + target + "] is less than 0 or greater than the max [" + MaxCount + "]");
                return;
            }

            int difference = target - currentCount;

            int direction = 1;

            bool toggleState = true;

            //Set to the current count to start with toggling on, eventually increment with direction
            int i = currentCount;

            // For going down, slots are switched off from index currentCount-1: going from 5 to 2
            // turns off indices 4, 3 and 2 (objects "5", "4", "3"). Going up from 2 to 5 turns on
            // indices 2, 3 and 4.
            if (target < currentCount)
            {
                difference = currentCount - target;

                direction = -1;

                toggleState = false;

                //In reverse we need to start with the next count back otherwise it we be clearing the currentCount.
                i = currentCount - 1;
            }

            for (; difference > 0; difference--)
            {
                countObjects[i].Toggle(toggleState);

                i += direction;
            }

            currentCount = target;
        }
    }
}
