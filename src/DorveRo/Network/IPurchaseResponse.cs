/*
 * The result of a purchase: updated balances, base credits and bonus percent, id and type, gifting
 * and purchase-spin info, and the VIP total.
 */
using System;

using DorveRo.Network;
using DorveRo.Network.Models;

namespace DorveRo.Network
{
	public interface IPurchaseResponse
	{
		Balances Balances { get; }

		decimal BaseCredits { get; }
		
		short BonusCreditsPercent { get; }
		
		int Id { get; }
		short Type { get; }

		GiftingDataInfo GiftInfo { get; }

		PurchaseSpinInfo PurchaseSpinInfo { get; }

		
		decimal VipValueTotal {get; }

		/// <summary>
		/// Nullable, so a purchase may grant no experience multiplier expiry.
		/// </summary>
		DateTime? ExperienceMultiplierUntil { get; }
	}
}
