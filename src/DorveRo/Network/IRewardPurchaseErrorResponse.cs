/*
 * Flags that say why a reward purchase was refused, such as daily, player, quantity or room
 * limits, or not enough loyalty.
 */
using System;

namespace DorveRo.Network
{
	public interface IRewardPurchaseErrorResponse
	{
		bool DailyLimitReached { get; }

		bool DuplicatePlayerEmail { get; }

		bool InsufficientLoyalty { get; }

		bool PlayerLimitReached { get; }

		bool PurchaseRestricted { get; }

		bool RewardQuantityReached { get; }

		bool PlayerRoomLimitReached { get; }

		/// <summary>
		/// Nullable, so a response may carry no next reservation date.
		/// </summary>
		DateTime? NextRoomReservationDate { get; }
	}
}
