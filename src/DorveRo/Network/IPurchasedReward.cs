/*
 * A read-only record of a reward the player has bought. It holds transaction id, names, location,
 * cost, redemption code and expiry, redemption, refund and terms texts, links, and whether the
 * user can cancel.
 */
using System;

using DorveRo.Network.Models;

namespace DorveRo.Network
{
	public interface IPurchasedReward
	{
		int TransactionId { get; }

		string Name { get; }

		string NameShort { get; }

		string Description { get; }

		string PropertyName { get; }

		int TypeId { get; }

		string LocationName { get; }

		string OutletName { get; }

		string ImageThumbUrl { get; }

		decimal Cost	{ get; }

		string RedemptionCode { get; }
		
		DateTime Expires { get; }

		bool UserCanCancel { get; }

		string RedemptionHours { get; }

		string RedemptionInstructionsExtended { get; }

		string RedemptionPhone { get; }

		string RefundPolicy { get; }

		string TermsAndConditionsExtended { get; }

		string LinkUrl { get; }

		string LinkLabel { get; }

		string LinkDescription { get; }

		/// <summary>
		/// Status is given as separate booleans, one for each of reserved, redeemed, expired,
		/// refunded and canceled, not as a single enum.
		/// </summary>
		bool IsReserved { get; }

		bool IsRedeemed { get; }

		bool IsExpired { get; }

		bool IsRefunded { get; }

		bool IsCanceled { get; }
	}
}
