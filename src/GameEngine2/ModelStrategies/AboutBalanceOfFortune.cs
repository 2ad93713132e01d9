namespace GameEngine2.ModelStrategies
{
	public class AboutBalanceOfFortuneModelStrategy : AModelStrategy
	{
		#region AModelStrategy Overrides

		public AboutBalanceOfFortuneData AboutBalanceOfFortune { get; set; }
		
		#endregion

		#region AModelStrategy implementation
		
		public AboutBalanceOfFortuneData processedData = new AboutBalanceOfFortuneData();

		/// <summary>
		/// processedData is reset to an empty object on each call and then receives the copy built
		/// into data.
		/// </summary>
		public override void processData()
		{
			processedData = new AboutBalanceOfFortuneData();
			
			AboutBalanceOfFortuneData data = new AboutBalanceOfFortuneData();
			if (AboutBalanceOfFortune != null)
			{
				data.FreeSpins = AboutBalanceOfFortune.FreeSpins;
				data.SuperSpins = AboutBalanceOfFortune.SuperSpins;
			}
			processedData = data;
		}

		#endregion
	}
	
	public class AboutBalanceOfFortuneData
	{
		#region Common overrides

		public int FreeSpins { get; set; }
		public int SuperSpins { get; set; }

		#endregion
	}
}
