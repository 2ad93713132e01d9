/*
 * Holds a deserialized list of sandwich entries, each a symbol name with an origin reel, origin
 * row and width, and through overwriteType declares DO_NOT_OVERWRITE for this model.
 */
using System.Xml.Serialization;

using GameEngine2;

namespace GameEngine2.ModelStrategies
{
	public class SavageEyesSandwichModelStrategy : AModelStrategy
	{
		public SavageEyesSandwichModelStrategy(){}

		protected override eOverwriteType overwriteType
		{
			get
			{
				return eOverwriteType.DO_NOT_OVERWRITE;
			}
		}
		
		public SavageEyesSandwich[] Sandwiches { get; set; }
	}

	public class SavageEyesSandwich
	{
		public SavageEyesSandwich(){}
		
		public string Symbol { get; set; }
		public int OriginReel { get; set; }
		public int OriginRow { get; set; }
		public int Width { get; set; }
	}
}
