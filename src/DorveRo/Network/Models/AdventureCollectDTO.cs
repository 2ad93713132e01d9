/*
 * Holds the result of a collect step: credits collected, stage and adventure completion flags, and
 * a nested new adventure state. It is filled either by the dictionary constructor or FromJson,
 * both of which route through FromDictionary, or by Newtonsoft.Json through the JsonProperty
 * attributes.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DorveRo.Network.Models
{
    public class AdventureCollectDTO : IJsonParser
    {
        /// <summary>
        /// Fills every property at once, so an instance built this way needs no later FromJson
        /// call.
        /// </summary>
        public AdventureCollectDTO(Dictionary<string, object> dictionary)
        {
            FromDictionary(dictionary);
        }

        public AdventureCollectDTO()
        {

        }
        
        [JsonProperty]
        public long               CreditsCollected  { get; set; }
        
        [JsonProperty]
        public bool               StageComplete     { get; set; }

        [JsonProperty]
        public bool               AdventureComplete { get; set; }

        [JsonProperty]
        public AdventureStateDTO  NewState          { get; set; }

        public void FromJson(object parsedJson)
        {
            // The cast throws InvalidCastException if parsedJson is any other type.
            FromDictionary((Dictionary<string, object>)parsedJson);
        }

        public void FromDictionary(IDictionary<string, object> dictionary)
        {

            CreditsCollected  = dictionary.GetLong("CreditsCollected");
            StageComplete     = dictionary.GetBool("StageComplete");
            AdventureComplete = dictionary.GetBool("AdventureComplete");

            NewState          = dictionary.GetObjectOrDefault<AdventureStateDTO>("NewState");

        }
    }
}
