/*
 * Result of a balance claim, holding the common response block and the money left. Json.NET fills
 * it through the JsonConstructor-marked constructor.
 */
namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaMysteryBonusModels
{
  using Newtonsoft.Json;
  using DorveRo.Network;
  using DorveRo.Network.Models;

  public sealed class BalanceClaimResult
  {
    public BalanceClaimResult()
    {
    }

    [JsonConstructor]
    public BalanceClaimResult(Common common, decimal moneyLeft)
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
