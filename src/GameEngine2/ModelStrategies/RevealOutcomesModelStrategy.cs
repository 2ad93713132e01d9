/*
 * Holds the possible wild-feature reveal outcomes, each with per-reel overlay row indices,
 * possible multipliers and auxiliary strings; overwriteType is ReplaceExisting.
 */
using DorveRo.Network.Models;

namespace GameEngine2.ModelStrategies
{
	public class RevealOutcomesModelStrategy : AModelStrategy
	{
		public RevealOutcome[] PossibleWildFeature { get; set; }

        protected override eOverwriteType overwriteType
        {
            get
            {
                return eOverwriteType.ReplaceExisting;
            }
        }
	}
    public class RevealOutcome
    {
        public int[][] PerReelRowIndicesForOverlay { get; set; }
        public int[] PossibleMultiplier { get; set; }
        public string[] Aux { get; set; }
    }
}
