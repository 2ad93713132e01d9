/*
 * Payline model whose processData override does no work.
 */
namespace GameEngine2.ModelStrategies
{
	public class GarvetraPaylineModelStrategy : PaylineModelStrategy
	{

		public GarvetraPaylineModelStrategy()
		{
		}

		override public void processData()
		{
		}
	}
}
