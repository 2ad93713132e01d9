/*
 * Replaces the processed scatter list with a single scatter win built from the contributing
 * reel/row positions and the chip amount.
 */
namespace GameEngine2.ModelStrategies
{
	public class GarvetraScatterPayModelStrategy : ScatterPayModelStrategy
	{
		override protected eOverwriteType overwriteType { get { return eOverwriteType.MERGE; } } // Append processed data.

		public GarvetraScatterPayModelStrategy()
		{
		}

		public int[][] ReelRowsContributing { get; set; }
		public long Chips { get; set; }

		override public void processData()
		{
			// Clearing first means each call leaves exactly one entry in ProcessedScatter.
			ProcessedScatter.Clear();
			SingleScatterPayModelStrategy single = new SingleScatterPayModelStrategy();
			single.ReelRowsContributing = ReelRowsContributing;
			single.Chips = Chips;
			ProcessedScatter.Add(single);
		}


	}
}
