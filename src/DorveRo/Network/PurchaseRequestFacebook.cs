/*
 * Request body that carries only the optional client info: ToJson sends an empty JSON object when
 * KontagentInfo is null, otherwise a single KontagentInfo entry.
 */
using DorveRo.Network.Models;

using System.Collections.Generic;

namespace DorveRo.Network
{
    public class PurchaseRequestFacebook : IJsonSerializable
    {
        public PurchaseRequestFacebook(string purchaseReceipt, KontagentClientInfo kontagentInfo)
        {
            this.KontagentInfo = kontagentInfo;
        }
        
		public KontagentClientInfo KontagentInfo { get; private set; }

		public string ToJson()
        {
            var requestDict = new Dictionary<string, object>();

            if(this.KontagentInfo != null)
            {
                requestDict.Add("KontagentInfo", this.KontagentInfo.ToObjectDictionary());
            }

            // Serialized directly here; this class has no BuildJsonDict hook for subclasses.
            return JSONWrapper.Serialize(requestDict, JSONWrapper.JSONLibrary.MiniJSON);
        }
    }
}
