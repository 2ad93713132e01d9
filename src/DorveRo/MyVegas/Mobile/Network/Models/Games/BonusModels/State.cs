using DorveRo.MyVegas.Mobile.Network.Models.Games.GameModels;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.BonusModels
{
    /// <summary>
    /// Holds data about the which bonus game may be triggering, for all different types of games
    /// Should follow the same convention as the bonus game itself
    /// </summary>
    public class State : MyVegas.Mobile.Network.Models.Games.GameModels.State
    {
        /// <summary>
        /// Parameterless constructor used by the JSON deserializer.
        /// </summary>
        public State()
        {
        }

        /// <summary>
        /// Type is set before FromDictionary runs, so an override can read Type while parsing.
        /// </summary>
        public State(string type, IDictionary<string, object> dictionary)
        {
            Type = type;
            FromDictionary(dictionary);
        }

        [JsonProperty]
        public string Type { get; set; }
    }
}
