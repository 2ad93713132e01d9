/*
 * Sends a pick game's pick and game-complete requests from Unity coroutines. DoStart, which runs
 * from Start, installs the network model helper that builds request bodies, and subclasses
 * override it for their game type. Each Send method passes three lambdas to
 * NetworkManager.Instance.PerformRequest inside StartCoroutine. The first builds a POST to the
 * endpoint path with the helper's body, the second handles success through the base class, and the
 * third handles failure. The AndWait and complete variants also time the round trip with a shared
 * stopwatch and dispatch a game-manager event on success.
 */
using System.Collections;
using System.Diagnostics;

using GameEngine2.ModelStrategies;

using DorveRo.Network;

using UnityEngine;

namespace GameEngine2.NetworkStrategies
{
    internal class GE2PickGameNetworkStrategy : ANetworkStrategy
    {
        protected IGE2PickGameNetworkModelHelper networkModelHelper = null;

        /// <summary>
        /// By default both requests post to the same relative endpoint, and subclasses can change
        /// either one through its property.
        /// </summary>
        protected string pickRequestEndpoint = "state";
        protected string gameCompleteRequestEndpoint = "state";


        // FOR TESTING
        protected Stopwatch stopwatch = new Stopwatch();

        public GE2PickGameNetworkStrategy() : base()
        {
            
        }

        protected string PickRequestEndpoint
        {
            get { return this.pickRequestEndpoint; }
            set { this.pickRequestEndpoint = value; }
        }

        protected string GameCompleteRequestEndpoint
        {
            get { return this.gameCompleteRequestEndpoint; }
            set { this.gameCompleteRequestEndpoint = value; }
        }

        protected IGE2PickGameNetworkModelHelper NetworkModelHelper
        {
            get { return this.networkModelHelper; }
            set { this.networkModelHelper = value; }
        }

        protected virtual void DoStart()
        {
            this.NetworkModelHelper = new GE2PickGameNetworkModelHelper();
            this.NetworkModelHelper.Init();
        }

        /// <summary>
        /// The Send methods depend on this having run, because their request factories call
        /// NetworkModelHelper.
        /// </summary>
        void Start()
        {
            this.DoStart();
        }

        
        public virtual IEnumerator SendPickRequest(string[] stringParams)
        {
			yield return StartCoroutine(
				NetworkManager.Instance.PerformRequest(
					() =>
					{
						// The path and body are built when PerformRequest invokes this factory, so
						// they reflect the model state at that moment and not when the coroutine
						// was started.
						var endpoint = this.GetPath(this.PickRequestEndpoint);
						var body = this.NetworkModelHelper.CreatePickRequest();
                        var request = RequestBuilder.Post(endpoint, body);

                        return new GE2Transaction<object>(request);
					},
					transaction =>
					{
                        // Only the base success handling runs here, and no pick-response event is
                        // dispatched, unlike SendPickRequestAndWait.
                        base.OnSuccess("SendPickRequest", transaction as GE2Transaction);
                    },
					transaction =>
					{
                        base.OnFailure("SendPickRequest");

                        return false;
					})
			);
		}
        
        public virtual IEnumerator SendPickRequestAndWait(string[] stringParams)
        {
			yield return StartCoroutine(
				NetworkManager.Instance.PerformRequest(
					() =>
					{

                        // FOR TESTING
                        this.stopwatch.Start();

						var endpoint = this.GetPath(this.PickRequestEndpoint);
						var body = this.NetworkModelHelper.CreatePickRequest();
						var request = RequestBuilder.Post(endpoint, body);

						return new GE2Transaction<object>(request);
					},
					transaction =>
					{
                        base.OnSuccess("SendPickRequestAndWait", transaction as GE2Transaction);


				        // FOR TESTING
				        stopwatch.Stop();
				        // The elapsed time covers everything from request construction to success,
				        // because the stopwatch is started inside the request factory.
				        Trace.TraceInformation("GE2PickGameNetworkStrategy.SendPickRequestAndWait, elapsed time: {0}", stopwatch.Elapsed);
				        // Resetting lets the next timed request start from zero;
				        // SendGameCompleteRequest uses the same stopwatch instance.
				        stopwatch.Reset();

                        // The event is dispatched after OnSuccess has handled the transaction, so
                        // listeners run after that handling.
                        OnPickRequestSuccess();
					},
					transaction =>
					{
                        base.OnFailure("SendPickRequestAndWait");

                        return false;
					})
           );
        }

        // This is called by the state machine.  The api call will done by the state machine.  This will then forward the request
        // to any interested classes.  This can be called when a accept/reject game is in the reject state.
        public virtual IEnumerator SendGameCompleteRequest(string[] stringParams)
        {
			yield return StartCoroutine(
				NetworkManager.Instance.PerformRequest(
					() =>
					{

                        // FOR TESTING
                        this.stopwatch.Start();

						var endpoint = this.GetPath(this.GameCompleteRequestEndpoint);
						var body = this.NetworkModelHelper.CreateGameCompleteRequest();
						var request = RequestBuilder.Post(endpoint, body);

						return new GE2Transaction<object>(request);
					},
					transaction =>
					{
                        // FOR TESTING
				        stopwatch.Stop();
				        Trace.TraceInformation("GE2PickGameNetworkStrategy.SendGameCompleteRequest, elapsed time: {0}", stopwatch.Elapsed);
				        stopwatch.Reset();


                        // Here the timing stops before OnSuccess, so the logged time does not
                        // include the base handling, unlike in the pick variant.
                        base.OnSuccess("SendGameCompleteRequest", transaction as GE2Transaction);

                        OnGameCompleteRequestSuccess();
					},
					transaction =>
					{
                        base.OnFailure("SendGameCompleteRequest");

                        return false;
					})
           );
        }

        /// <summary>
        /// This is an overridable hook; the base version dispatches the pick-response event with a
        /// null payload.
        /// </summary>
        protected virtual void OnPickRequestSuccess()
        {
            GE2GameManager.GetInstance().Events.DispatchEvent(GE2PickGameNetworkModelHelper.GE2PICKGAMEVENT_PICK_REPSONSE_RECEIVED, null);
        }

        protected virtual void OnGameCompleteRequestSuccess()
        {
            GE2GameManager.GetInstance().Events.DispatchEvent(GE2PickGameNetworkModelHelper.GE2PICKGAMEVENT_GAME_OVER_REPSONSE_RECEIVED, null);
        }
    }
}
