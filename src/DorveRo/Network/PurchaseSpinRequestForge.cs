using Newtonsoft.Json;

using System;

namespace DorveRo.Network
{
	/// <summary>
	/// Represents a purchase spin request to send to a forge server.
	/// </summary>
	[JsonObject]
	public class PurchaseSpinRequestForge : ForgedPurchaseRequest
	{
		/// <summary>
		/// The first three arguments go to the base request unchanged. Only the token is stored
		/// here.
		/// </summary>
		public PurchaseSpinRequestForge(String productId, DateTime originalPurchaseDateTime, String orderId, String encryptedToken) :
            base(productId, originalPurchaseDateTime, orderId)
		{
		    this.EncryptedToken = encryptedToken;
		}
		public String EncryptedToken { get; set; }
	}
}
