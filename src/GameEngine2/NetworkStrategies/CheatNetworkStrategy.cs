/*
 * Sends a cheat command to the server as a POST to the "cheat" path, with the first parameter
 * URL-escaped and put in the query string. The request goes through
 * NetworkManager.Instance.PerformRequest, and this class reports the outcome to the base
 * strategy's OnSuccess or OnFailure under the name "SendCheatRequest".
 */
using System.Collections;
using DorveRo.Network;
using UnityEngine;

namespace GameEngine2.NetworkStrategies
{
    class CheatNetworkStrategy : ANetworkStrategy
    {
        /// <summary>
        /// Send a generic request for cheats
        /// </summary>
        /// <param name="stringParams">Request parameters</param>
        public IEnumerator SendCheatRequest(string[] stringParams)
        {
            // An empty array sends nothing, and any element after the first is ignored.
            if (stringParams.Length > 0)
            {
                // Escaping keeps characters such as spaces or '&' in the command from breaking the
                // query string, so the whole command arrives as one value.
                string cheatString = WWW.EscapeURL(stringParams[0]);

                yield return StartCoroutine(
                    NetworkManager.Instance.PerformRequest(
                        () => {
                            // The request is built inside the factory callback, so PerformRequest
                            // decides when it is created.
                            var request = RequestBuilder.Post(
                                GetPath(string.Format("cheat?cheat={0}", cheatString))
                            );
                            return new GE2Transaction(request);
                        },
                        (transaction) => {
                            OnSuccess("SendCheatRequest", transaction as GE2Transaction);
                        },
                        (transaction) => {
                            OnFailure("SendCheatRequest");
                            return false;
                        },
                        true,
                        false
                    )
                );
            }
        }
    }
}
