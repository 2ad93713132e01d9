using System;
using Newtonsoft.Json;
using DorveRo.Network;

namespace DorveRo.MyVegas.Mobile.Network.Models
{
	/// <summary>
	/// Daily bonus chest response: the award, when the next chest opens, and the Common block.
	/// </summary>
	public class DailyBonusChest : ModelWithCommon, IDailyBonusChest
	{
		public DailyBonusChest() { }

		[JsonProperty]
		public bool isPreviousResult { get; private set; }

		[JsonProperty]
		public DateTime nextBonusChestAt { get; private set; }

		[JsonProperty]
		public AwardType AType { get; private set; }

		[JsonProperty]
		public int value { get; private set; }

		public void applyCommon()
		{
		}
	}
}
