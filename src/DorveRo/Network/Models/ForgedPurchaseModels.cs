/*
 * Purchase request bodies; the spin variant inherits product, order and purchase time and adds one
 * token string.
 */
using System;

namespace DorveRo.Network.Models
{
    public class ForgedPurchaseRequest
    {
        public string ProductId { get; set; }
        public string OrderId { get; set; }
        public DateTime OriginalPurchaseDateTime { get; set; }
    }

    public class ForgedPurchaseSpinRequest : ForgedPurchaseRequest
    {
        public string EncryptedToken { get; set; }
    }
}
