using System.Collections.Generic;
using System.Linq;
using GameEngine2;

namespace GameEngine2.ModelStrategies
{
	public class BackgroundNudgeModelStrategy : AModelStrategy
	{
		#region AModelStrategy Overrides

		public List<List<int>> ReelsBySymbolIndexAbove { get; set; }
		public List<List<int>> ReelsBySymbolIndexBelow { get; set; }
		
		#endregion

		#region AModelStrategy implementation
		
		public List<BackgroundNudgeData> processedData = new List<BackgroundNudgeData>();

		/// <summary>
		/// Only the first reel list of each direction is copied, into a single entry that is added
		/// to processedData. Both lists must be non-null here.
		/// </summary>
		public override void processData()
		{			
			processedData.Clear();

			BackgroundNudgeData data = new BackgroundNudgeData();
			if (ReelsBySymbolIndexAbove.Count > 0)
			{
			    data.ReelsBySymbolIndexAboveData = ReelsBySymbolIndexAbove.First();
			}
			if (ReelsBySymbolIndexBelow.Count > 0)
			{
			    data.ReelsBySymbolIndexBelowData = ReelsBySymbolIndexBelow.First();
			}
			processedData.Add(data);
		}

		/// <summary>
		/// Empties the received lists in place as well as the processed results.
		/// </summary>
		public void clearData()
		{
			ReelsBySymbolIndexAbove.Clear();
			ReelsBySymbolIndexBelow.Clear();
			processedData.Clear();
		}
		
		#endregion
	}
	
	public class BackgroundNudgeData
	{
		#region Common overrides

		public List<int> ReelsBySymbolIndexAboveData { get; set; }
		public List<int> ReelsBySymbolIndexBelowData { get; set; }

		#endregion
	}
}
