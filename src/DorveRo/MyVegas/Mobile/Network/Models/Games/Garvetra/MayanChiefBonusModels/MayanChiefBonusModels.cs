/*
 * Bonus-side models for this game: a State that passes its type and data to the base bonus State,
 * a request whose JSON body is always an empty dictionary, and a claim result that Newtonsoft
 * builds through its marked constructor.
 */
using System.Collections.Generic;
using DorveRo.MyVegas.Mobile.Network.Models.Games.BonusModels;
using Newtonsoft.Json;
using DorveRo.Network;
using DorveRo.Network.Models;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.MayanChiefBonusModels
{

    public sealed class State : BonusModels.State
    {
        public State(string type, IDictionary<string, object> dictionary) : base(type, dictionary)
        {
        }

        public void Update(IDictionary<string, object> dictionary)
        {
        }
    }

    public sealed class BalanceClaimRequest : IJsonSerializable
    {
        public BalanceClaimRequest()
        {
        }

        public string ToJson()
        {
            // Serializes a new empty dictionary with MiniJSON, so the body carries no fields.
            return JSONWrapper.Serialize(new Dictionary<string, object>(), JSONWrapper.JSONLibrary.MiniJSON);
        }
    }

    public sealed class BalanceClaimResult
    {
        public BalanceClaimResult()
        {
        }
        /// <summary>
        /// Newtonsoft builds the result through this constructor, matching JSON keys to common and
        /// moneyLeft. The parameterless constructor leaves Common null and MoneyLeft at 0.
        /// </summary>
        [JsonConstructor]
        public BalanceClaimResult(Common common, decimal moneyLeft)
        {
            Common = common;
            MoneyLeft = moneyLeft;
        }
        [JsonProperty] public Common Common { get; private set; }

        [JsonProperty] public decimal MoneyLeft { get; private set; }
    }
}
