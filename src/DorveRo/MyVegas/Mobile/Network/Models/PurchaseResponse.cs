/*
 * Purchase response model filled by Newtonsoft; the JsonProperty attributes let deserialization
 * reach the private setters, so other code can only read the values after parsing.
 */
using Newtonsoft.Json;
using DorveRo.Network;
using DorveRo.Network.Models;
using System;

namespace DorveRo.MyVegas.Mobile.Network.Models
{
	public class PurchaseResponse : IPurchaseResponse
	{
		public PurchaseResponse()
		{
		}

		/// <summary>
		/// Explicit interface member returning the same public Balances, so IPurchaseResponse
		/// callers see the deserialized value.
		/// </summary>
		Balances IPurchaseResponse.Balances
		{
			get { return this.Balances; }
		}

		[JsonProperty]
		public Balances Balances { get; private set; }

		[JsonProperty]
		public short Type { get; private set; }

		[JsonProperty]
		public int Id { get; private set; }

		[JsonProperty]
		public decimal BaseCredits { get; private set; }

		[JsonProperty]
		public short BonusCreditsPercent { get; private set; }

		[JsonProperty]
		public decimal USDAmount { get; private set; }

		[JsonProperty]
		public GiftingDataInfo GiftInfo { get; private set; }

		[JsonProperty]
		public PurchaseSpinInfo PurchaseSpinInfo { get; private set; }

		[JsonProperty]
		public decimal VipValueTotal { get; private set; }

		[JsonProperty]
		public DateTime? ExperienceMultiplierUntil { get; private set; }
	}
}
