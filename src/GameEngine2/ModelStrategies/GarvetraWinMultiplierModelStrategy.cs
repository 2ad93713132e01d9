/*
 * Takes the first possible multiplier as ProcessedWinMultiplier.
 */
using System.Linq;

namespace GameEngine2.ModelStrategies
{
    public class GarvetraWinMultiplierModelStrategy : AModelStrategy
    {

        public GarvetraWinMultiplierModelStrategy() { }

        public decimal[] PossibleMultiplier { get; set; }
        public decimal? ProcessedWinMultiplier { get; private set; }

        override public void processData()
        {
            ProcessedWinMultiplier = null;
            if (PossibleMultiplier != null)
            {
                // The result stays null only when the array is null; an empty array gives 0, the
                // decimal default.
                ProcessedWinMultiplier = PossibleMultiplier.FirstOrDefault();
            }
        }
    }
}
