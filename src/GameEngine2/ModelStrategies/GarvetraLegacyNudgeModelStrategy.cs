/*
 * Turns the per-reel symbol lists above and below the window into one nudge distance per reel and
 * stores the result in PossibleNudge.
 */
using System.Collections.Generic;

namespace GameEngine2.ModelStrategies
{
	public class GarvetraLegacyNudgeModelStrategy : NudgeModelStrategy
	{

		override protected eOverwriteType overwriteType { get { return eOverwriteType.MERGE; } }

		public int[][] ReelsBySymbolIndexAbove { get; set; }
		public int[][] ReelsBySymbolIndexBelow { get; set; }
		
		public GarvetraLegacyNudgeModelStrategy()
		{

		}

        public override void processData()
        {
            List<int[]> possibleNudges = new List<int[]>();

            // The loop covers the longer of the two arrays, and a null array counts as length
            // zero.
            int totalReels = (ReelsBySymbolIndexAbove != null ? ReelsBySymbolIndexAbove.Length : 0);

            totalReels = (ReelsBySymbolIndexBelow != null ? ReelsBySymbolIndexBelow.Length : 0) > totalReels ? (ReelsBySymbolIndexBelow != null ? ReelsBySymbolIndexBelow.Length : 0) : totalReels;
            for (int reelIndex = 0; reelIndex < totalReels; reelIndex++ )
            {
                int delta = 0;
                if (ReelsBySymbolIndexAbove != null && reelIndex < ReelsBySymbolIndexAbove.Length && ReelsBySymbolIndexAbove[reelIndex] != null && ReelsBySymbolIndexAbove[reelIndex].Length > 0)
                {
                    // A positive delta equals the number of symbols above; for example, three
                    // symbols above gives 3.
                    delta = ReelsBySymbolIndexAbove[reelIndex].Length;
                }
                
                if (ReelsBySymbolIndexBelow != null && reelIndex < ReelsBySymbolIndexBelow.Length && ReelsBySymbolIndexBelow[reelIndex] != null && ReelsBySymbolIndexBelow[reelIndex].Length > 0)
                {
                    // Symbols below give a negative delta, and because this check runs second it
                    // replaces the above value when a reel has both.
                    delta = -ReelsBySymbolIndexBelow[reelIndex].Length;
                }

                // A reel with no nudge still gets an empty array, so each position in
                // PossibleNudge stays aligned with its reel.
                possibleNudges.Add(delta != 0 ? new int[] { delta } : new int[] { });
            }
            PossibleNudge = possibleNudges.ToArray();
        }
	}
}
