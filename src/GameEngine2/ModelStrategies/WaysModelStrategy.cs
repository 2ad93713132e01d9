/*
 * Splits each ways win into contributing positions and chip amounts, and adds the chips onto the
 * model's TotalPayout. ProcessedWays is rebuilt on every call, but TotalPayout accumulates.
 */
using System.Collections.Generic;
using System.Linq;

namespace GameEngine2.ModelStrategies
{
	public class WaysModelStrategy:AModelStrategy
	{
		public List<SingleWaysModelStrategy> ProcessedWays = new List<SingleWaysModelStrategy>();
		
		public WaysModelStrategy() {
		}
		
		public long[][][] Ways { get; set; }
		
		public override void processData ()
		{
			
			ProcessedWays.Clear();
			
			long tp = GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<long>("TotalPayout", 0);
			
			foreach(long[][] way in Ways)
			{
				SingleWaysModelStrategy newWay = new SingleWaysModelStrategy();
				
				List<int[]> contributingRowsReels = new List<int[]>();
				
				foreach(long[] attribute in way)
				{	
					if(attribute.Length > 1)
					{
						// Positions arrive as long values and are cast to int. Single-value
						// entries add to Chips instead, and empty entries are skipped.
						contributingRowsReels.Add(attribute.Select(x => (int)x).ToArray());
					}
					else if(attribute.Length > 0)
					{
						newWay.Chips += attribute[0];
					}
				}
				
				newWay.ReelRowsContributing = contributingRowsReels.ToArray();
				
				ProcessedWays.Add(newWay);
				
				// For example, a way {{40},{0,2},{1,2}} adds 40 to the payout and records two
				// positions.
				tp += newWay.Chips;
				
			}
			
            GE2GameManager.GetInstance().GameModel.writableModel.SetTypedElement<long>("TotalPayout", tp);
			
		}
	}
	
	public class SingleWaysModelStrategy
	{
		public SingleWaysModelStrategy() {}
		
		public int[][] ReelRowsContributing {get; set;}
		public long Chips {get; set;}
	}
}
