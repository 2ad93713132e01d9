/*
 * Three Newtonsoft.Json-bound classes for a jackpot's state: its balance, a disabled flag, and a
 * list of payouts, each with a decimal amount and a jackpot flag.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace DorveRo.MyVegas.Mobile.Network.Models.Jackpot
{
    public class JackpotState
    {
        [JsonProperty]
        public JackpotBalance Balance { get; private set; }
        [JsonProperty]
        public Boolean Disabled { get; private set; }
        [JsonProperty]
        public IList<JackpotPayout> Payouts { get; private set; }
        /// <summary>
        /// Nullable, so an absent or null TotalPayout stays null instead of becoming zero.
        /// </summary>
        [JsonProperty]
        public decimal? TotalPayout { get; private set; }
    }

    public class JackpotPayout
    {
        [JsonProperty]
        public decimal Amount { get; private set; }
        [JsonProperty]
        public Boolean IsJackpot { get; private set; }
    }

    public class JackpotBalance
    {
        [JsonProperty]
        public decimal Actual { get; private set; }
    }
}
