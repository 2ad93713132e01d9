/*
 * Splits each scatter result into contributing positions and chip amounts, and adds the chips onto
 * the model's TotalPayout. ProcessedScatter is rebuilt on every call, but TotalPayout is not
 * reset, so a second call adds the same chips again.
 */
using System.Collections.Generic;

namespace GameEngine2.ModelStrategies
{
	public class ScatterPayModelStrategy:AModelStrategy
	{
		public List<SingleScatterPayModelStrategy> ProcessedScatter = new List<SingleScatterPayModelStrategy>();
		
		public ScatterPayModelStrategy() {
		}
		
		public int[][][] Scatter { get; set; }
		
		public override void processData ()
		{
			
			ProcessedScatter.Clear();
			
			long tp = GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<long>("TotalPayout", 0);
			
			foreach(int[][] scatter in Scatter)
			{
				SingleScatterPayModelStrategy newScatter = new SingleScatterPayModelStrategy();
				
				List<int[]> contributingRowsReels = new List<int[]>();
				
				// Entries with two or more values are kept as positions, and one-value entries add
				// to Chips. For example, {{2},{0,1},{1,1}} gives Chips 2 and two positions. Empty
				// entries are ignored.
				foreach(int[] attribute in scatter)
				{	
					if(attribute.Length > 1)
					{
						contributingRowsReels.Add(attribute);
					}
					else if(attribute.Length > 0)
					{
						newScatter.Chips += attribute[0];
					}
				}
				
				newScatter.ReelRowsContributing = contributingRowsReels.ToArray();
				
				ProcessedScatter.Add(newScatter);
				
				tp += newScatter.Chips;
				
			}
			
            GE2GameManager.GetInstance().GameModel.writableModel.SetTypedElement<long>("TotalPayout", tp);
			
		}
	}
	
	public class SingleScatterPayModelStrategy
	{
		public SingleScatterPayModelStrategy() {}
		
		public int[][] ReelRowsContributing {get; set;}
		public long Chips {get; set;}
	}
}
