/*
 * Top-level adventure state: an Id, an end time, a completion flag and nested stage state, leading
 * down through AdventureStageStateDTO and AdventureNodeStateDTO to AdventureNodeProgressDTO. It is
 * parsed from a dictionary in FromDictionary or by Newtonsoft.Json, and AdventureCollectDTO reuses
 * this type for NewState.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DorveRo.Network.Models
{
    public class AdventureStateDTO : IJsonParser
    {
        public AdventureStateDTO(Dictionary<string, object> dictionary)
        {
            FromDictionary(dictionary);
        }

        public AdventureStateDTO()
        {

        }

        [JsonProperty]
        public string                    Id                 { get; set; }
        
        /// <summary>
        /// DateTime is a value type, so an instance from the parameterless constructor holds
        /// DateTime.MinValue here until it is set.
        /// </summary>
        [JsonProperty]
        public DateTime                  EndDateTime        { get; set; }

        [JsonProperty]
        public bool                      Complete           { get; set; }

        [JsonProperty]
        public AdventureStageStateDTO    PossibleStageState { get; set; }

        public void FromJson(object parsedJson)
        {
            FromDictionary((Dictionary<string, object>)parsedJson);
        }

        public void FromDictionary(IDictionary<string, object> dictionary)
        {

            Id                 = dictionary.GetString("Id");
            EndDateTime        = dictionary.GetDateTime("EndDateTime");
            Complete           = dictionary.GetBool("Complete");
            PossibleStageState = dictionary.GetObjectOrDefault<AdventureStageStateDTO>("PossibleStageState");

        }

    }
}
