/*
 * Boolean flags for a coupon redemption error response; any flag missing from the JSON stays
 * false.
 */
namespace DorveRo.Network.Models.Error
{
    public class CouponRedemptionErrorResponse
    {
        public bool AlreadyRedeemed { get; set; }
        public bool CouponExpired { get; set; }
        public bool CouponLimitReached { get; set; }
        public bool CouponUnknown { get; set; }
        public bool ApplicationMismatch { get; set; }
    }
}
