/*
 * Defines the JSON shapes for the second lucky machine: a spin request carrying PremiumSpent, a
 * spin result with Type, Symbol and Value plus the common data from ModelWithCommon, and a state
 * holding the premium cost per spin. The setters are private, so [JsonProperty] is what lets
 * Newtonsoft.Json fill them, while other code can only read them.
 */
using System;
using Newtonsoft.Json;
using DorveRo.Network;
using DorveRo.MyVegas.Mobile.Network.Models;

namespace DorveRo.ZalvaRia.Mobile.Network.Models {
    public class MegaLuckyMachine2SpinRequest
    {
       public MegaLuckyMachine2SpinRequest(int premiumSpent)
       {
          this.PremiumSpent = premiumSpent;
       }

        [JsonProperty]
        public int PremiumSpent { get; private set; }
    }

    public class MegaLuckyMachine2SpinResult : ModelWithCommon, IMegaLuckyMachineSpinResult
    {
       public MegaLuckyMachine2SpinResult()
       {
       }

        [JsonProperty]
        public string Type { get; private set; }

        [JsonProperty]
        public string Symbol { get; private set; }

        [JsonProperty]
        public long Value { get; private set; }

        public void applyCommon() {
        }
    }

    public class MegaLuckyMachine2State : IMegaLuckyMachineState {
        public MegaLuckyMachine2State() {
        }

        [JsonProperty]
        public int PremiumCostPerSpin { get; private set; }
    }
}
