/*
 * Store bundle model read by Newtonsoft, whose JsonProperty attributes let deserialization set the
 * private setters too. Besides the stored fields, ProductId derives a store product identifier
 * from the configured bundle prefix, a segment chosen by Type, and Id.
 */
using Newtonsoft.Json;
using DorveRo.Network;
using System;

namespace DorveRo.MyVegas.Mobile.Network.Models
{
	public class PurchaseBundle : IPurchaseBundle
	{
		public PurchaseBundle() { }

		[JsonProperty]
		public string AnalyticsId { get; private set; }

		[JsonProperty]
		public IapProductProductTypes Type { get; set; }

		[JsonProperty]
		public short Id { get; set; }

		/// <summary>
		/// Gets the combined base credits and bonus credits from the bundle
		/// </summary>
		[JsonProperty]
		public long CreditsTotal { get; set; }

		[JsonProperty]
		public long BaseCredits { get; set; }

		[JsonProperty]
		public short BonusCreditsPercent { get; private set; }

		[JsonProperty]
		public int Loyalty { get; private set; }

		[JsonProperty]
		public short DecorationType { get; private set; }

		/// <summary>
		/// Derived on every read and kept out of JSON by JsonIgnore.
		/// </summary>
		[JsonIgnore]
		public string ProductId
		{
			get
			{
				// E.g. Type CREDITS with Id 12 yields BUNDLE_ID followed by ".credit.12"; any type
				// without its own case throws InvalidOperationException.
				switch (Type)
				{
				case IapProductProductTypes.CREDITS:
					return ConfigManager.Config.BUNDLE_ID + ".credit." + Id;
				case IapProductProductTypes.STARTER_PACK:
					return ConfigManager.Config.BUNDLE_ID + ".starterpack." + Id;
				default:
					// Although listed before the remaining cases, default only runs when none of
					// them match.
					throw new InvalidOperationException(string.Format("Unknown product type. Type={0}", Type));
                case IapProductProductTypes.OFFER:
                    return ConfigManager.Config.BUNDLE_ID + ".offer." + Id;
				case IapProductProductTypes.CHALLENGE_SKIP:
					return ConfigManager.Config.BUNDLE_ID + ".DEPRECATED." + Id;
				}
			}
		}

		[JsonProperty]
		public decimal USDAmount { get; set; }

		[JsonProperty]
		public decimal USDOriginalValue { get; set; }

		[JsonProperty]
		public bool SpinEnabled { get; set; }

		[JsonProperty]
		public TimeSpan? ExperienceMultiplierDuration { get; set; }

		[JsonProperty]
		public string OGUrl { get; set; }
	}
}
