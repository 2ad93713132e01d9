/*
 * Answers queries about possible column locks, held as one multiplier array per reel: which reels
 * have any multipliers, and the multiplier at a given position.
 */
using System.Collections.Generic;
using GameEngine2;

namespace GameEngine2.ModelStrategies
{
	public class ReelColumnLockModelStrategy : AModelStrategy
	{
		public int[][] PossibleColumnLocks { get; set; }

        /// <summary>
        /// Returns the indices of reels whose array is non-empty; for example, {{2},{},{3,5}} gives
        /// [0,2]. An empty list is returned when no locks are set.
        /// </summary>
        public List<int> GetOverlayReels()
        {
            List<int> overlayReels = new List<int>();
            if(this.PossibleColumnLocks != null)
            {
                for (int i = 0; i < this.PossibleColumnLocks.Length; ++i)
                {
                    int[] lockMultipliers = this.PossibleColumnLocks[i];
                    if(lockMultipliers.Length > 0)
                    {
                        overlayReels.Add(i);
                    }
                }
            }
            return overlayReels;
        }

        /// <summary>
        /// Returns 0 instead of throwing when the arrays are missing or either index is past the
        /// end. Using the example above, reel 2 with index 1 gives 5, and reel 1 with index 0 gives
        /// 0.
        /// </summary>
        public int GetOverlayReelIndexMultiplier(int reelIndex, int multiplierIndex)
        {
            if(this.PossibleColumnLocks != null && this.PossibleColumnLocks.Length > reelIndex
                && this.PossibleColumnLocks[reelIndex].Length > multiplierIndex)
            {
                return this.PossibleColumnLocks[reelIndex][multiplierIndex];
            }
            return 0;
        }
	}
}
