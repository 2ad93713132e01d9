/*
 * Holds a daily bonus spin response as settable properties: common data, the wheel, the spin
 * result, a previous-result flag and the time of the next wheel.
 */
using System;
using Newtonsoft.Json;

namespace DorveRo.Network.Models
{
	public class DailyBonusSpin
	{
		public DailyBonusSpin()
		{
		}

		public Common Common { get; set; }
		public Wheel BonusWheel { get; set; }
		public Result BonusWheelResult { get; set; }
		public bool IsPreviousResult { get; set; }
		public DateTime NextDailyBonusWheelAt { get; set; }

		/// <summary>
		/// Nested result that types the spin result as a WedgeType rather than a string, with the
		/// base value, the days-in-a-row and VIP parts, and their total.
		/// </summary>
		public class Result
		{
			public Result()
			{
			}

			public WedgeType SpinResultType { get; set; }
			public decimal SpinResultsValue { get; set; }
			public int DaysInARow { get; set; }
			public decimal DaysInARowMultiplier { get; set; }
			public decimal DaysInARowValue { get; set; }
			public int VIPBonusLevel { get; set; }
			public decimal VIPBonusPercentAdd { get; set; }
			public decimal VIPBonusValue { get; set; }
			public decimal TotalBonus { get; set; }
		}
	}
}
