/*
 * Google purchase request that also carries an encrypted token: the base constructor validates
 * json and signature first, then the token is stored as given.
 */
using DorveRo.Network.Models;

using System;
using System.Collections.Generic;

namespace DorveRo.Network
{
    public class PurchaseSpinRequestGoogle : PurchaseRequestGoogle
    {
        /// <summary>
        /// Lets a serializer create the object, leaving every field, token included, to the
        /// setters.
        /// </summary>
        public PurchaseSpinRequestGoogle()
        {
            //This constructor is needed for Json serialization.
        }

        public PurchaseSpinRequestGoogle(Dictionary<string, object> receiptDict, KontagentClientInfo kontagentInfo, String encryptedToken)
            : base(receiptDict, kontagentInfo)
        {
            this.EncryptedToken = encryptedToken;
        }
        public String EncryptedToken { get; set; }

        protected override Dictionary<string, object> BuildJsonDict()
        {
            // Base keys are built first; EncryptedToken is then added, even when null.
            var requestDict = base.BuildJsonDict();

            requestDict.Add("EncryptedToken", this.EncryptedToken);

            return requestDict;
        }
    }
}
