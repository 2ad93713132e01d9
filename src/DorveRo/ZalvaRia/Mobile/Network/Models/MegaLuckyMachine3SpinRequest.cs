/*
 * Spin request body whose premium amount is fixed at construction and serialized by
 * Newtonsoft.Json as PremiumSpent.
 */
using Newtonsoft.Json;

namespace DorveRo.ZalvaRia.Mobile.Network.Models
{
    public class MegaLuckyMachine3SpinRequest
    {
        public MegaLuckyMachine3SpinRequest(int premiumSpent)
        {
            PremiumSpent = premiumSpent;
        }

        [JsonProperty]
        public int PremiumSpent { get; private set; }
    }
}
