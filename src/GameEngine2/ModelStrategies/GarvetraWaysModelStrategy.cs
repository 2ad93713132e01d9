/*
 * Builds ProcessedWays, one SingleWaysModelStrategy per way win, from either the flat PLW array or
 * the nested Ways array. When Ways is set, it replaces anything built from PLW.
 */
using System.Linq;
using System.Collections.Generic;

namespace GameEngine2.ModelStrategies
{
	public class GarvetraWaysModelStrategy : WaysModelStrategy
	{
		public GarvetraWaysModelStrategy()
		{
		}

		public long[] PLW { get; set; }

		override public void processData()
		{
            ProcessedWays.Clear();
            if (PLW != null)
            {
				ProcessedWays.Clear();
				int index = 0;
				// PLW is read as records of chips, a path count n, then n row indices, one per
				// reel starting at reel 0. For example, {40, 3, 1, 0, 2} gives 40 chips at
				// positions (0,1), (1,0) and (2,2).
				while (index < PLW.Length)
				{
					long chips = PLW[index++];
					int paths = (int)PLW[index++];

					int[][] reelRowsContributing = new int[paths][];
					for (int i = 0; i < paths; i++)
					{
						int reelIndex = i;
						int rowIndex = (int)PLW[index + i];
						reelRowsContributing[i] = new int[] { reelIndex, rowIndex };
					}
					// Skipping past the row indices moves index to the next record's chips value.
					index += paths;

					SingleWaysModelStrategy single = new SingleWaysModelStrategy();
					single.ReelRowsContributing = reelRowsContributing;
					single.Chips = chips;
					ProcessedWays.Add(single);
				}
			}


            if (Ways != null)
            {
                ProcessedWays.Clear();
                // Each way is a set of reel descriptions, and the length of each description
                // decides what it holds.
                foreach (long[][] reelDescArray in Ways)
                {
                    SingleWaysModelStrategy singleWayStrat = new SingleWaysModelStrategy();
                    List<int[]> reelRowsContributing = new List<int[]>();
                    foreach (long[] reelDesc in reelDescArray)
                    {
                        // A single element is the per-way win (singleWayStrat.Chips),
                        // more elements give a reel/row position (singleWayStrat.ReelRowsContributing).
                        if (reelDesc.Length > 1)
                        {
                            reelRowsContributing.Add(reelDesc.Select(x => (int)x).ToArray());
                        }
                        else if (reelDesc.Length > 0)
                        {
                            // Several single-element entries add up into Chips, and empty entries
                            // are ignored.
                            singleWayStrat.Chips += reelDesc[0];
                        }
                    }
                    singleWayStrat.ReelRowsContributing = reelRowsContributing.ToArray();
                    ProcessedWays.Add(singleWayStrat);
                }
            }
        }	
	}
}
