/*
 * Spin outcome record: winning wedge index, multiplier, and total and spin-only credits gained.
 */
namespace DorveRo.Network.Models.Purchases
{
	public class PurchaseSpinResult
	{
		public PurchaseSpinResult()
		{
		}

		public int WinningWedgeIndex { get; set; }

		public int SpinMultiplier { get; set; }

		public decimal TotalCreditsGained { get; set; }

		public decimal SpinCreditsGained { get; set; }
	}
}
