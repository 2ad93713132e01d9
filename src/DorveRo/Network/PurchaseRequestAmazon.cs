/*
 * Builds the Amazon purchase request body from a receipt dictionary. The constructor checks and
 * copies the receipt fields, failing fast with ArgumentException, and ToJson serializes the
 * dictionary made by BuildJsonDict with MiniJSON; subclasses override BuildJsonDict to append
 * their own keys after the base ones.
 */
using DorveRo.Network.Models;

using System;
using System.Collections.Generic;

namespace DorveRo.Network
{
    public class PurchaseRequestAmazon : IJsonSerializable
    {
        public PurchaseRequestAmazon(Dictionary<string, object> receiptDict, KontagentClientInfo kontagentInfo)
        {
            // A value that is not a string reads as null through the as cast, so it fails the same
            // way as a missing or empty userId.
            if (!receiptDict.ContainsKey("userId") || string.IsNullOrEmpty(receiptDict["userId"] as string))
            {
                throw new ArgumentException("userId is null or empty.", "data");
            }
            this.UserId = receiptDict["userId"] as string;

            // At least one of the two keys must exist; if both are given, both are validated and
            // kept.
            if (!receiptDict.ContainsKey("purchaseToken") && !receiptDict.ContainsKey("receiptId"))
            {
                throw new ArgumentException("Either purchaseToken or receiptId must be provided.", "data");
            }

            if (receiptDict.ContainsKey("purchaseToken"))
            {
                if (string.IsNullOrEmpty(receiptDict["purchaseToken"] as string))
                {
                    throw new ArgumentException("purchaseToken is null or empty.", "data");
                }
                this.PurchaseToken = receiptDict["purchaseToken"] as string;
            }

            if (receiptDict.ContainsKey("receiptId"))
            {
                if (string.IsNullOrEmpty(receiptDict["receiptId"] as string))
                {
                    throw new ArgumentException("receiptId is null or empty.", "data");
                }
                this.ReceiptId = receiptDict["receiptId"] as string;
            }
            this.KontagentInfo = kontagentInfo;
        }

        public string UserId { get; private set; }
        public string PurchaseToken { get; private set; }
        public string ReceiptId { get; private set; }
        public KontagentClientInfo KontagentInfo { get; private set; }

        public string ToJson()
        {
            return JSONWrapper.Serialize(BuildJsonDict(), JSONWrapper.JSONLibrary.MiniJSON);
        }

        protected virtual Dictionary<string, object> BuildJsonDict()
        {
            var requestDict = new Dictionary<string, object>()
            {
                { "userid", this.UserId }
            };

            // Optional values are only added when set, e.g. userId "u1" with only receiptId "r9"
            // gives {"userid":"u1","receiptid":"r9"}; output keys are all lower case, unlike the
            // receipt keys read above.
            if (this.PurchaseToken != null)
            {
                requestDict.Add("purchasetoken", this.PurchaseToken);
            }

            if (this.ReceiptId != null)
            {
                requestDict.Add("receiptid", this.ReceiptId);
            }

            // Nested as the dictionary form of the client info so MiniJSON can serialize it.
            if (this.KontagentInfo != null)
            {
                requestDict.Add("KontagentInfo", this.KontagentInfo.ToObjectDictionary());
            }
            return requestDict;
        }
    }
}
