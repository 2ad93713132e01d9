using System.Collections.Generic;
using GameEngine2;

namespace GameEngine2.ModelStrategies
{
	public class TransformSymbolRemapsModelStrategy : AModelStrategy
	{
		#region AModelStrategy Overrides

		public List< List< List<int> > > TransformSymbolRemaps { get; set; }
		
		#endregion

		#region AModelStrategy implementation
		
		public List<TransformSymbolRemapsData> processedData = new List<TransformSymbolRemapsData>();

		/// <summary>
		/// The remap list is kept by reference rather than copied, into a data object added to
		/// processedData; TransformSymbolRemaps must be non-null.
		/// </summary>
		public override void processData()
		{			
			processedData.Clear();

			TransformSymbolRemapsData data = new TransformSymbolRemapsData();
			if (TransformSymbolRemaps.Count > 0)
			{
			    data.TransformSymbolRemapsList = TransformSymbolRemaps;
			    processedData.Add(data);
			}
		}

		public void clearData()
		{
			TransformSymbolRemaps.Clear();;
			processedData.Clear();
		}
		
		#endregion
	}
	
	public class TransformSymbolRemapsData
	{
		#region Common overrides

		public List< List< List<int> > > TransformSymbolRemapsList { get; set; }

		#endregion
	}
}
