using System;
using System.Collections.Generic;
using System.Text;
using DorveRo.Network;
using DorveRo.Network.Models;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels
{
    /// <summary>
    /// Contains data for NotableEvent WinCelebrations
    /// </summary>
    public class CelebrationThreshHolds : IJsonParser
    {
        /// <summary>
        /// Represents the upper bound for a win celebration of any level. Wins higher than the previous level's "max" value, but lower than or equal to this value, will result in a celebration of this level.
        /// I.E. this value corresponds to the maximum win for this celebration level.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("max")] public long threshHold;

        /// <summary>
        /// The level of the celebration represented by this threshold, as a string.
        /// </summary>
        [Newtonsoft.Json.JsonProperty] public string level;

        /// <summary>
        /// No argument constructor.
        /// </summary>
        public CelebrationThreshHolds()
        {
        }

        /// <summary>
        /// Constructor using JSON Object.
        /// </summary>
        /// <param name="dictionary"></param>
        public CelebrationThreshHolds(IDictionary<string, object> dictionary)
        {
            // Both constructors fill the fields by the same route as FromJson.
            FromDictionary(dictionary);
        }

        public void FromJson(object parsedJson)
        {
            // The cast requires a Dictionary<string, object>. Any other parsed shape throws
            // InvalidCastException.
            FromDictionary((Dictionary<string, object>) parsedJson);
        }

        public virtual void FromDictionary(IDictionary<string, object> dictionary)
        {
            // The dictionary key is "Max", while the JSON attribute is "max". For example, levels
            // with max 100 and 500 give a win of 300 the second level.
            threshHold = dictionary.GetLong("Max");
            level = dictionary.GetString("Level");
        }
    }
}
