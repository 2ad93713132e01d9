/*
 * Builds ReelsBySymbolIndex from the first strip of each reel in RespinReelsBySymbolIndex.
 */
using System.Linq;

namespace GameEngine2.ModelStrategies
{
	public class GarvetraRespinModelStrategy : SpinModelStrategy
	{

		public GarvetraRespinModelStrategy()
		{
		}

		public int[][][] RespinReelsBySymbolIndex { get; set; }

		override public void processData()
		{
			// A null or empty reel entry becomes an empty array; when the whole array is null, the
			// existing ReelsBySymbolIndex is left as it is.
			if (RespinReelsBySymbolIndex != null)
				ReelsBySymbolIndex = RespinReelsBySymbolIndex.Select(x => x != null && x.Any() ? x.First() : new int[] { }).ToArray();
		}
	}
}
