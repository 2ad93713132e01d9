/*
 * Reply to a Balance of Fortune claim. Json.NET fills the shared Common block and the remaining
 * money through the JsonConstructor.
 */
using Newtonsoft.Json;

using DorveRo.Network.Models;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.AdornedPeacockBonusModels
{
	public sealed class BalanceClaimResult 
	{
	  public BalanceClaimResult()
	  {
	  }

		[JsonConstructor]
		public BalanceClaimResult(Common common, decimal moneyLeft)
		{
			Common = common;
			MoneyLeft = moneyLeft;
		}

		[JsonProperty]
		public Common Common { get; private set; }

		[JsonProperty]
		public decimal MoneyLeft { get; private set; }		
	}
}
