/*
 * Response record for a bonus collection: common data, credits and premium collected, and when the
 * next collection is allowed.
 */
using System;

namespace DorveRo.Network.Models.Responses
{
	public class HourlyBonusCollectResponse
	{
		public HourlyBonusCollectResponse()
		{
		}

		public Common Common { get; set; }

		public Decimal CreditsCollected { get; set; }

		public Decimal PremiumCollected { get; set; }

		public DateTime NextHourlyBonusCollectAt { get; set; }
	}
}
