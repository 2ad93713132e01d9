/*
 * Holds possible nudges as a jagged int array, overriding overwriteType to ReplaceExisting.
 */
using DorveRo.Network.Models;

namespace GameEngine2.ModelStrategies
{
	public class NudgeModelStrategy : AModelStrategy
	{
        protected override eOverwriteType overwriteType {
            get {
                return eOverwriteType.ReplaceExisting;
            }
        }

        public int[][] PossibleNudge { get; set; }
	}
}
