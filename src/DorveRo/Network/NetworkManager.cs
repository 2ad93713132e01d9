/*
 * Drives the client's connection to the server. Connect resets state and fetches the endpoint
 * index, builds per-area controllers from its paths, then authenticates or registers and fetches
 * startup info, which installs a token provider and restarts heartbeats. Every request goes
 * through PerformRequest, which enqueues its Transaction and waits on it as a coroutine, while
 * ProcessRequestQueue sends one WWW at a time and each finished request advances the queue.
 * Failures pass through session-blocking checks, then the caller's failure callback, then handling
 * by error code: 403 can be fatal, a missing code hands a retry to OnNetworkError, and other codes
 * may try custom recovery or raise OnFatalFailure.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DorveRo.Network;
using DorveRo.Network.Models;
using Index = DorveRo.Network.Models.Index;
using DorveRo.Network.Models.Error;
using Trace = System.Diagnostics.Trace;

namespace DorveRo.Network
{
    public class NetworkManager : Singleton<INetworkManager, NetworkManager>, INetworkManager
    {
		/// <summary>
		/// Status reported with load events: reset to No_Error by Connect, set to Error by failures
		/// in the load flow and to Delay by OnNetworkDelaySeen.
		/// </summary>
		private enum ConnectionFlowStatus
		{
			No_Error,
			Error,
			Delay
		}

        /// <summary>
        /// PlayerPrefs key counting successful connections; SetConnected(true) increments it.
        /// </summary>
        private const string SessionCountKey = "SessionCount";

        private bool connected;
        private WWW ActiveRequest{ get; set;}

		/// <summary>
		/// Set while a cancelled request has not finished; that request's PerformRequest consumes
		/// it and skips both callbacks.
		/// </summary>
		private bool isRequestCancelled = false;
		/// <summary>
		/// Transactions cancelled by Reset. Each PerformRequest removes its own transaction here
		/// once it finishes, and isRequestCancelled stays true while any remain.
		/// </summary>
		private readonly HashSet<Transaction> cancelledTransactions = new HashSet<Transaction>();
		/// <summary>
		/// Last transaction dequeued by ProcessRequestQueue; CancelActiveRequest records this one
		/// as cancelled.
		/// </summary>
		private Transaction activeTransaction;
        /// <summary>
        /// Provider whose headers go on authenticated requests. While it is null, an authenticated
        /// request at the head of the queue blocks the whole queue.
        /// </summary>
        private IAuthenticationProvider AuthenticationProvider{ get; set;}
        /// <summary>
        /// Replaced on each successful startup, after the previous one is stopped.
        /// </summary>
        private HeartbeatManager HeartbeatManager;
        public event Action OnFatalFailure;
        public event Action OnNetworkRequestStarted;
        public event Action OnNetworkRequestComplete;
        public event Action OnNetworkRestored;
		/// <summary>
		/// Raised for failures with no error code. Its argument retries the request, and the
		/// handler chooses when to call it.
		/// </summary>
		public event Action<Action> OnNetworkError;
        
        /// <summary>
        /// Transactions waiting to be sent, in FIFO order. It is created in Awake, so requests
        /// cannot be added before Awake runs.
        /// </summary>
        private Queue<Transaction> RequestQueue{ get; set;}
        /// <summary>
        /// Base that each transaction's relative Uri is resolved against when sent; it must be set
        /// before the first request goes out.
        /// </summary>
        public Uri RootUrl{ get; set;}

		// Load Events
		private ConnectionType connectionSource;
		private ConnectionFlowStatus connectionStatus = ConnectionFlowStatus.No_Error;

        /// <summary>
        /// Creates the queue and a bootstrap IndexController on the "index" path; this is the only
        /// controller that exists before LoadDynamicEndpoints builds the rest.
        /// </summary>
        private void Awake()
        {
            RequestQueue = new Queue<Transaction>();
            Index = new IndexController("index");
        }

		/// <summary>
		/// Only changes what later load events report; request handling is unaffected.
		/// </summary>
		public void OnNetworkDelaySeen()
		{
			connectionStatus = ConnectionFlowStatus.Delay;
		}


        //Credentials

        public string ClientVersion
        {
            // Setting the version rebuilds the device profile, which GetHeaders adds to every
            // request and GetIndex receives; until then deviceProfile is null.
            set { deviceProfile = AuthenticationUtils.BuildDeviceProfile (value); }
        }



        private DeviceProfile deviceProfile = null;

        /// <summary>
        /// Each switch to connected adds one to the stored session count and saves PlayerPrefs
        /// immediately, so a count of 4 becomes 5 after a successful StartUp. Disconnecting leaves
        /// the count unchanged.
        /// </summary>
        private void SetConnected(bool connected)
        {
            this.connected = connected;

            if (connected)
            {
                PlayerPrefs.SetInt(SessionCountKey, PlayerPrefs.GetInt(SessionCountKey) + 1);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Set only once an index with Paths arrives; GetEndpoint depends on it.
        /// </summary>
        private Index endpointsIndex;
        /// <summary>
        /// Built from the index paths by LoadDynamicEndpoints; all of them except Index are null
        /// until then.
        /// </summary>
        private CredentialsController Credentials;
        private DeviceInfoController DeviceInfo;
        private HeartbeatController Heartbeat;
        private IndexController Index;
        private StartupController Startup;
        private UsersController Users;

        /// <summary>
        /// Returns true after raising the matching event when a JSON error body flags
        /// UpgradeRequired or SessionAcquiredElsewhere. Upgrade is checked first, so a body with
        /// both flags raises only OnUpgradeRequired. Non-JSON responses and a null body return
        /// false.
        /// </summary>
        private bool CheckForSessionBlockingErrors(Transaction transaction)
        {
            if (transaction.IsResponseJson())
            {
                var response = transaction.GetResponse<ErrorResponse>();
                if (response != null)
                {
                    if (response.UpgradeRequired)
                    {
                        Trace.Write ("App upgrade required! Blocking further play.", "remotelog/information");

                        if (OnUpgradeRequired != null)
                        {
                            OnUpgradeRequired ();
                        }

                        return true;
                    }
                    if (response.SessionAcquiredElsewhere)
                    {
                        Trace.Write ("Activity from another device detected! Blocking further play.", "remotelog/information");

                        if (OnMultipleDeviceActivity != null)
                        {
                            OnMultipleDeviceActivity ();
                        }

                        return true;
                    }
                }
            }
            return false;
        }

        public event Action OnUpgradeRequired;
        public event Action OnMultipleDeviceActivity;

        /// <summary>
        /// Raised when a coded startup failure asks for a new account.
        /// </summary>
        public event Action OnAccountReset;

        /// <summary>
        /// Raised after every successful request with the response's Date, or the local UTC time
        /// when it has none.
        /// </summary>
        public event Action<DateTime> OnGetServerTime;

        /// <summary>
        /// Two-step link: fetch a preview, and post the credentials only when no accounts are
        /// associated yet. onComplete runs after a skip, a success or a reported failure alike, so
        /// callers inspect CredentialsPreview and CredentialsResponse to tell the outcomes apart.
        /// </summary>
        public void AssociateFacebookAccount<TCredentialsPreview>(string accessToken,
                                                                CredentialsRequest.MigrationStrategy_ strategy,
                                                                Action onComplete = null)
        where TCredentialsPreview : CredentialsPreviewBase, new()
        {
            LinkAccount_GetAssociationPreviewData<TCredentialsPreview>(accessToken, credentialsPreview => {
                // Stored before branching, so the preview is readable even when association is
                // skipped.
                CredentialsPreview = credentialsPreview;
                if (CredentialsPreview.AnyAccountsAssociated)
                {
                    if (onComplete != null)
                    {
                        //There are already account(s) linked
                        onComplete();
                    }
                    return;
                }

                //There are no account(s) linked so associate now
                LinkAccount_AssociateFacebook(accessToken, strategy, credentialsResponse => {
                    CredentialsResponse = credentialsResponse;
                    if (onComplete != null)
                    {
                        onComplete();
                    }
                },
                    () => {
                        Trace.TraceError("Failed to get association account");
                        if (onComplete != null) { onComplete(); }
                    });

            }, () => {
                Trace.TraceError("Failed to get association data");
                if (onComplete != null) { onComplete(); }
            });
        }

        /// <summary>
        /// Both hold the latest results set by AssociateFacebookAccount.
        /// </summary>
        public CredentialsResponse CredentialsResponse { get; private set;}
        public CredentialsPreviewBase CredentialsPreview { get; private set;}

        /// <summary>
        /// Device info is best effort: no recovery, and a failure with an error code only marks the
        /// load status as Error.
        /// </summary>
        private void UploadDeviceInfo()
        {
            StartCoroutine(PerformRequest(
                () => DeviceInfo.PutDeviceInfo(
                    SystemInfo.deviceName,
                    SystemInfo.systemMemorySize,
                    SystemInfo.deviceModel,
                    SystemInfo.operatingSystem,
                    SystemInfo.processorType),
                (Transaction transaction) => {
                    // Both outcomes log the same event, so it marks completion rather than
                    // success; the failure path differs only by setting the Error status.
                    LogLoadEvent("AppLoad_DeviceInfo");
                },
            (Transaction transaction) => {
					LogLoadEvent("AppLoad_DeviceInfo");
                    connectionStatus = ConnectionFlowStatus.Error;
                    // With no answer the generic handling retries once the network is back.
                    return transaction.ErrorCode != null;
                },false));
        }

        /// <summary>
        /// Fetches startup info with the current provider. A TokenAuthenticationProvider from an
        /// earlier startup is first replaced by the registered provider. On success, the response's
        /// access token becomes the new provider, heartbeats restart, onComplete runs, and the
        /// manager is then marked connected.
        /// </summary>
        public void StartUp<TStartupInfo>(Action<TStartupInfo> onComplete, Action onFail)
        where TStartupInfo : StartupInfoBase, new()
        {
            if (AuthenticationProvider is TokenAuthenticationProvider)
            {
                AuthenticationProvider = AuthenticationProviderFactory.GetRegisteredProvider();
            }

            Device.PrintDeviceInfo();

			Trace.Write ("start", "perf/Network/GetStartupInfo");
            StartCoroutine(PerformRequest(()=> Startup.GetStartupInfo<TStartupInfo>(AuthenticationUtils.ClientPlatform),
            transaction => {
                var transactionTyped = transaction as Transaction<TStartupInfo>;
                var startupInfo = transactionTyped.Response;
                // Replaces the provider for every later authenticated request, including ones
                // already queued, because headers are built at send time.
                AuthenticationProvider = new TokenAuthenticationProvider(startupInfo.AccessToken);

				LogLoadEvent("AppLoad_StartupInfo");

                // Only an explicit true uploads; null and false skip the upload.
                if (startupInfo.SendDeviceInfo != null)
                {
                    if (startupInfo.SendDeviceInfo.Value == true)
                    {
                        UploadDeviceInfo();
                    }
                }

                if (HeartbeatManager != null)
                {
                    HeartbeatManager.Stop();
                }

                // The interval may be null; it is passed through unchanged.
                HeartbeatManager = new HeartbeatManager(this, Heartbeat, startupInfo.HeartbeatIntervalSeconds);
                HeartbeatManager.Start();

				Trace.Write ("end", "perf/Network/GetStartupInfo");
                // This startup has not yet marked the manager connected when onComplete runs.
                onComplete(startupInfo);
                SetConnected(true);
                LogLoadEvent("AppLoad_Complete");
            },
            (Transaction transaction) => {
 
				LogLoadEvent("AppLoad_StartupInfo");
                connectionStatus = ConnectionFlowStatus.Error;
                var errorCode = transaction.ErrorCode;
                var error = transaction.GetResponse<StartupErrorResponse>();
                // An account reset needs both an HTTP error code and the ShouldCreateNewAccount
                // flag; returning true then skips onFail and all generic handling.
                if (errorCode != null && error != null && error.ShouldCreateNewAccount) {
                    if (OnAccountReset != null)
                    {
                        OnAccountReset();
                    }
                    return true;
                }
                // onFail runs for coded errors, or for no-code failures when nobody listens to
                // OnNetworkError. For example, offline with a listener attached: errorCode is null
                // and OnNetworkError is non-null, so onFail is skipped and the generic path offers
                // a retry.
                if (onFail != null && (errorCode != null || OnNetworkError == null)) { onFail(); }
                return false;
            }));

            // Runs right after the request is started, not after it completes.
            PlayerPrefs.Save();
        }


        /// <summary>
        /// Without CustomRecovery the failure callback runs at once; otherwise the transaction's
        /// own recovery is given both callbacks.
        /// </summary>
        private void Recover(Transaction transaction, System.Action successCallback, System.Action failureCallback)
        {
            if (transaction.CustomRecovery == null)
            {

                if (failureCallback != null) { failureCallback(); }

                return;
            }
            transaction.CustomRecovery(successCallback, failureCallback);
        }

		/// <summary>
		/// Writes the event twice: a readable remote-log line and a compact analytics record keyed
		/// by eventId. The timestamp is milliseconds since startup truncated to an int, so 12.3456
		/// s gives "12345".
		/// </summary>
		public void LogLoadEvent(string eventId)
		{
			var timestamp = ((int)(Time.realtimeSinceStartup*1000)).ToString();

			Trace.Write (string.Format(
				"Load Event: eventId[{0}] time[{1}] source[{2}] status[{3}]",
				(eventId).ToString(),
				timestamp,
				this.connectionSource.ToString(),
				this.connectionStatus.ToString()), "remotelog/information");

			Trace.Write (string.Format(
				"st2:{0};st3:{1};v:{2}",
				this.connectionSource.ToString(), 
				this.connectionStatus.ToString(), 
				timestamp), "analytics/" + eventId);
		}

        /// <summary>
        /// Fetches the index through the bootstrap controller, then rebuilds every controller from
        /// the returned paths before authenticating. A missing index or Paths only logs and stops,
        /// and a failed request returns false to generic handling; neither calls onIndexComplete or
        /// onStartupComplete. GetPath throws if any of the six ids is absent.
        /// </summary>
        private void LoadDynamicEndpoints<TIndex, TStartup>(Action<TIndex> onIndexComplete, Action<TStartup> onStartupComplete)
        where TIndex : Index, new()
        where TStartup : StartupInfoBase, new()
        {
			Trace.Write ("start", "perf/Network/Index");
            StartCoroutine(PerformRequest(()=> { return Index.GetIndex(deviceProfile); },
            transaction => {
				
				Trace.Write ("end", "perf/Network/Index");

                var transactionTyped = transaction as Transaction<TIndex>;
                var index = transactionTyped.Response;
                if (index == null || index.Paths == null)
                {
                    Trace.Write ("api/index failed to return endpoints.", "remotelog/error");

                    return;
                }

                endpointsIndex = index;
                Credentials = new CredentialsController(index.GetPath("Credentials"));
                DeviceInfo = new DeviceInfoController(index.GetPath("DeviceInfo"));
                Heartbeat = new HeartbeatController(index.GetPath("Heartbeat"));
                // The Index controller is replaced too, so later GetIndex calls use the
                // server-provided path instead of "index".
                Index = new IndexController(index.GetPath("Index"));
                Startup = new StartupController(index.GetPath("Startup"));
                Users = new UsersController(index.GetPath("Users"));

                onIndexComplete(index);
                // Authentication starts only after every controller exists, because registration
                // uses Users and startup uses Startup.
                Authenticate(onStartupComplete);
            },
			transaction => { Trace.Write ("end", "perf/Network/Index"); return false; }, 
			false));
        }

        /// <summary>
        /// Uses a registered provider when one is available and clears its saved credentials if its
        /// startup fails. Otherwise it registers a new account through the registration provider
        /// and starts up once registration completes.
        /// </summary>
        private void Authenticate<TStartup>(Action<TStartup> onStartupComplete)
        where TStartup : StartupInfoBase, new()
        {
			Trace.Write ("start", "perf/Network/Authenticate");


			var authProvider = AuthenticationProviderFactory.GetRegisteredProvider();

            if (authProvider != null)
            {
				Trace.Write ("end", "perf/Network/Authenticate");

                AuthenticationProvider = authProvider;
                StartUp(
                    onStartupComplete,
                    () =>  { authProvider.ClearSavedCredentials(); });
                return;
            }
			Trace.Write ("end", "perf/Network/Authenticate");

			Trace.Write ("start", "perf/Network/CreateAccount");


			var registrationProvider = AuthenticationProviderFactory.GetRegistrationProvider();

            if (registrationProvider == null)
            {
                // The exception propagates out of the index success callback, where PerformRequest
                // logs it and rethrows.
                throw new InvalidOperationException("Could not create a new authentication provider. Check the list of registered providers.");
            }

            authProvider = registrationProvider as IAuthenticationProvider;

            if (authProvider != null)
            {
                AuthenticationProvider = authProvider;
            }

            //else do nothing because assuming AuthenticationProvider has already been set in the GetRegistrationProvider method

            StartCoroutine(
                registrationProvider.Register(
                    Users,
                    () => {
						LogLoadEvent("AppLoad_Authenticate");
						Trace.Write ("end", "perf/Network/CreateAccount");
                        // This startup passes no onFail, so a failure reaches only the generic
                        // handling in PerformRequest.
                        StartUp(onStartupComplete, null); }));
        }

        /// <summary>
        /// Valid only after the index has loaded; before that endpointsIndex is null.
        /// </summary>
        public string GetEndpoint(string game)
        {
            return endpointsIndex.GetGamesPath(game);
        }

        
        public bool IsConnected
        {
            get { return connected; }
        }
        
		/// <summary>
		/// Entry point for a full connect or reconnect: marks disconnected, clears the queue and
		/// cancels any in-flight request, resets load logging, then starts the index, authenticate
		/// and startup chain. The perf end trace is appended to onStartupComplete, so it fires only
		/// when startup succeeds.
		/// </summary>
		public void Connect<TStartup>(Action<DorveRo.Network.Models.Index> onIndexComplete, Action<TStartup> onStartupComplete, ConnectionType connectionSource = ConnectionType.Reconnect)
        where TStartup : StartupInfoBase, new()
		{
			Trace.Write ("start", "perf/MobileServer/Connect");

 			onStartupComplete += (TStartup startupInfo)  => {
				Trace.Write ("end", "perf/MobileServer/Connect");
			};
		
            SetConnected(false);
            Reset();

			// Logging Info
			this.connectionSource = connectionSource;
			connectionStatus = ConnectionFlowStatus.No_Error;

            // Index is an alias for Models.Index, so the cast is an identity conversion and TIndex
            // is inferred as Index.
            LoadDynamicEndpoints(onIndexComplete as Action<Index>, onStartupComplete);

			LogLoadEvent("AppLoad_Start");
        }

        /// <summary>
        /// Both link requests hand the controller a newly created registered
        /// DeviceAuthenticatonProvider and pass allowRecovery false. The failure callback returns
        /// false, so generic handling still runs after failureCallback, including a fatal failure
        /// on 403.
        /// </summary>
        public void LinkAccount_GetAssociationPreviewData<TCredentialsPreview>(string facebookAccessToken,
                                                                   Action<TCredentialsPreview> successCallback,
                                                                   Action failureCallback)
        where TCredentialsPreview : CredentialsPreviewBase, new()
        {
            StartCoroutine(PerformRequest(
                () => Credentials.GetCredentialsPreview<TCredentialsPreview>(
                facebookAccessToken,
                new DeviceAuthenticatonProvider().CreateRegistered()),
                transaction => {
                    var transactionTyped = transaction as Transaction<TCredentialsPreview>;
                    successCallback(transactionTyped.Response);
                },
                transaction => {
                    failureCallback();
                    return false;
                },
                false));
        }

        /// <summary>
        /// Same shape as the preview request, posting the token and migration strategy; the success
        /// callback receives the typed CredentialsResponse.
        /// </summary>
        public void LinkAccount_AssociateFacebook(string facebookAccessToken,
                                                   CredentialsRequest.MigrationStrategy_ migrationStrategy,
                                                   Action<CredentialsResponse> successCallback,
                                                   Action failureCallback)
        {
            StartCoroutine(PerformRequest(
                () => Credentials.PostCredentials(
                facebookAccessToken,
                migrationStrategy,
                new DeviceAuthenticatonProvider().CreateRegistered()),
                transaction => {
                    var transactionTyped = transaction as Transaction<CredentialsResponse>;
                    successCallback(transactionTyped.Response);
                },
                transaction => {
                    failureCallback();
                    return false;
                },
                false));
        }


        /// <summary>
        /// Coroutine that runs one transaction through the shared queue and dispatches its outcome.
        /// getTransactionCallback is a factory, so retries build a fresh transaction from it.
        /// emitsFatalFailure controls whether a 403 or an unrecovered coded error raises
        /// OnFatalFailure, and allowRecovery only affects coded non-403 errors.
        /// </summary>
        public IEnumerator PerformRequest(Func<Transaction> getTransactionCallback,
                                                        Action<Transaction> successCallback,
                                                        Func<Transaction, bool> failureCallback,
                                                        bool allowRecovery = true,
														bool emitsFatalFailure = true)
        {
            var transaction = getTransactionCallback();
            // A null transaction is treated as fatal and nothing is enqueued.
            if (transaction == null)
            {
                FatalFailure();
				Trace.Write ("getTransactionCallback must return a valid transaction. Instead it returned null.", "getTransactionCallback");
                yield break;
            }

			Debug.Log("STARTING REQUEST FOR " + transaction.RequestBuilder.Uri);

            if (OnNetworkRequestStarted != null)
            {
                OnNetworkRequestStarted();
            }

            // Used only in log messages.
            var authenticationType = transaction.IsAuthenticationRequired ? "Authenticated" : "Unauthenticated";

            AddRequest(transaction);
            // AddRequest may send the transaction now or leave it queued behind the active
            // request; the coroutine resumes when Await ends.
            yield return StartCoroutine(transaction.Await());

			// A transaction cancelled by Reset gets neither callback and does not advance the
			// queue. The flag is recomputed so it stays true while other cancelled transactions
			// have yet to finish.
			if (isRequestCancelled == true && cancelledTransactions.Remove(transaction)) {
				isRequestCancelled = cancelledTransactions.Count > 0;
				Trace.Write (authenticationType + " transaction[" + transaction.RequestBuilder.Uri + "] was cancelled by user", "remotelog/error");

			} else if (transaction.Success) {
                if (OnNetworkRequestComplete != null)
                {
                    OnNetworkRequestComplete();
                }

                // Sends the next queued request before the callbacks run, so the queue advances
                // even if successCallback throws, and work it enqueues lines up behind requests
                // already waiting.
                ProcessRequestQueue();

                if (OnGetServerTime != null)
                {
                    var serverTime = transaction.GetResponseDate();
                    OnGetServerTime(serverTime != null ? serverTime.Value : DateTime.UtcNow);
                }

                if (transaction.IsAuthenticationRequired
                    && HeartbeatManager != null)
                {
                    HeartbeatManager.ResetHeartbeat();
                }

                if (successCallback != null)
                {
                    try
                    {
                        successCallback(transaction);
                    }
                    catch (Exception e)
                    {
                        Trace.Write("Exception in response successCallback for transaction["
                            + transaction.RequestBuilder.Uri + "]: stacktrace[" + e.StackTrace + "]", "remotelog/error");
                        // `throw e` replaces the exception's stack trace, so the logged trace is
                        // the one pointing into the callback.
                        throw e;
                    }
                }
            } else {
                if (OnNetworkRequestComplete != null)
                {
                    OnNetworkRequestComplete();
                }

                // Short-circuits: the caller's failureCallback is not run for session-blocking
                // errors (their dialog restarts the session or quits, so the queue waits), and
                // returning true from it suppresses all further handling.
                if (CheckForSessionBlockingErrors(transaction))
                {
                    yield break;
                }
                if (!failureCallback(transaction))
                {
                    // A 403 is logged. If emitsFatalFailure is set, it raises OnFatalFailure and
                    // ends without advancing the queue; otherwise it falls through to
                    // ProcessRequestQueue below.
                    if (transaction.ErrorCode == 403)
                    {
                        Trace.Write(authenticationType + " transaction[" + transaction.RequestBuilder.Uri + "] failed with FORBIDDEN errorCode["
                            + transaction.ErrorCode + "]", "remotelog/error");
                        if (emitsFatalFailure)
                        {
                            FatalFailure();
                            yield break;
                        }
                    }
					else if (transaction.ErrorCode == null)
					{
                        Trace.Write(authenticationType + " transaction[" + transaction.RequestBuilder.Uri + "] failed with no errorCode. Internet may not be reachable.", "remotelog/error");

						// The device most likely lost internet connection here, so we want to tell the network tracker.
						// This should prompt a PerformRequest on the reconnected event.
						if (OnNetworkError != null) 
						{
							// The retry rebuilds the transaction from the factory and wraps both
							// callbacks: success also raises OnNetworkRestored, and exceptions are
							// logged under the first transaction's Uri before being rethrown.
							OnNetworkError(() => {
								StartCoroutine(PerformRequest(getTransactionCallback, 
									(Transaction t) => { 
										if (OnNetworkRestored != null)
											OnNetworkRestored();

										try
										{
											successCallback(t);
										}
										catch (Exception e)
										{
											Trace.Write("Exception in response successCallback for transaction["
												+ transaction.RequestBuilder.Uri + "]: stacktrace[" + e.StackTrace + "]", "remotelog/error");
											throw e;
										} }, 

									(Transaction t) => { 
						    		try
									{
										return failureCallback(t);
									}
									catch (Exception e)
									{
										Trace.Write("Exception in response failureCallback for transaction["
											+ transaction.RequestBuilder.Uri + "]: stacktrace[" + e.StackTrace + "]", "remotelog/error");
										throw e;
									}}, 
									allowRecovery));
							});
							// The retry's AddRequest starts the queue again; requests queued behind this one
							// wait for it instead of failing offline too (the error dialog keeps one retry).
							yield break;
						}
					}
                    else
                    {
						// Recovery needs the caller to allow it, the transaction to supply
						// CustomRecovery, and no other request waiting. For example, with
						// allowRecovery true and two requests queued the result is false, so the
						// failure is reported instead.
						allowRecovery = allowRecovery && transaction.CustomRecovery != null && IsQueueEmpty ();
						// With nothing else queued, an unrecovered failure is forced to be fatal
						// even if the caller opted out; with requests waiting, the caller's
						// setting stands.
						if (IsQueueEmpty()) {
							emitsFatalFailure = true;
						}

                        if (allowRecovery)
						{
							// Reset the reconnect params
							connectionSource = ConnectionType.Reconnect;
							connectionStatus = ConnectionFlowStatus.Error;
							LogLoadEvent("AppLoad_Start");

                            Trace.Write("Attempting to recover from " + authenticationType + " transaction["
                                + transaction.RequestBuilder.Uri + "] failure: errorCode[" + transaction.ErrorCode + "]", "remotelog/error");

                            // The retry passes allowRecovery false, so a second coded failure
                            // cannot recover again and, with the queue empty, raises
                            // OnFatalFailure.
                            Recover(transaction, () => {

                                Trace.Write(authenticationType + " transaction[" + transaction.RequestBuilder.Uri + "] failure recovery complete", "remotelog/error");
                                StartCoroutine(PerformRequest(getTransactionCallback,
                                (Transaction t) => {
                                    if (OnNetworkRestored != null)
                                        OnNetworkRestored();

                                    try
                                    {
                                        successCallback(t);
                                    }
                                    catch (Exception e)
                                    {
                                        Trace.Write("Exception in response successCallback for transaction["
                                                    + transaction.RequestBuilder.Uri + "]: stacktrace[" + e.StackTrace + "]", "remotelog/error");
                                        throw e;
                                    }
                                },
                                (Transaction t) =>
                                {
                                    try
                                    {
                                        return failureCallback(t);
                                    }
                                    catch (Exception e)
                                    {
                                        Trace.Write("Exception in response failureCallback for transaction["
                                                    + transaction.RequestBuilder.Uri + "]: stacktrace[" + e.StackTrace + "]", "remotelog/error");
                                        throw e;
                                    }
                                },
                                false));
                            },
                            () => {
                                // Recovery failure only logs here; this callback raises no event.
                                Trace.Write(authenticationType + " transaction[" + transaction.RequestBuilder.Uri + "] recovery failure: FatalFailureEvent will perform reconnect", "remotelog/error");
                            });
                        }
                        else
                        {
                            Trace.Write(authenticationType + " transaction[" + transaction.RequestBuilder.Uri + "] failed: errorCode["
                                       + transaction.ErrorCode + "] allowRecovery[" + allowRecovery + "].", "remotelog/error");
                            // emitsFatalFailure can be false only while other requests are queued;
                            // the failure is then logged and the queue moves on.
                            if (emitsFatalFailure)
                            {
                                FatalFailure();
                                yield break;
                            }
                        }
                    }
                }
                // Reached when failureCallback returned true, for no-code failures with no
                // OnNetworkError listener, for 403 or coded errors with emitsFatalFailure false,
                // and after recovery has started; keeps later requests moving.
                ProcessRequestQueue();
            }
        }

        /// <summary>
        /// Public way to raise OnFatalFailure.
        /// </summary>
        public void RestartSession()
        {
            FatalFailure();
        }

        /// <summary>
        /// Lets callers raise OnNetworkRestored outside a retry.
        /// </summary>
        public void RestoreNetwork()
        {
            if (OnNetworkRestored != null)
            {
                OnNetworkRestored();
            }
        }

        private void FatalFailure()
        {   
            if (OnFatalFailure != null)
            {
                OnFatalFailure();
            }
        }

        /// <summary>
        /// Enqueues and tries to send at once, which does nothing while a request is in flight or
        /// authentication is missing.
        /// </summary>
        public void AddRequest(Transaction transaction)
        {
            RequestQueue.Enqueue(transaction);
            ProcessRequestQueue();
        }

        /// <summary>
        /// Only an unfinished WWW counts as active. Nulling ActiveRequest lets ProcessRequestQueue
        /// send the next request straight away, and the transaction is recorded so its
        /// PerformRequest drops the result.
        /// </summary>
        private void CancelActiveRequest()
        {
            if (ActiveRequest != null && !ActiveRequest.isDone)
            {
                ActiveRequest = null;
				isRequestCancelled = true;
				cancelledTransactions.Add(activeTransaction);
            }

        }

        public void Reset()
        {
            // Clearing before cancelling leaves nothing for the queue to start until new requests
            // arrive.
            RequestQueue.Clear();
            CancelActiveRequest();
        }

        /// <summary>
        /// Counts only waiting transactions, not the one in flight.
        /// </summary>
        public bool IsQueueEmpty()
        {
            return RequestQueue.Count == 0;
        }

        /// <summary>
        /// Copies the builder's headers into a new dictionary, adds auth headers when a provider is
        /// given, then device profile headers, and finally drops every header whose value is null
        /// or empty.
        /// </summary>
        private Dictionary<string, string> GetHeaders(IDictionary<string, string> headers, IAuthenticationProvider authProvider)
        {
            var newHeaders = new Dictionary<string, string>(headers);

            if (authProvider != null)
            {
                authProvider.AddHeaders(newHeaders);
            }

            AuthenticationUtils.AddDeviceProfileHeaders(deviceProfile, newHeaders);            

            // Removing inside a foreach would invalidate the enumerator, so RemoveEmptyHeaders
            // removes one entry per call and this loop repeats until a pass finds none; three
            // empty headers take four calls.
            while (RemoveEmptyHeaders(newHeaders))
            {
            }

            return newHeaders;
        }
        
        private bool RemoveEmptyHeaders(Dictionary<string, string> headers)
        {
            foreach (var header in headers)
            {
                if (string.IsNullOrEmpty(header.Value))
                {
                    headers.Remove(header.Key);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Sends the head of the queue when nothing is in flight, and otherwise returns with a
        /// warning. An authenticated head with no provider blocks everything behind it,
        /// unauthenticated requests included.
        /// </summary>
        private void ProcessRequestQueue()
        {
            if (RequestQueue.Count == 0)
            {
                Debug.LogWarning("ProcessRequestQueue: no requests to process");   
                return;
            }


            if (ActiveRequest != null && !ActiveRequest.isDone)
            {
                Debug.LogWarning("ProcessRequestQueue: aborting because of request in process (" + ActiveRequest.url + ")");
                return;
            }

            var requiresAuth = RequestQueue.Peek().IsAuthenticationRequired;

            if (requiresAuth && AuthenticationProvider == null)
            {
                Debug.LogWarning("ProcessRequestQueue: aborting because no auth provider is available yet");   
                return;
            }


            var transaction = RequestQueue.Dequeue();
            activeTransaction = transaction;
            var requestBuilder = transaction.RequestBuilder;

            // Relative Uris resolve against RootUrl, while an absolute one replaces it; the
            // original builder's Uri is used, before the Unity-compliant conversion.
            var uri = new Uri(RootUrl, requestBuilder.Uri);

            requestBuilder = requestBuilder.ToUnityCompliant();
            
            // A per-transaction override takes precedence over the shared provider;
            // unauthenticated requests get no auth headers.
            var headers = GetHeaders(requestBuilder.Headers,
                                    requiresAuth
                                        ? transaction.AuthenticationProviderOverride ?? AuthenticationProvider
                                        : null);

            // Creating the WWW starts the download, and ActiveRequest now blocks further sends
            // until it is done.
            ActiveRequest = new WWW(uri.ToString(), requestBuilder.PostData, headers);
            requestBuilder.OnInitiated(ActiveRequest);
        }
    }
}
