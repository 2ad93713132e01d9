/*
 * Holds the credits and tokens a collection gave and the time when the next hourly bonus can be
 * collected.
 */
using System;

namespace DorveRo.Network.Models.Bonus
{
	public class CollectResult
	{
		public CollectResult()
		{
		}

		public decimal CreditsCollected { get; set; }
		public decimal TokenCollected { get; set; }
		public DateTime NextHourlyBonusCollectAt { get; set; }
	}
}
