/*
 * Flags that say why a coupon redemption failed: already redeemed, expired, limit reached, unknown
 * coupon, or application mismatch.
 */
namespace DorveRo.Network
{
	public interface ICouponRedemptionErrorResponse
	{
		bool AlreadyRedeemed { get; }	

		bool CouponExpired { get; }

		bool CouponLimitReached { get; }

		bool CouponUnknown { get; }

		bool ApplicationMismatch { get; }
	}
}
