/*
 * Holds the Balance of Fortune bonus models for LionFestival. These are the bonus State that
 * MetaData keeps as BalanceState, an empty claim request, and the claim result that Newtonsoft
 * fills from the server's reply.
 */
using DorveRo.Network;
using DorveRo.Network.Models;
using DorveRo.MyVegas.Mobile.Network.Models.Games.BonusModels;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.LionFestivalBonusModels
{
    //Main State, for main state data only
    public sealed class State : DorveRo.MyVegas.Mobile.Network.Models.Games.BonusModels.State
    {
        public State(string type, IDictionary<string, object> dictionary) : base(type, dictionary) { }

        public void Update(IDictionary<string, object> dictionary)
        {
        }
    }

    // BALANCE OF FORTUNE Models
    public sealed class BalanceClaimRequest : IJsonSerializable
    {
        public BalanceClaimRequest() { }

        #region IJsonSerializable implementation
        public string ToJson()
        {
            // Serializing an empty dictionary means the request always carries an empty JSON
            // object and no fields.
            return JSONWrapper.Serialize(new Dictionary<string, object>(), JSONWrapper.JSONLibrary.MiniJSON);
        }
        #endregion
    }

    public sealed class BalanceClaimResult
    {
        public BalanceClaimResult() { }

        /// <summary>
        /// Newtonsoft uses this constructor to set the private-setter properties from the response.
        /// The parameter names must match the JSON property names.
        /// </summary>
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
