/*
 * Outcome of a purchase spin: updated balances, the wheel, the nested Result with multiplier and
 * credits gained, and the IsPreviousResult flag.
 */
namespace DorveRo.Network.Models.Purchases
{
	public class PurchasePackageSpin
	{
		public PurchasePackageSpin()
		{
		}

		public Balances Balances { get; set; }

		public DorveRo.Network.Wheel PurchaseWheel { get; set; }

		public Result PurchaseWheelResult { get; set; }

		public bool IsPreviousResult { get; set; }

		public class Result
		{
			public Result()
			{
			}

			public int SpinMultiplier { get; set; }

			public decimal TotalCreditsGained { get; set; }

			public decimal SpinCreditsGained { get; set; }
		}
	}
}
