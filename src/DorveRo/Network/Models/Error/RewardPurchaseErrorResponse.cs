/*
 * Flags for a reward purchase error response; missing booleans stay false, and
 * NextRoomReservationDate is nullable so a missing or null date stays null rather than
 * DateTime.MinValue.
 */
using System;

namespace DorveRo.Network.Models.Error
{
    public class RewardPurchaseErrorResponse
    {
        public bool DailyLimitReached { get; set; }
        public bool DuplicatePlayerEmail { get; set; }
        public bool InsufficientLoyalty { get; set; }
        public DateTime? NextRoomReservationDate { get; set; }
        public bool PlayerLimitReached { get; set; }
        public bool PlayerRoomLimitReached { get; set; }
        public bool PurchaseRestricted { get; set; }
        public bool RewardQuantityReached { get; set; }
    }

}
