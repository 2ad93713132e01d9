namespace DorveRo.Network.Models
{
	// This class is used to hold server wheel definitions.
	public class Wedge
	{
		/// <summary>
		/// Names the kind of payout this wedge gives. Value is its amount.
		/// </summary>
		public string WedgeType { get; set; }
		public decimal Value { get; set; }
	}
}
