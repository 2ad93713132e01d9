/*
 * Models a balance claim request that has no fields, so every instance serializes to the same body
 * through MiniJSON.
 */
using DorveRo.Network;
using System.Collections.Generic;
using DorveRo.Network.Models;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SparklingNightlifeBonusModels
{
    /// <summary>
    /// Holds no state, so one instance can be reused for every claim.
    /// </summary>
    public sealed class BalanceClaimRequest : IJsonSerializable
    {
        public BalanceClaimRequest() { }

        public string ToJson()
        {
            // Always sends an empty JSON object.
            return JSONWrapper.Serialize(new Dictionary<string, object>(), JSONWrapper.JSONLibrary.MiniJSON);
        }
    }
}
