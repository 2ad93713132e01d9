/*
 * Apple purchase request that also carries an encrypted token: the base constructor validates the
 * receipt first, then the token is stored as given.
 */
using DorveRo.Network.Models;

using System;
using System.Collections.Generic;

namespace DorveRo.Network
{
    public class PurchaseSpinRequestApple : PurchaseRequestApple
    {
        public PurchaseSpinRequestApple(string purchaseReceipt, KontagentClientInfo kontagentInfo, String encryptedToken)
            : base(purchaseReceipt, kontagentInfo)
        {
            this.EncryptedToken = encryptedToken;
        }
		public String EncryptedToken { get; private set; }


        protected override Dictionary<string, object> BuildJsonDict()
        {
            var requestDict = base.BuildJsonDict();

            // Appended after the base keys, even when the token is null.
            requestDict.Add("EncryptedToken", this.EncryptedToken);

            return requestDict;
        }
    }
}
