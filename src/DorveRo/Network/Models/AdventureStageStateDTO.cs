/*
 * Holds a position within an adventure: the current stage index alongside StageCount, the current
 * node index alongside StageNodeCount, and the nested state of the current node. It is parsed the
 * same way as the other DTOs, with a dictionary passed to FromDictionary or JSON handled by
 * Newtonsoft.Json.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DorveRo.Network.Models
{
    public class AdventureStageStateDTO : IJsonParser
    {
        public AdventureStageStateDTO(Dictionary<string, object> dictionary)
        {
            FromDictionary(dictionary);
        }

        public AdventureStageStateDTO()
        {

        }
        
        [JsonProperty]
        public int                    CurrentStageIndex { get; set; }
        
        [JsonProperty]
        public int                    StageCount        { get; set; }

        [JsonProperty]
        public int                    CurrentNodeIndex  { get; set; }

        [JsonProperty]
        public int                    StageNodeCount    { get; set; }

        [JsonProperty]
        public AdventureNodeStateDTO  CurrentNodeState  { get; set; }

        public void FromJson(object parsedJson)
        {
            FromDictionary((Dictionary<string, object>)parsedJson);
        }

        public void FromDictionary(IDictionary<string, object> dictionary)
        {

            // Indexes and counts are stored as given, and nothing checks that CurrentStageIndex is
            // below StageCount or that CurrentNodeIndex is below StageNodeCount.
            CurrentStageIndex = dictionary.GetInt("CurrentStageIndex");
            StageCount        = dictionary.GetInt("StageCount");

            CurrentNodeIndex  = dictionary.GetInt("CurrentNodeIndex");
            StageNodeCount    = dictionary.GetInt("StageNodeCount");

            // This is the only nested object here, and its AdventureNodeStateDTO in turn carries
            // its own AdventureNodeProgressDTO.
            CurrentNodeState  = dictionary.GetObjectOrDefault<AdventureNodeStateDTO>("CurrentNodeState");

        }
    }
}
