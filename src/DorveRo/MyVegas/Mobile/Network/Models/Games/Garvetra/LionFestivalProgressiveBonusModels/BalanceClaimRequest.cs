/*
 * Serializes as an empty JSON object, because ToJson hands JSONWrapper an empty dictionary, so
 * this request carries no fields.
 */
using System.Collections.Generic;
using DorveRo.Network;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.LionFestivalProgressiveBonusModels
{
    public sealed class BalanceClaimRequest : IJsonSerializable
{
        public BalanceClaimRequest()
        {
            
        }

        public string ToJson()
        {
            return JSONWrapper.Serialize(new Dictionary<string, object>());
        }
    }
}
