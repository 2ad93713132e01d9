/*
 * Plain purchase result model: updated balances, the bought product's type, id, credits and price,
 * plus optional gift and spin details. ExperienceMultiplierUntil is a nullable TimeSpan here.
 */
using System;

namespace DorveRo.Network.Models.Purchases
{
	public class PurchaseResponse
	{
		public PurchaseResponse()
		{
		}

		public Balances Balances { get; set; }

		public short Type { get; set; }

		public int Id { get; set; }

		public decimal BaseCredits { get; set; }

		public short BonusCreditsPercent { get; set; }

		public decimal USDAmount { get; set; }

		public GiftingDataInfo GiftInfo { get; set; }

		public PurchaseSpinInfo PurchaseSpinInfo { get; set; }

		public decimal VipValueTotal { get; set; }

		public TimeSpan? ExperienceMultiplierUntil { get; set; }
	}
}
