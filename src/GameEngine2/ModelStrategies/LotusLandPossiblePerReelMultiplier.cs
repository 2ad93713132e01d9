/*
 * Holds the per-reel multiplier arrays that the symbol multiplier data provider reads.
 */
using GameEngine2.ModelStrategies;

namespace GameEngine2.ModelStrategies
{
	internal class LotusLandPossiblePerReelMultiplier : AModelStrategy
	{
		public int[][] PossiblePerReelMultipliers { get; set; }
	}
}
