/*
 * Holds raw spin-result data: reel indices, symbol grids, padding rows and an optional
 * TotalPayout. It has no processing of its own.
 */
namespace GameEngine2.ModelStrategies
{
    public class SpinModelStrategy : AModelStrategy
    {
        public SpinModelStrategy() {}


        public int[] ReelIndex { get; set; }

        public int[][] ReelsBySymbolIndex { get; set; }

        public int[][] SpinResultPaddingBefore { get; set; }

        public int[][] SpinResultPaddingAfter { get; set; }

        public int[][] FinalReelsBySymbolIndex { get; set; }

        /// <summary>
        /// Nullable, so an absent payout stays distinct from a payout of zero.
        /// </summary>
        public long? TotalPayout { get; set; }
    }
}
