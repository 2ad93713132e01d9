/*
 * Wraps a store purchase receipt string and optional client info into the request JSON. The
 * constructor rejects a null or empty receipt, and ToJson serializes BuildJsonDict with MiniJSON;
 * the virtual builder lets subclasses add keys.
 */
using DorveRo.Network.Models;

using System;
using System.Collections.Generic;

namespace DorveRo.Network
{
    public class PurchaseRequestApple : IJsonSerializable
    {
        public PurchaseRequestApple(string purchaseReceipt, KontagentClientInfo kontagentInfo)
        {
            if (string.IsNullOrEmpty(purchaseReceipt))
            {
                throw new ArgumentException("Purchase receipt is null or empty.", "purchaseReceipt");
            }
            this.PurchaseReceipt = purchaseReceipt;
            this.KontagentInfo = kontagentInfo;
        }
        
		public KontagentClientInfo KontagentInfo { get; private set; }

		public string PurchaseReceipt { get; private set; }

        public string ToJson()
        {
            return JSONWrapper.Serialize(BuildJsonDict(), JSONWrapper.JSONLibrary.MiniJSON);
        }

        protected virtual Dictionary<string, object> BuildJsonDict()
        {
            // The receipt is always present because the constructor guarantees it; KontagentInfo
            // is only added when not null.
            var requestDict = new Dictionary<string, object>()
            {
                { "PurchaseReceipt", this.PurchaseReceipt }
            };

            if(this.KontagentInfo != null)
            {
                requestDict.Add("KontagentInfo", this.KontagentInfo.ToObjectDictionary());
            }

            return requestDict;
        }
    }
}
