/*
 * Amazon purchase request that also carries an encrypted token: the base constructor validates the
 * receipt first, then the token is stored as given.
 */
using DorveRo.Network.Models;

using System;
using System.Collections.Generic;

namespace DorveRo.Network
{
    public class PurchaseSpinRequestAmazon : PurchaseRequestAmazon
    {
        public PurchaseSpinRequestAmazon(Dictionary<string, object> receiptDict, KontagentClientInfo kontagentInfo, String encryptedToken)
            : base(receiptDict, kontagentInfo)
        {
            this.EncryptedToken = encryptedToken;
        }
		public String EncryptedToken { get; private set; }


        protected override Dictionary<string, object> BuildJsonDict()
        {
            // Base keys are built first; EncryptedToken is then added, even when null.
            var requestDict = base.BuildJsonDict();

            requestDict.Add("EncryptedToken", this.EncryptedToken);

            return requestDict;
        }
    }
}
