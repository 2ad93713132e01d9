/*
 * Posts an arbitrary JSON body to a caller-chosen endpoint through
 * NetworkManager.Instance.PerformRequest. The first parameter is the path, which is resolved with
 * GetPath, and the second is the raw JSON sent as the body. The outcome goes to the base
 * strategy's OnSuccess or OnFailure under the name "SendRequest".
 */
using System.Collections;
using DorveRo.Network;
using UnityEngine;

namespace GameEngine2.NetworkStrategies
{
    class GenericNetworkStrategy : ANetworkStrategy
    {
        /// <summary>
        /// Send a generic request
        /// </summary>
        /// <param name="stringParams">Request parameters</param>
        public IEnumerator SendRequest(string[] stringParams)
        {
            string endPoint = string.Empty;
            string data = string.Empty;

            // At least two parameters are needed; with zero or one, nothing is sent, and elements
            // after the second are ignored.
            if (stringParams.Length > 1)
            {
                endPoint = stringParams[0];
                data = stringParams[1];

                yield return StartCoroutine(
                    NetworkManager.Instance.PerformRequest(
                        () => {
                            // Unlike the query value in the cheat request, the endpoint is passed
                            // to GetPath without URL-escaping, and the data string is sent as the
                            // body unchanged.
                            var request = RequestBuilder.PostRawJson(
                                GetPath(endPoint),
                                data
                            );

                            return new GE2Transaction<object>(request);
                        },
                        (transaction) => {
                            OnSuccess("SendRequest", transaction as GE2Transaction);
                        },
                        (transaction) => {
                            OnFailure("SendRequest");
                            return false;
                        },
                        true,
                        true
                    )
                );
            }
        }
    }
}
