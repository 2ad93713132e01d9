/*
 * Builds coupon redemption requests. PostCouponRedemption makes a POST whose path segments are the
 * coupon code followed by "analytics", and passes Bootstrap.Instance.StartUp and true to the typed
 * transaction.
 */
using DorveRo.Network.Models;
using DorveRo.Network;

namespace DorveRo.MyVegas.Mobile.Network.Controllers
{
    public class CouponController : DorveRo.Network.ApiController
    {
        public CouponController(string path) : base(path) { }

        /// <summary>
        /// Redeem a coupon
        /// </summary>
        /// <param name="couponCode">Coupon code to be redeemed</param>
        public Transaction<CouponRedemption> PostCouponRedemption(string couponCode)
        {
            RequestBuilder requestBuilder = RequestBuilder.Post(this.GetPath(new string[] { couponCode, "analytics" }));
            return new Transaction<CouponRedemption>(requestBuilder, Bootstrap.Instance.StartUp, true);
        }

    }
}
