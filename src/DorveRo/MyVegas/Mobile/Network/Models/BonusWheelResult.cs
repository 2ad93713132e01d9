/*
 * Holds the outcome of a bonus wheel spin as the server sends it: the spin type and value, the
 * days-in-a-row and VIP bonus parts, their total and a VIP color string. All values arrive through
 * private setters, and only the type can be replaced afterwards.
 */
using DorveRo.Network.Models.Challenges;
using DorveRo.Network.Models.ServerEvents;

using Newtonsoft.Json;
using DorveRo.Network;
using DorveRo.Network.Models;
using DorveRo.Network.Models.Bonus;

namespace DorveRo.MyVegas.Mobile.Network.Models
{
	public sealed class BonusWheelResult : IBonusWheelResult
	{
		public BonusWheelResult()
		{
		}

		[JsonProperty]
		public string SpinResultType { get; private set; }

		[JsonProperty]
		public decimal SpinResultsValue { get; private set; }

		[JsonProperty]
		public int DaysInARow { get; private set; }

		[JsonProperty]
		public decimal DaysInARowMultiplier { get; private set; }

		[JsonProperty]
		public decimal DaysInARowValue { get; private set; }

		[JsonProperty]
		public int VIPBonusLevel { get; private set; }

		[JsonProperty]
		public decimal VIPBonusPercentAdd { get; private set; }

		[JsonProperty]
		public decimal VIPBonusValue { get; private set; }

		[JsonProperty]
		public decimal TotalBonus { get; private set; }

		[JsonProperty]
		public string VIPBonusColor { get; private set; }

		/// <summary>
		/// Logs an error before each replacement, so every manual override shows up in the log.
		/// </summary>
		public void ChangeResultType(string newType)
		{
			PSLog.LogError("BonusWheelResult.cs manually changing result type", true, false);
			this.SpinResultType = newType;
		}
	}
}
