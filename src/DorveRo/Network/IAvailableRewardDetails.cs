/*
 * A read-only detail view of one available reward. It carries the texts shown when buying it, such
 * as description, location, links, redemption instructions and terms. Computed helpers decide the
 * deadline, purchase-limit, refund and more-info content of the purchase dialog.
 */
using DorveRo.Network.Models;
using System;

namespace DorveRo.Network
{
	public interface IAvailableRewardDetails
	{
		int Id { get; }
		
		string NameShort { get; }

		string Description { get; }

		string PartnerName { get; }

		int TypeId { get; }

		string LocationName { get; }

		string OutletName { get; }

		string PropertyName { get; }

		string ImageThumbUrl { get; }

		decimal Value { get; }

		DateTime RedemptionEndDate { get; }

		/// <summary>
		/// Nullable, so a reward may have no unlock level at all.
		/// </summary>
		int? UnlockLevel { get; }

		string Details { get; }

		string LinkUrl { get; }

		string LinkLabel { get; }

		string LinkDescription { get; }

		string RedemptionInstructionsSummary { get; }

		string TermsAndConditionsExtended { get; }

		int DurationDays { get; }

		// computed
		bool ShouldUseRedemptionDeadline();

		bool HasPlayerPurchaseLimitations();

		string GetPlayerPurchaseLimitationsText();

		string GetRefundText();

		bool IsShowingMoreInfoSectionOfPurchaseDialog();
	}
}
