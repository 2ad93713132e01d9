/*
 * Maps the in-app product table: each key named in the attributes fills one product, which holds a
 * button text key, a chip count and a description key.
 */
namespace DorveRo.MyVegas.Mobile.Network.Models
{
	using Newtonsoft.Json;

	public class IapProduct
	{
		[JsonProperty("buyButtonKey")]
		public string BuyButtonKey { get; set; }

		[JsonProperty("chips")]
		public int Chips { get; set; }

		[JsonProperty("descriptionKey")]
		public string DescriptionKey { get; set; }
	}

	/// <summary>
	/// Only the four product ids named here are read; any other key in the payload is ignored by
	/// default.
	/// </summary>
	public class IapProducts
	{
		[JsonProperty("com.dorvero.mykonami.test1000")]
		public IapProduct Comdorveromyvegastest1000 { get; set; }

		[JsonProperty("com.dorvero.mykonami.test10000")]
		public IapProduct Comdorveromyvegastest10000 { get; set; }

		[JsonProperty("com.dorvero.mykonami.test100000")]
		public IapProduct Comdorveromyvegastest100000 { get; set; }

		[JsonProperty("com.dorvero.mykonami.test5000")]
		public IapProduct Comdorveromyvegastest5000 { get; set; }
	}
}
