/*
 * Snapshot of a purchase response. The constructor copies bundle, credit, gift, spin, VIP and
 * multiplier fields from IPurchaseResponse. The private Balances is kept only so the credit and
 * loyalty amounts with delta reason Purchase can be queried later.
 */
using Newtonsoft.Json;
using System;

namespace DorveRo.Network
{
	public class IAPValidationResult
	{
		private readonly string toStringFormat;
		/// <summary>
		/// Private: callers reach it only through the two Get methods and ToString.
		/// </summary>
		private readonly Models.Balances Balances;

		public IAPValidationResult(IPurchaseResponse response)
		{
			BaseCredits = response.BaseCredits;
			BonusCreditsPercent = response.BonusCreditsPercent;
			BundleId = response.Id;
			BundleType = response.Type;
			Balances = response.Balances;
			GiftInfo = response.GiftInfo;
			SpinInfo = response.PurchaseSpinInfo;
			// The format prints bundle, credit, balance and gift fields only; SpinInfo, VIP value
			// and the multiplier time are left out.
			toStringFormat = "IAPValidationResult\n[\n BundleId[{0}]\n BundleType[{1}]\n BaseCredits[{2}]\n BonusCreditsPercent[{3}]\n Balances[{4}]\n GiftingInfo[{5}] \n]\n";
			VipValueAfterPurchase = response.VipValueTotal;
			ExperienceMultiplierUntil = response.ExperienceMultiplierUntil;
		}

		public decimal BaseCredits { get; private set; }

		public int BonusCreditsPercent { get; private set; }

		public int BundleId { get; private set; }

		public int BundleType { get; private set; }

		public GiftingDataInfo GiftInfo { get; private set; }

		public PurchaseSpinInfo SpinInfo { get; private set; }

		public decimal VipValueAfterPurchase { get; private set; }

		public DateTime? ExperienceMultiplierUntil { get; private set; }

		public decimal GetCreditsPurchased()
		{
			// The total comes from Balances.GetDeltaTotal, limited to credit deltas whose reason
			// is Purchase.
			return Balances.GetDeltaTotal(Models.DeltaCurrencyType.Credits, Models.DeltaReason.Purchase);
		}

		public decimal GetLoyaltyPurchased()
		{
			return Balances.GetDeltaTotal(Models.DeltaCurrencyType.Loyalty, Models.DeltaReason.Purchase);
		}

		public override string ToString()
		{
			return string.Format(toStringFormat, BundleId, BundleType, BaseCredits, BonusCreditsPercent, Balances, GiftInfo);
		}
	}
}
