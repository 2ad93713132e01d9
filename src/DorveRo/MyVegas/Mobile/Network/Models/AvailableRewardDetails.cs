/*
 * Carries the full details of one reward, filled by Newtonsoft through private setters, and turns
 * some of its fields into purchase dialog decisions and localized text. The first group of
 * properties matches the summary listing. The second group adds description, link, redemption and
 * limit fields. Each helper reads only its own fields, and the helpers share no state.
 */
using Newtonsoft.Json;
using DorveRo.Network;
using System;
using System.Collections.Generic;

namespace DorveRo.MyVegas.Mobile.Network.Models
{
	public class AvailableRewardDetails : IAvailableRewardDetails
	{
		public AvailableRewardDetails()
		{
		}

		[JsonProperty] public int Id { get; private set; }
		[JsonProperty] public int TypeId { get; private set; }
		[JsonProperty] public int PropertyId { get; private set; }
		[JsonProperty] public string Name { get; private set; }
		[JsonProperty] public string NameShort { get; private set; }
		[JsonProperty] public string PartnerName { get; private set; }
		[JsonProperty] public string PropertyName { get; private set; }
		[JsonProperty] public string ImageThumbUrl { get; private set; }
		[JsonProperty] public decimal Value { get; private set; }
		[JsonProperty] public bool Featured { get; private set; }
		[JsonProperty] public int? QuantityRemaining { get; private set; }
		[JsonProperty] public bool IsQuantityLimitedByDailyLimit { get; private set; }

		[JsonProperty] public string Description { get; private set; }
		[JsonProperty] public string Details { get; private set; }
		[JsonProperty] public string LocationName { get; private set; }
		[JsonProperty] public string OutletName { get; private set; }
		[JsonProperty] public string LinkUrl { get; private set; }
		[JsonProperty] public string LinkLabel { get; private set; }
		[JsonProperty] public string LinkDescription { get; private set; }
		[JsonProperty] public DateTime RedemptionEndDate { get; private set; }
		[JsonProperty] public string RedemptionInstructionsSummary { get; private set; }
		[JsonProperty] public string TermsAndConditionsExtended { get; private set; }
		[JsonProperty] public int DurationDays { get; private set; }
		[JsonProperty] public bool NonRefundable { get; private set; }
		[JsonProperty] public int PlayerLimit { get; private set; }
		[JsonProperty] public int? UnlockLevel { get; private set; }

		/// <summary>
		/// Compares the fixed end date with the moment the duration would run out if it started
		/// now. With DurationDays 30 and an end date 10 days away, the deadline comes first and
		/// true is returned. DateTime.Now is local time.
		/// </summary>
		public bool ShouldUseRedemptionDeadline()
		{
			if (RedemptionEndDate < DateTime.Now.AddDays(DurationDays))
			{
				return true;
			}

			return false;
		}

		public bool HasPlayerPurchaseLimitations()
		{
			// A PlayerLimit of zero or less means there is no per-player limit.
			return PlayerLimit > 0;
		}

		/// <summary>
		/// Puts PlayerLimit into the {0} token without checking HasPlayerPurchaseLimitations
		/// itself.
		/// </summary>
		public string GetPlayerPurchaseLimitationsText()
		{
			Dictionary<string, string> localizationTokenReplacements = new Dictionary<string, string>();
			localizationTokenReplacements.Clear();
			localizationTokenReplacements.Add("{0}", this.PlayerLimit.ToString());

			return Language.Get("DIALOG_REWARD_DETAILS_PLAYER_LIMIT", localizationTokenReplacements);
		}

		public string GetRefundText()
		{
			if (NonRefundable)
			{
				return Language.Get("DIALOG_REWARD_DETAILS_NON_REFUNDABLE");
			}

			return Language.Get("DIALOG_REWARD_DETAILS_REFUNDABLE");
		}

		public bool IsShowingMoreInfoSectionOfPurchaseDialog()
		{
			// The link address and its label must both be present and non-empty; if either is
			// missing or empty, the section is hidden.
			if (LinkUrl == null || LinkLabel == null)
			{
				// Information not provided, don't show
				return false;
			}

			return (LinkUrl.Length > 0 && LinkLabel.Length > 0);
		}
	}
}
