/*
 * Plays an animation on whole reels that took part in a win. When HighlightSymbols receives
 * reel/row pairs, it reduces them to distinct reel indices. For each one it activates the
 * GameObject at that index in AnimatingReelObjects and plays AnimationName on its Animator, if it
 * has one. CleanUp deactivates every object in the list again. Init only stores the cycler's reel
 * strategies and timing values, and the other outcome and bonus-highlight callbacks yield one
 * frame and do nothing, so this sub-strategy reacts only to highlight and cleanup calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameEngine2.ModelStrategies;

namespace GameEngine2.Strategies
{
    public class GarvetraAnimateWinningReelStrategy : AWinCyclerSubStrategy
    {
        /// <summary>
        /// One GameObject per reel, looked up by reel index. Null entries are skipped, and a null
        /// list turns both highlighting and cleanup into no-ops.
        /// </summary>
        protected List<GameObject> animatingReelObjects;
        protected string bonusSymbolName = "Bonus";
        /// <summary>
        /// Name of the Animator state played on each winning reel object.
        /// </summary>
        protected string animationName = string.Empty;
        
        public GarvetraAnimateWinningReelStrategy()
        {
        }

        /// <summary>
        /// Stores the values passed in by the owning cycler's Init and loads nothing, so the reel
        /// object list and animation name must be set separately.
        /// </summary>
        public override IEnumerator Init(List<ASlotReelStrategy> slotReelStrategies, float resolveSpeed, float waitTime)
        {
            this.SlotReelStrategies = slotReelStrategies;
            this.ResolveSpeed = resolveSpeed;
            this.WaitTime = waitTime;
            yield return null;
        }

        protected string evalType
        {
            get;
            set;
        }

        public override string EvalType
        {
            get
            {
                return this.evalType;
            }
            set
            {
                this.evalType = value;
            }
        }

        protected float resolveSpeed
        {
            get;
            set;
        }

        public override float ResolveSpeed
        {
            get
            {
                return this.resolveSpeed;
            }
            set
            {
                this.resolveSpeed = value;
            }
        }

        protected float waitTime
        {
            get;
            set;
        }

        public override float WaitTime
        {
            get
            {
                return this.waitTime;
            }
            set
            {
                this.waitTime = value;
            }
        }

        public override string BonusSymbolName
        {
            get
            {
                return this.bonusSymbolName;
            }
            set
            {
                bonusSymbolName = value;
            }
        }

        public List<GameObject> AnimatingReelObjects
        {
            get
            {
                return this.animatingReelObjects;
            }
            set
            {
                this.animatingReelObjects = value;
            }
        }

        public  string AnimationName
        {
            get
            {
                return this.animationName;
            }
            set
            { 
                animationName = value;
            }
        }

        /// <summary>
        /// When the cycler waits on one of these no-op callbacks, it resumes after a single frame.
        /// </summary>
        public override IEnumerator EndCycleOutcomes()
        {
            yield return null;
        }

        public override IEnumerator ShowOutcomes()
        {
            yield return null;
        }
        public override IEnumerator HideOutcomes()
        {
            yield return null;
        }

        public override IEnumerator CyclePaylineOutcome(long[] winParameters)
        {
            yield return null;
        }
        public override IEnumerator CycleScatterPayOutcome(SingleScatterPayModelStrategy dto)
        {
            yield return null;
        }
        public override IEnumerator CycleWaysWinOutcome(SingleWaysModelStrategy dto)
        {
            yield return null;
        }
        public override IEnumerator ShowBonusHighlight()
        {
            yield return null;
        }
        public override IEnumerator HideBonusHighlight()
        {
            yield return null;
        }

        /// <summary>
        /// Reads only the first element (the reel) of each pair, so several winning rows on one
        /// reel animate that reel once. Example: pairs [0,1], [0,2] and [3,0] give reels 0 and 3.
        /// Each reel index must be a valid position in AnimatingReelObjects. An object is activated
        /// before its Animator is looked up.
        /// </summary>
        public override IEnumerator HighlightSymbols(int[][] reelRowsContributing)
        {
            // Get winning reels
            List<int> winningReels = new List<int>();

            foreach (int[] reelRow in reelRowsContributing)
            {
                int reelIndex = reelRow[0];

                // Keeps each reel once, in the order it was first seen.
                if (!winningReels.Contains(reelIndex))
                {
                    winningReels.Add(reelIndex);
                }
            }

            // Animate reels
            if (this.AnimatingReelObjects != null)
            {
                foreach(int reelIndex in winningReels)
                {
                    GameObject reelObject = this.AnimatingReelObjects[reelIndex];
                    if (reelObject != null)
                    {
                        reelObject.SetActive(true);
                        
                        Animator animator = reelObject.GetComponent<Animator>();
                        if (animator != null)
                        {
                            animator.Play(this.AnimationName);
                        }
                    }
                }
            }
            yield return null;
        }

        /// <summary>
        /// Deactivates every reel object in the list, not only the ones HighlightSymbols activated,
        /// which hides the animations started there.
        /// </summary>
        public override IEnumerator CleanUp()
        {
            if (this.AnimatingReelObjects != null)
            {
                foreach(var reelObject in this.AnimatingReelObjects)
                {
                    if (reelObject != null)
                    {
                        reelObject.SetActive(false);
                    }
                }
            }
            yield return null;
        }
    }
}
