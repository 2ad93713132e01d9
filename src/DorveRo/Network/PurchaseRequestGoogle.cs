/*
 * Google Play purchase request built from a receipt dictionary holding the purchase JSON and its
 * signature. The constructor with arguments validates and copies both, while the parameterless one
 * and the public setters let a serializer fill the object; ToJson sends BuildJsonDict through
 * MiniJSON, and subclasses extend that dictionary.
 */
using DorveRo.Network.Models;

using System;
using System.Collections.Generic;

namespace DorveRo.Network
{
    public class PurchaseRequestGoogle : IJsonSerializable
    {
        public PurchaseRequestGoogle()
        {
            //This constructor is needed for Json serialization.
        }

        public PurchaseRequestGoogle(Dictionary<string, object> receiptDict, KontagentClientInfo kontagentInfo)
        {
            // Non-string values read as null through the as cast and are rejected like missing
            // ones.
            if(!receiptDict.ContainsKey("json") || string.IsNullOrEmpty(receiptDict["json"] as string))
            {
                throw new ArgumentException("json is null or empty.", "data");
            }
            this.Data = receiptDict["json"] as string;

            if(!receiptDict.ContainsKey("signature") || string.IsNullOrEmpty(receiptDict["signature"] as string))
            {
                throw new ArgumentException("signature is null or empty.", "data");
            }
            this.Signature = receiptDict["signature"] as string;
            this.KontagentInfo = kontagentInfo;
        }

        public string Data { get; set; }

        public string Signature { get; set; }

        public KontagentClientInfo KontagentInfo { get; set; }

        public string ToJson()
        {
            return JSONWrapper.Serialize(BuildJsonDict(), JSONWrapper.JSONLibrary.MiniJSON);
        }

        protected virtual Dictionary<string, object> BuildJsonDict()
        {
            // Data and Signature are always written, even as null when the object came from the
            // parameterless constructor.
            var requestDict = new Dictionary<string, object>()
            {
                { "Data", this.Data },
                { "Signature", this.Signature }
            };

            if(this.KontagentInfo != null)
            {
                requestDict.Add("KontagentInfo", this.KontagentInfo.ToObjectDictionary());
            }

            return requestDict;
        }
    }
}
