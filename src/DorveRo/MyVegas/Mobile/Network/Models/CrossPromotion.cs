/*
 * Holds the id of an app being promoted and the address of its asset, both filled from JSON.
 */
namespace DorveRo.MyVegas.Mobile.Network.Models
{
	using Newtonsoft.Json;

	public class CrossPromotion
	{
		public CrossPromotion()
		{
		}

		[JsonProperty]
		public string PromotedAppId { get; private set; }

		[JsonProperty]
		public string AssetUrl { get; private set; }
	}
}
