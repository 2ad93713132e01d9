/*
 * Describes a single node: its Id, a minimum payline wager, a goal type and its nested progress as
 * an AdventureNodeProgressDTO. Values come from a string-keyed dictionary through FromDictionary,
 * reached from the dictionary constructor or FromJson, or from Newtonsoft.Json through the
 * JsonProperty attributes.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DorveRo.Network.Models
{
    public class AdventureNodeStateDTO : IJsonParser
    {
        public AdventureNodeStateDTO(Dictionary<string, object> dictionary)
        {
            FromDictionary(dictionary);
        }

        public AdventureNodeStateDTO()
        {

        }
        
        [JsonProperty]
        public string                    Id                  { get; set; }
        
        [JsonProperty]
        public int                       MinimumPaylineWager { get; set; }

        [JsonProperty]
        public string                    GoalType            { get; set; }

        [JsonProperty]
        public AdventureNodeProgressDTO  NodeProgress        { get; set; }

        public void FromJson(object parsedJson)
        {
            FromDictionary((Dictionary<string, object>)parsedJson);
        }

        public void FromDictionary(IDictionary<string, object> dictionary)
        {

            Id                  = dictionary.GetString("Id");

            MinimumPaylineWager = dictionary.GetInt("MinimumPaylineWager");
            // GoalType stays a plain string, and no mapping to a fixed set of values happens here.
            GoalType            = dictionary.GetString("GoalType");

            NodeProgress        = dictionary.GetObjectOrDefault<AdventureNodeProgressDTO>("NodeProgress");
        }
    }
}
