/*
 * Plain, attribute-free store bundle record with public setters; Type is a raw short, credit
 * amounts are int, and no product id is derived here.
 */
namespace DorveRo.Network.Models.Purchases
{
	public class PurchaseBundle
	{
		public PurchaseBundle()
		{
		}

		public string AnalyticsId { get; set; }

		public short Type { get; set; }

		public short Id { get; set; }

		public int CreditsTotal { get; set; }

		public int BaseCredits { get; set; }

		public short BonusCreditsPercent { get; set; }

		public int Loyalty { get; set; }

		public short DecorationType { get; set; }

		public decimal USDAmount { get; set; }

		public decimal USDOriginalValue { get; set; }

		public bool SpinEnabled { get; set; }
	}
}
