/*
 * Spin response model whose Type, Symbol and Value Newtonsoft.Json fills through the private
 * setters marked JsonProperty, using the public parameterless constructor; applyCommon has an
 * empty body.
 */
using Newtonsoft.Json;
using DorveRo.Network;
using DorveRo.MyVegas.Mobile.Network.Models;

namespace DorveRo.ZalvaRia.Mobile.Network.Models
{
    public class MegaLuckyMachine3SpinResult: ModelWithCommon, IMegaLuckyMachineSpinResult
    {
        public MegaLuckyMachine3SpinResult()
        {

        }

        [JsonProperty]
        public string Type { get; private set; }

        [JsonProperty]
        public string Symbol { get; private set; }

        [JsonProperty]
        public long Value { get; private set; }

        public void applyCommon()
        {
        }
    }

}
