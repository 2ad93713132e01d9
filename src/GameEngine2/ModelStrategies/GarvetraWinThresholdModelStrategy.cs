/*
 * Picks the first entry of WinThresholds as WinThreshold.
 */
namespace GameEngine2.ModelStrategies
{
    public class GarvetraWinThresholdModelStrategy : AModelStrategy
    {
        public GarvetraWinThresholdModelStrategy() { }

        public string[] WinThresholds { get; set; }
        public string WinThreshold { get; private set; }

        override public void processData()
        {
            // Resetting to null first means a missing or empty array leaves no value from an
            // earlier call.
            WinThreshold = null;
            if (WinThresholds != null && WinThresholds.Length > 0)
            {
                WinThreshold = WinThresholds[0];
            }
        }
    }
}
