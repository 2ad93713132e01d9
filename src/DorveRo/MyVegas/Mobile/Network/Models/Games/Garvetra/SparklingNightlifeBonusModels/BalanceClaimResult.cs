/*
 * Holds the server's reply to a balance claim: the shared Common block and a decimal MoneyLeft,
 * filled by Json.NET through the attributed constructor, while the empty constructor leaves both
 * at their defaults.
 */
using Newtonsoft.Json;
using DorveRo.Network;
using DorveRo.Network.Models;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SparklingNightlifeBonusModels
{
    public sealed class BalanceClaimResult
    {
        public BalanceClaimResult(){}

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
