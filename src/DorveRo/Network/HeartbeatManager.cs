/*
 * Sends a periodic heartbeat request through NetworkManager, which also serves as the
 * MonoBehaviour that runs the coroutines. Start launches one coroutine that waits the configured
 * interval in real time. It then sends the heartbeat if the request queue is empty, or skips it if
 * not. Either way it calls ResetHeartbeat to begin the next wait, so the cycle repeats until Stop
 * is called or a 401 response arrives. HeartbeatCoroutine holds the running iterator and is what
 * keeps a second cycle from starting.
 */
namespace DorveRo.Network
{
    using System.Collections;


    using UnityEngine;

    public class HeartbeatManager
    {
        // Private
        private HeartbeatController HeartbeatController;

        private int? HeartbeatInterval;

        private IEnumerator HeartbeatCoroutine;

        private NetworkManager NetworkManager;

        private MonoBehaviour CoroutineProxy;

        public HeartbeatManager(NetworkManager networkManager, HeartbeatController heartbeatController, int? heartbeatInterval)
        {
            NetworkManager = networkManager;
            CoroutineProxy = networkManager;
            HeartbeatController = heartbeatController;
            HeartbeatInterval = heartbeatInterval;
            HeartbeatCoroutine = null;
        }

        public void Start()
        {
            StartHeartbeat();
        }

        public void Stop()
        {
            StopHeartbeat();
        }
        
        private IEnumerator SendHeartbeatAfterInterval()
        {
            // A null, zero or negative interval ends the coroutine at once, so no heartbeat is
            // ever sent.
            if ( !HeartbeatInterval.HasValue || HeartbeatInterval.Value <= 0 )
            {
                yield break;
            }

            // Real time is used instead of scaled game time, so a paused or slowed time scale does
            // not delay the heartbeat.
            yield return CoroutineProxy.StartCoroutine( WaitForRealSeconds( HeartbeatInterval.Value ) );

            // Send immediately when there are no pending requests on the queue
            if (Singleton<INetworkManager, NetworkManager>.Instance.IsQueueEmpty())
            {
                // Even if the heartbeat fails, we still want to reset the heartbeat interval so we don't spam failed calls
                // if our heartbeat webcall consistently fails in production
                yield return CoroutineProxy.StartCoroutine(NetworkManager.PerformRequest(() => HeartbeatController.GetHeartbeat(),
                                                                                            x => ResetHeartbeat(),
                                                                                            x =>
                                                                                            {
                                                                                                // A 401 ends the cycle, since StopHeartbeat clears
                                                                                                // the coroutine and nothing restarts it until Start
                                                                                                // or ResetHeartbeat is called again.
                                                                                                if (x.ErrorCode == 401) // Unauthorized
                                                                                                {
                                                                                                    StopHeartbeat();
                                                                                                }
                                                                                                else
                                                                                                {
                                                                                                    ResetHeartbeat();
                                                                                                }

                                                                                                // The heartbeat is not essential to gameplay and can be ignored if it errors in an unexpected way
                                                                                                return true;
                                                                                            },
                                                                                            emitsFatalFailure: true,
                                                                                            allowRecovery: true));
            }
            else
            {
                // If there are other pending requests, skip sending the heartbeat this time
                ResetHeartbeat();
            }
        }
        
        /// <summary>
        /// Stopping first clears HeartbeatCoroutine so the null guard in StartHeartbeat lets a new
        /// cycle begin, restarting the full interval.
        /// </summary>
        public void ResetHeartbeat()
        {
            StopHeartbeat();
            StartHeartbeat();
        }

        private void StartHeartbeat()
        {
            // Returning early keeps a second concurrent cycle from starting while one is already
            // held.
            if ( HeartbeatCoroutine != null )
            {
                return;
            }

            HeartbeatCoroutine = SendHeartbeatAfterInterval();
            CoroutineProxy.StartCoroutine( HeartbeatCoroutine );
        }
   
        private void StopHeartbeat()
        {
            if ( HeartbeatCoroutine == null )
            {
                return;
            }
                
            // Clearing the field after stopping is what lets StartHeartbeat run again.
            CoroutineProxy.StopCoroutine( HeartbeatCoroutine );
            HeartbeatCoroutine = null;
        }

        private static IEnumerator WaitForRealSeconds(float seconds)
        {
            // Yields one frame at a time until the real-time clock reaches start plus seconds,
            // e.g. a start of 100 with 30 seconds finishes on the first frame at or after 130.
            float startTime = Time.realtimeSinceStartup;

            while (Time.realtimeSinceStartup < startTime + seconds)
            {
                yield return null;
            }
        }
    }
}
