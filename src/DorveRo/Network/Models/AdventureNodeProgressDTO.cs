/*
 * Records progress toward one goal: a completion flag plus accrued and target amounts held as
 * longs.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DorveRo.Network.Models
{
    public class AdventureNodeProgressDTO : IJsonParser
    {
        public AdventureNodeProgressDTO(Dictionary<string, object> dictionary)
        {
            FromDictionary(dictionary);
        }

        public AdventureNodeProgressDTO()
        {

        }
        
        [JsonProperty]
        public bool      Complete    { get; set; }

        [JsonProperty]
        public long      GoalAccrued { get; set; }

        [JsonProperty]
        public long      GoalTarget  { get; set; }

        public void FromJson(object parsedJson)
        {
            FromDictionary((Dictionary<string, object>)parsedJson);
        }

        public void FromDictionary(IDictionary<string, object> dictionary)
        {
            Complete    = dictionary.GetBool("Complete");
            // Complete is read from its own key, not derived from these two amounts, so nothing
            // here keeps them consistent; for example, GoalAccrued 50 and GoalTarget 100 can
            // arrive alongside Complete true.
            GoalAccrued = dictionary.GetLong("GoalAccrued");
            GoalTarget  = dictionary.GetLong("GoalTarget");
        }
    }
}
