using System;
using Newtonsoft.Json;

namespace DorveRo.MyVegas.Mobile.Network.Models
{
	/// <summary>
	/// Builds the daily bonus from JSON through its marked constructor and passes the next wheel
	/// time on to the timed bonus manager.
	/// </summary>
	public class DailyBonus : ModelWithCommon
	{
		public DailyBonus() { }

		[JsonConstructor]
		public DailyBonus (BonusWheel bonusWheel, BonusWheelResult bonusWheelResult, DorveRo.Network.Models.Common common, bool isPreviousResult, string nextDailyBonusWheelAt)
		{
			this.BonusWheel = bonusWheel;
			this.BonusWheelResult = bonusWheelResult;
			this.IsPreviousResult = isPreviousResult;
			this.Common = common;

			// DateTime.Parse throws on a null or malformed string, which fails the
			// deserialization. A time without an offset is read as local before it is converted to
			// UTC.
			TimedBonusManager.GetInstance().SetDailyBonus(DateTime.Parse(nextDailyBonusWheelAt).ToUniversalTime());
		}

		[JsonProperty]
		public BonusWheel BonusWheel { get; private set; }

		[JsonProperty]
		public BonusWheelResult BonusWheelResult { get; private set; }

		public void applyCommon()
		{
		}

		[JsonProperty]
		public bool IsPreviousResult { get; private set; }
	}
}
