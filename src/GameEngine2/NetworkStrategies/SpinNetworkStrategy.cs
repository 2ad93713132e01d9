/*
 * Sends paid and free spin requests and turns each server reply into a SPIN_RESULT_RECEIVED event.
 * Before a request, both coroutines reset TotalPayout to zero in the writable game model and then
 * hand a transaction factory to the network manager. The factory picks one of three request bodies
 * depending on cost-to-play mode and on whether a side wager is set. Free spins also read the
 * required wager, the effective side wager and the remaining and total free spins from the model.
 * On success, OnSuccess runs first and then the raw response is dispatched.
 */
using static GameEngine2.GameEvents;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using DorveRo.Network;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GameEngine2.NetworkStrategies
{
    /// <summary>
    /// Spin request body that adds a side wager field, SW, to the SO, CLP and FSRT arrays; ToJson
    /// writes all four under those short keys.
    /// </summary>
    class SpinRequestWithSideWager : IJsonSerializable
    {
        public SpinRequestWithSideWager(int[] suppressedOutcomes, long[] clp, int[] fsrt , long sw)
        {
            SO = suppressedOutcomes;
            CLP = clp;
            FSRT = fsrt;
            SW = sw;
        }

        public int[] SO { get; private set; }
        public long[] CLP { get; private set; }
        public int[] FSRT { get; private set; }
        public long SW { get; private set; }

        public virtual string ToJson()
        {
            var dictionary = new Dictionary<string, object> {
                { "SO", SO },
                { "CLP", CLP },
                { "FSRT", FSRT },
                { "SW", SW }
            };
            return JSONWrapper.Serialize(dictionary);
        }
    }

    class SpinNetworkStrategy : ANetworkStrategy
    {
        public IEnumerator SendSpinRequest(string[] stringParams)
        {
            // Wager settings are captured once when the coroutine starts, so changes made while
            // the request is in flight do not alter it.
            bool shouldUseCostToPlay = WagerController.getShouldUseCostToPlay();
            int costToPlay = WagerController.GetCostToPlay();
            int payLines = WagerController.GetTotalLines();
            int sideWager = WagerController.GetSideWager();
            long wagerPerLine = WagerController.GetCurrentWagerPerLine();
            GE2GameManager.GetInstance().GameModel.writableModel.SetTypedElement<long>("TotalPayout", 0);

            // Paid spins are the only requests in this file sent with recovery disabled.
            yield return StartCoroutine(NetworkManager.Instance.PerformRequest(
                () =>
                {
                    // Cost-to-play takes precedence over a side wager: CLP becomes {costToPlay ×
                    // wagerPerLine, costToPlay, wagerPerLine}, so a cost of 40 at 25 per line
                    // sends {1000, 40, 25}, and no SW field is included.
                    if (shouldUseCostToPlay)
                    {
                        var req = new SpinRequest(new int[0], new long[] { costToPlay * wagerPerLine, costToPlay, wagerPerLine }, new int[0]);
                        var loadState = RequestBuilder.Post(GetPath("spin"), req);
                        return new GE2Transaction<object>(loadState, DotNetMobileServer.GetInstance().RecoverForSlotGameAction);
                    }
                    
                    // With a side wager, SW is the side wager times the per-line wager; 20 lines
                    // at 50 per line with a side wager of 3 gives CLP {1000, 20, 50} and SW 150.
                    if (sideWager != 0)
                    {
                        var req = new SpinRequestWithSideWager(new int[0], new long[] { payLines * wagerPerLine, payLines, wagerPerLine }, new int[0], sideWager * wagerPerLine);
                        var loadState = RequestBuilder.Post(GetPath("spin"), req);
                        return new GE2Transaction<object>(loadState, DotNetMobileServer.GetInstance().RecoverForSlotGameAction);
                    }
                    else
                    {
                        // The plain SpinRequest uses the same CLP layout of total, line count and
                        // per-line wager.
                        var req = new SpinRequest(new int[0], new long[] { payLines * wagerPerLine, payLines, wagerPerLine }, new int[0]);
                        var loadState = RequestBuilder.Post(GetPath("spin"), req);
                        return new GE2Transaction<object>(loadState, DotNetMobileServer.GetInstance().RecoverForSlotGameAction);
                    }
                },
                (transaction) => {
                    OnSuccess("SendSpinRequest", transaction as GE2Transaction);
                    OnSpinResultSuccess((transaction as GE2Transaction<object>).Response);
                },
                (transaction) => {
                    OnFailure("SendSpinRequest");
                    return false;
                },
                allowRecovery: false));
        }
        public IEnumerator SendFreeSpinRequest(string[] stringParams)
        {
            string freeSpinEndpoint = string.Empty;
            // The first parameter names the endpoint used by the non-cost-to-play branches; the
            // cost-to-play branch always posts to the spin path.
            if (stringParams.Length > 0)
            {
                freeSpinEndpoint = stringParams[0];
            }

            // Unlike the paid spin, these values come from the writable model rather than
            // WagerController, with 0 passed as the fallback.
            long requiredWager = GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<long>("RequiredWager", 0);
            long effectiveSideWager = GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<long>("EffectiveSideWager", 0);
            bool shouldUseCostToPlay = WagerController.getShouldUseCostToPlay();
            int costToPlay = WagerController.GetCostToPlay();
            long wagerPerLine = WagerController.GetCurrentWagerPerLine();
            GE2GameManager.GetInstance().GameModel.writableModel.SetTypedElement<long>("TotalPayout", 0);

            yield return StartCoroutine(NetworkManager.Instance.PerformRequest(
                () =>
                {
                    // Free spin counts are read when the factory runs, not when the coroutine
                    // starts; FSRT is sent as [remaining, total], so 7 of 10 left gives [7, 10].
                    int freeSpins = GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<int>("FreeSpinsRemaining", 0);
                    List<int> FSRT = new List<int> { GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<int>("FreeSpinsTotal", 0) };
                    List<int> lst = new List<int>();
                    lst.Add(freeSpins);
                    lst.AddRange(FSRT.ToArray());

                    if (shouldUseCostToPlay)
                    {
                        // Every free spin body carries an SO array holding the single value 2 and
                        // the effective side wager, even when that wager is zero.
                        var req = new SpinRequestWithSideWager(new int[] { 2 }, new long[] { requiredWager, costToPlay, wagerPerLine }, lst.ToArray() , effectiveSideWager);
                        var loadState = RequestBuilder.Post(GetPath("spin"), req);
                        return new GE2Transaction<object>(loadState, DotNetMobileServer.GetInstance().RecoverForSlotGameAction);
                    }

                    if (effectiveSideWager != 0)
                    {
                        // Outside cost-to-play mode, CLP holds only the required wager, and the
                        // side-wager and plain branches build identical bodies.
                        var req = new SpinRequestWithSideWager(new int[] { 2 }, new long[] { requiredWager }, lst.ToArray() , effectiveSideWager);
                        var loadState = RequestBuilder.Post(GetPath(freeSpinEndpoint), req);
                        return new GE2Transaction<object>(loadState, DotNetMobileServer.GetInstance().RecoverForSlotGameAction);
                    }
                    else
                    {
                        var req = new SpinRequestWithSideWager(new int[] { 2 }, new long[] { requiredWager }, lst.ToArray() , effectiveSideWager);
                        var loadState = RequestBuilder.Post(GetPath(freeSpinEndpoint), req);
                        return new GE2Transaction<object>(loadState, DotNetMobileServer.GetInstance().RecoverForSlotGameAction);
                    }
                },
                (transaction) => {
                    OnSuccess("SendFreeSpinRequest", transaction as GE2Transaction);
                    // The raw response is dispatched as SPIN_RESULT_RECEIVED after the shared
                    // success handling.
                    OnSpinResultSuccess((transaction as GE2Transaction<object>).Response);
                },
                (transaction) => {
                    OnFailure("SendFreeSpinRequest");
                    return false;
                },
                allowRecovery: true));
        }

        /// <summary>
        /// Forwards the untyped response unchanged to listeners of SPIN_RESULT_RECEIVED.
        /// </summary>
        private void OnSpinResultSuccess(object Response)
        {
            GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.SPIN_RESULT_RECEIVED, Response);
        }
    }
}
