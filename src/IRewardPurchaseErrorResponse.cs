/*
 * Reward purchase error flags for daily, player, room and quantity limits, duplicate email,
 * insufficient loyalty and restriction, plus an optional next room reservation date.
 */
using System;

public interface IRewardPurchaseErrorResponse
{
	bool DailyLimitReached { get; }

	bool DuplicatePlayerEmail { get; }

	bool InsufficientLoyalty { get; }

	bool PlayerLimitReached { get; }

	bool PurchaseRestricted { get; }

	bool RewardQuantityReached { get; }

	bool PlayerRoomLimitReached { get; }

	DateTime? NextRoomReservationDate { get; }
}
