/*
 * Holds the picked value and the full set of pick values that the blind-pick view reads.
 */
namespace GameEngine2.ModelStrategies
{
    public class GarvetraBlindPickModelStrategy : AModelStrategy
    {
        public GarvetraBlindPickModelStrategy()
        {
        }

        public int PickedValue { get; set; }
        public int[] AllPickValues { get; set; }
    }

}
