/*
 * Reply to a balance claim. Json.NET builds it through the [JsonConstructor] overload, matching
 * the common and moneyLeft parameters to the JSON fields by name.
 */
using Newtonsoft.Json;
using DorveRo.Network.Models;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.LionFestivalProgressiveBonusModels
{
    public sealed class BalanceClaimResult
    {
        /// <summary>
        /// Leaves Common null and MoneyLeft zero.
        /// </summary>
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
