/*
 * State model whose single field, the premium cost per spin, Newtonsoft.Json fills through its
 * private setter.
 */
using Newtonsoft.Json;
using DorveRo.Network;


namespace DorveRo.ZalvaRia.Mobile.Network.Models
{
    public class MegaLuckyMachine3State : IMegaLuckyMachineState
    {
        public MegaLuckyMachine3State()
        {

        }

        [JsonProperty]
        public int PremiumCostPerSpin { get; private set; }
    }
}
