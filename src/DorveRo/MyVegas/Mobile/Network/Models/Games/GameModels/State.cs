/*
 * Base game state parsed from JSON: FromJson casts the parsed value to a string-keyed dictionary
 * and passes it to FromDictionary, an empty hook that derived states override.
 */
using System.Collections.Generic;
using DorveRo.Network;
using DorveRo.Network.Models;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.GameModels
{
    public class State : IJsonParser, IGameModelsState
    {
        public State()
        {
        }

        public State(IDictionary<string, object> dictionary)
        {
        }

        public void FromJson(object parsedJson)
        {
            FromDictionary((Dictionary<string, object>)parsedJson);
        }

        protected virtual void FromDictionary(IDictionary<string, object> dictionary)
        {
        }

    }
}
