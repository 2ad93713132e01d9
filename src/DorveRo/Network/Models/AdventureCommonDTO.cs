/*
 * Bundles two nested results, node progress and a collect result, each read from its own
 * dictionary key into the matching DTO type. FromJson and the dictionary constructor both go
 * through FromDictionary, while the parameterless constructor leaves both properties null until
 * they are set.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DorveRo.Network.Models
{
    public class AdventureCommonDTO : IJsonParser
    {
        public AdventureCommonDTO(Dictionary<string, object> dictionary)
        {
            FromDictionary(dictionary);
        }

        public AdventureCommonDTO()
        {

        }
        
        [JsonProperty]
        public AdventureNodeProgressDTO   PossibleNodeProgress  { get; set; }
        
        [JsonProperty]
        public AdventureCollectDTO        PossibleCollect       { get; set; }

        public void FromJson(object parsedJson)
        {
            FromDictionary((Dictionary<string, object>)parsedJson);
        }

        public void FromDictionary(IDictionary<string, object> dictionary)
        {

            PossibleNodeProgress = dictionary.GetObjectOrDefault<AdventureNodeProgressDTO>("PossibleNodeProgress");
            PossibleCollect      = dictionary.GetObjectOrDefault<AdventureCollectDTO>("PossibleCollect");

        }

    }
}
