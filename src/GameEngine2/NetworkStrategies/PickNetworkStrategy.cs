/*
 * Posts three pick-claim actions, off-paid, free spins and symbol as wild, each to its own server
 * path as a coroutine through the shared network manager. Every request is built with the
 * slot-game recovery callback and allows recovery. Success goes to OnSuccess under the method's
 * name, and failure goes through OnFailure and returns false. No request object is passed with any
 * of the posts.
 */
using static GameEngine2.GameEvents;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using DorveRo.Network;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GameEngine2.NetworkStrategies
{
    class PickNetworkStrategy : ANetworkStrategy
    {
        public IEnumerator SendPickClaimOffPaidRequest()
        {

            // The transaction is created inside a factory lambda, so PerformRequest controls when
            // the request object is built.
            yield return StartCoroutine(NetworkManager.Instance.PerformRequest(

                () => new GE2Transaction<object>(RequestBuilder.Post(GetPath("PickClaimOffPaid")), DotNetMobileServer.GetInstance().RecoverForSlotGameAction),

                (transaction) => { OnSuccess("SendPickClaimOffPaidRequest", transaction as GE2Transaction); },
                (transaction) => { OnFailure("SendPickClaimOffPaidRequest"); return false; },
                allowRecovery: true));
        }

        public IEnumerator SendPickClaimFreeSpinsRequest()
        {

            yield return StartCoroutine(NetworkManager.Instance.PerformRequest(

                () => new GE2Transaction<object>(RequestBuilder.Post(GetPath("PickClaimFreeSpins")), DotNetMobileServer.GetInstance().RecoverForSlotGameAction),

                (transaction) => { OnSuccess("SendPickClaimFreeSpinsRequest", transaction as GE2Transaction); },
                (transaction) => { OnFailure("SendPickClaimOffPaidRequest"); return false; },
                allowRecovery: true));
        }

        public IEnumerator SendPickClaimSymbolAsWildRequest()
        {

            yield return StartCoroutine(NetworkManager.Instance.PerformRequest(

                () => new GE2Transaction<object>(RequestBuilder.Post(GetPath("PickClaimSymbolAsWild")), DotNetMobileServer.GetInstance().RecoverForSlotGameAction),

                (transaction) => { OnSuccess("SendPickClaimSymbolAsWildRequest", transaction as GE2Transaction); },
                (transaction) => { OnFailure("SendPickClaimOffPaidRequest"); return false; },
                allowRecovery: true));
        }
    }
}
