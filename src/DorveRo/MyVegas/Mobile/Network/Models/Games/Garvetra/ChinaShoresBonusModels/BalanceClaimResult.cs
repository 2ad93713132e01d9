/*
 * Reply to a Balance of Fortune claim: Json.NET builds it through the [JsonConstructor] overload,
 * matching the common and moneyLeft parameters to the reply's fields.
 */
using Newtonsoft.Json;
using DorveRo.Network.Models;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaShoresBonusModels
{
	public sealed class BalanceClaimResult
	{
		public BalanceClaimResult () {}

		[JsonConstructor]
		public BalanceClaimResult (Common common,
			decimal moneyLeft)
		{
			this.Common = common;
			this.MoneyLeft = moneyLeft;
		}

		[JsonProperty]
		public Common Common { get; private set; }
		[JsonProperty]
		public decimal MoneyLeft { get; private set; }
	}
}
