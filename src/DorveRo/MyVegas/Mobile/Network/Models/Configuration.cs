/*
 * Holds client settings read from JSON under the key names given in the attributes.
 */
namespace DorveRo.MyVegas.Mobile.Network.Models
{
	using Newtonsoft.Json;

	public class Configuration
	{
		[JsonProperty("IAP_Products")]
		public IapProducts IapProducts { get; set; }

		[JsonProperty("IAP_Purchase_Retry_Interval")]
		public int IapPurchaseRetryInterval { get; set; }

		[JsonProperty("TRANSACTION_Ping_Interval")]
		public int TransactionPingInterval { get; set; }

		/// <summary>
		/// The default is set here first, so it remains in place when the JSON has no retry
		/// interval key.
		/// </summary>
		public Configuration()
		{
			IapPurchaseRetryInterval = ConfigManager.Config.IAP_PURCHASE_RETRY_INTERVAL_DEFAULT;
		}
	}
}
