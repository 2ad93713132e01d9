/*
 * Holds the balances after a coupon is redeemed, along with five tracking strings returned with
 * them.
 */
using Newtonsoft.Json;
using DorveRo.Network;

namespace DorveRo.Network.Models
{
	public class CouponRedemption
	{
		public CouponRedemption()
		{
		}

		public Balances Balance { get; set;}
		public string KontagentST1 { get; set;}
		public string KontagentST2 { get; set;}
		public string KontagentST3 { get; set;}
		public string KontagentTrackingCode { get; set;}
		public string KontagentType { get; set;}
	}
}
