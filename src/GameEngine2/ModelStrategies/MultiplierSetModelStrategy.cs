using System.Collections.Generic;

namespace GameEngine2.ModelStrategies
{
	public class MultiplierSetModelStrategy:AModelStrategy
	{
		public List<int> processedMultiplierSet = new List<int>();

        public MultiplierSetModelStrategy() {
        }

        public List<int> MultiplierSet { get; set; }

		/// <summary>
		/// processedMultiplierSet is replaced on every call, by the received set or an empty list.
		/// </summary>
		public override void processData ()
		{
			processedMultiplierSet = new List<int>();
			
			List<int> multData = new List<int>();
			
			if(MultiplierSet != null)
			{
				multData = MultiplierSet;
			}
			processedMultiplierSet = multData;
			
			
		}
	}
}
