/*
 * Holds a decimal win multiple set on the model and defines no processing.
 */
namespace GameEngine2.ModelStrategies
{
    public class GarvetraWinMultipleModelStrategy : AModelStrategy
    {

        public GarvetraWinMultipleModelStrategy() { }

        public decimal WinMultiple { get; set; }
    }
}
