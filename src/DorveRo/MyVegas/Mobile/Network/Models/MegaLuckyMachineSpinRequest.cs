/*
 * Request body for a spin; Json.NET serializes PremiumSpent, which is set once through the
 * constructor.
 */
using Newtonsoft.Json;
using DorveRo.Network;
using DorveRo.MyVegas.Mobile.Network.Models;

namespace DorveRo.MyVegas.Mobile.Network.Models
{
	public class MegaLuckyMachineSpinRequest
	{
		public MegaLuckyMachineSpinRequest(int premiumSpent) {
			this.PremiumSpent = premiumSpent;
		}

		[JsonProperty]
		public int PremiumSpent { get; private set; }
	}
}
