/*
 * Unpacks a flat multiplier array and a tier array into one structured entry each.
 * PossibleMultipliers is read by position: [0] is the multiplier, [1] the reel index and [2] the
 * row index. On every call both processed lists are rebuilt to exactly one entry.
 */
using System.Collections.Generic;

namespace GameEngine2.ModelStrategies
{
	public class SymbolMultiplierModelStrategy:AModelStrategy
	{
		public List<SingleMultiplierModelStrategy> processedMultipliers = new List<SingleMultiplierModelStrategy>();

		public List<SingleMultiplierTierModelStrategy> processedMultiplierTierss = new List<SingleMultiplierTierModelStrategy>();
		
		public SymbolMultiplierModelStrategy() {
		}

		public int[] PossibleMultipliers { get; set; }

		public int[] PossibleMultiplierTiers { get; set; }

		public override void processData ()
		{	
			// Both lists are emptied on every call before the new entries are added.
			processedMultipliers.Clear();
			processedMultiplierTierss.Clear();
			SingleMultiplierModelStrategy multData = new SingleMultiplierModelStrategy();
			SingleMultiplierTierModelStrategy tierQuantities = new SingleMultiplierTierModelStrategy();
			
			// Each field is read only if the array is long enough and otherwise stays 0. For
			// example, {3, 2, 1} gives multiplier 3, reel 2, row 1, while {5} gives multiplier 5
			// at reel 0, row 0.
			if(PossibleMultipliers.Length >= 3){
				multData.RowIndex = PossibleMultipliers[2];
			}
			if(PossibleMultipliers.Length >= 2){
				multData.ReelIndex = PossibleMultipliers[1];
			}
			if(PossibleMultipliers.Length >= 1){
				multData.PossibleMultipliers = PossibleMultipliers[0];
			}

			// Only the first tier is kept; an empty tier array leaves it at 0.
			if(PossibleMultiplierTiers.Length >= 1){
				tierQuantities.PossibleMultiplierTiers = PossibleMultiplierTiers[0];
			}

			// An entry is added even when both arrays are empty, so the lists never end a call
			// empty.
			processedMultipliers.Add(multData);
			processedMultiplierTierss.Add(tierQuantities);
			
		}
	}

	public class SingleMultiplierTierModelStrategy
	{
		public SingleMultiplierTierModelStrategy() {}

		public int PossibleMultiplierTiers {get; set;}
		
	}

	public class SingleMultiplierModelStrategy
	{
		public SingleMultiplierModelStrategy() {}

		public int ReelIndex {get; set;}
		public int RowIndex {get; set;}
		public int PossibleMultipliers {get; set;}
	}
}
