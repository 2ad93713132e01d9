/*
 * Accepts a cue point only when the reel number after "Reel" in its name belongs to a reel whose
 * PossibleColumnLocks entry is non-empty.
 */
using System;
using System.Collections.Generic;
using GameEngine2.ModelStrategies;

namespace GameEngine2.Strategies
{
	public class ReelColumnLockAnimationCondition : AAnimationCuePointCondition
	{

		public override bool ShouldHandleCuePoint (string cuepoint)
		{
			List<int> reelIndex = GetOverlayReelIndex();
			
			int reelIndexStart = cuepoint.IndexOf("Reel", StringComparison.OrdinalIgnoreCase);
			if (reelIndexStart == -1)
			{
				PSLog.LogError("Not a valid cuepoint for this condition.");
				return false;
			}
			
			int cuepointLockedIndex;
			// Reads one digit right after "Reel", matched case-insensitively; e.g. "Lock_reel3"
			// gives 3, and "Reel12" gives 1.
			if (reelIndexStart + 4 >= cuepoint.Length || !int.TryParse(cuepoint.Substring(reelIndexStart + 4, 1), out cuepointLockedIndex))
			{
				cuepointLockedIndex = -1;
			}
			if (cuepointLockedIndex == -1)
			{
				PSLog.LogError("Reel index not found in string: [" + cuepoint + "]");
				return false;
			}
			
			return reelIndex.Contains(cuepointLockedIndex);
		}

		protected List<int> GetOverlayReelIndex()
		{
			// Stays empty when the model or its PossibleColumnLocks is missing, and then every cue
			// point is rejected.
			List<int> reelIndex = new List<int>();
			ReelColumnLockModelStrategy modelStrategy = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<ReelColumnLockModelStrategy>(String.Empty, String.Empty);
			if (modelStrategy != null)
			{
				int[][] possibleColumnLocks = modelStrategy.PossibleColumnLocks;
				if (possibleColumnLocks != null)
				{
					for (int reelIdx = 0; reelIdx < possibleColumnLocks.Length; reelIdx++)
					{
						int[] reelOverlay = possibleColumnLocks[reelIdx];
						
						if (reelOverlay.Length > 0)
						{
							// Stores the reel position, not the lock values.
							reelIndex.Add(reelIdx);
						}
					}
				}
			}

			return reelIndex;
		}

	}
}
