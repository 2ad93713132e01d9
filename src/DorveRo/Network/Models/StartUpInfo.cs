/*
 * Startup data for a session, held as plain settable properties: account and session identifiers,
 * asset locations, bonus collection times, level, jackpot and unlock info, promos and feature
 * flags.
 */
using System;
using System.Collections.Generic;

using DorveRo.MyVegas.Mobile.Network.Models;
using DorveRo.Network.Models.Challenges;

namespace DorveRo.Network.Models
{
	public class StartUpInfo : StartupInfoBase
	{
		public StartUpInfo()
		{
		}

		public string AccountId { get; set; }

		public string AccountSupportCode { get; set; }

		public AdventureStartupDTO AdventureStartup { get; set; }

		public Dictionary<string, int> EconomyVersions { get; set; }

		/// <summary>
		/// The new modifier hides the base AssetManifestUrl, so code holding a StartupInfoBase
		/// reference reads the base member instead of this one.
		/// </summary>
		public new Uri AssetManifestUrl { get; set; }

		public Uri AssetRootUrl { get; set; }

		public string ClientIpAddress { get; set; }

		public Common Common { get; set; }

        /// <summary>
        /// This also hides a base member, so a value set here is not seen through a StartupInfoBase
        /// reference.
        /// </summary>
        public new bool CanHaveVideoAd { get; set; }

        public bool IsPurchaseGiftingEnabled { get; set; }
        public bool DeviceEverUsedWithFacebookAccount { get; set; }

        public string EnvironmentName { get; set; }

		public DateTime? ExperienceMultiplierUntil { get; set; }

		public bool HasUnclaimedDailyBonusResult { get; set; }

		public bool HasUnclaimedPurchaseSpinResult { get; set; }

		public bool IsBingoEventActive { get; set; }

		public JackpotInfo Jackpots { get; set; }

		public JourneySummary JourneySummary { get; set; }

		public LevelInfo LevelInfo { get; set; }

		public int MaximumLevel { get; set; }

		public DateTime NextDailyBonusWheelAt { get; set; }

		public DateTime NextHourlyBonusCollectAt { get; set; }

		public DateTime NextVideoBonusCollectAt { get; set; }

		public List<Promo> Promos { get; set; }

		public bool RatingBonusCollected { get; set; }

		public string SessionId { get; set; }

		/// <summary>
		/// Resolves to DorveRo.Network.Models.Unlockables from the enclosing namespace rather than
		/// the MyVegas type. The MyVegas type is built from this one.
		/// </summary>
		public Unlockables Unlockables { get; set; }

		public string UserMessage { get; set; }

		public decimal VipValue { get; set; }
	}
}
