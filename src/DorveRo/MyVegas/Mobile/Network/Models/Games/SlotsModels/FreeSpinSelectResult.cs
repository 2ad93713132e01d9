/*
 * Turns a parsed JSON value into a FreeSpinPackage; FromJson casts it to Dictionary<string,
 * object>, so any other type throws InvalidCastException before the package is built.
 */
using System.Collections.Generic;
using DorveRo.Network;
using DorveRo.Network.Models;
using Newtonsoft.Json;
using DorveRo.MyVegas.Mobile.Network.Models.Games.GameModels;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels
{
    public class FreeSpinSelectResult : IJsonParser
    {
        [JsonProperty]
        public FreeSpinPackage package { get; private set; }

        public void FromJson(object parsedJson)
        {
            var dictionary = (Dictionary<string, object>)parsedJson;
            package = new FreeSpinPackage(dictionary);
        }

    }
}
