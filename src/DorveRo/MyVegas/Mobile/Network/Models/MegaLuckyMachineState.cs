/*
 * Machine state reply; Json.NET fills in the premium cost of one spin.
 */
using Newtonsoft.Json;
using DorveRo.Network;

namespace DorveRo.MyVegas.Mobile.Network.Models
{
	public class MegaLuckyMachineState: IMegaLuckyMachineState
    {
		[JsonProperty]
		public int PremiumCostPerSpin { get; private set; }
	}
}
