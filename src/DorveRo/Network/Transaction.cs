/*
 * Parses the reply into TResponse through GetResponse on the first read of Response and caches it;
 * Success additionally requires the reply to be JSON.
 */
using System.Diagnostics;
using System.Xml.Serialization;
using Newtonsoft.Json;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace DorveRo.Network
{
    public sealed class Transaction<TResponse> : Transaction where TResponse : new()
    {
        private TResponse response = default(TResponse);

        public Transaction(RequestBuilder request, CustomRecoveryDelegate customRecovery = null, bool isAuthenticationRequired = true) : base(request, customRecovery, isAuthenticationRequired)
        {
        }

        public TResponse Response
        {
            get
            {
                // A null result is not cached, so GetResponse runs again on the next read.
                if (response == null)
                    response = GetResponse<TResponse>();
                return response;
            }
        }

        public override bool Success
        {
            get { return base.Success && IsResponseJson(); }
        }
    }
}
