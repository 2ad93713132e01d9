using System;

/// <summary>
/// Global-namespace request body, separate from the DorveRo.Network.Models type of the same name.
/// Both names resolve only while the namespaces stay apart.
/// </summary>
[Newtonsoft.Json.JsonObject]
public class ForgedPurchaseRequest
{
    /// <summary>
    /// Newtonsoft matches these parameters to JSON properties by name, case-insensitively. Renaming
    /// a parameter stops that field from being filled on deserialization.
    /// </summary>
    [Newtonsoft.Json.JsonConstructor]
    public ForgedPurchaseRequest(string productId, DateTime originalPurchaseDateTime, string orderId)
    {
        ProductId = productId;
        OrderId = orderId;
		OriginalPurchaseDateTime = originalPurchaseDateTime;
    }
    public string ProductId { get; set; }
    public string OrderId { get; set; }
	public DateTime OriginalPurchaseDateTime { get; set; }
}
