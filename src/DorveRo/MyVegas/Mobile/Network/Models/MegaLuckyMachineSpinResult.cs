/*
 * Spin reply filled by Json.NET: the slot controller matches Type and Symbol to choose reel
 * symbols, and passes Value on to the celebrations.
 */
using System;
using Newtonsoft.Json;
using DorveRo.Network;
using DorveRo.MyVegas.Mobile.Network.Models;

namespace DorveRo.MyVegas.Mobile.Network.Models
{
    public class MegaLuckyMachineSpinResult : ModelWithCommon, IModelWithCommon, IMegaLuckyMachineSpinResult
    {
        [JsonProperty]
        public string Type { get; private set; }
        [JsonProperty]
        public string Symbol { get; private set; }
        [JsonProperty]
        public long Value { get; private set; }

        public void applyCommon () {
        }
	}
}
