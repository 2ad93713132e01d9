using System;
using System.Collections;
using DorveRo.Network.Models;
using Index = DorveRo.Network.Models.Index;
using UnityEngine;

namespace DorveRo.Network
{
    /// <summary>
    /// Raised with the WWW request when a request starts.
    /// </summary>
    public delegate void InitiatedEventHandler(WWW request);

    public interface INetworkManager
    {
        event Action OnAccountReset;
        event Action OnFatalFailure;
        event Action OnMultipleDeviceActivity;

        // In v4 a network error needs a function from the user to deem the network request failure recoverable and
        // allow network requests to continue.  Each UI implementation usually has a popup with a button to click to resume.
        event Action<Action> OnNetworkError;
        event Action OnNetworkRequestComplete;
        event Action OnNetworkRequestStarted;
        event Action OnNetworkRestored;
        event Action OnUpgradeRequired;

        // Trigger whenever server time occurs 
        event Action<DateTime> OnGetServerTime;

        /// <summary>
        /// Write-only, set by the client before it connects.
        /// </summary>
        string ClientVersion { set; }
        bool IsConnected { get; }
        Uri RootUrl { get; set; }

        /// <summary>
        /// Fetches the index and then startup info, in that order; connectionSource defaults to
        /// Reconnect.
        /// </summary>
        void Connect<TStartup>(Action<Index> onIndexComplete, Action<TStartup> onStartupComplete, ConnectionType connectionSource = ConnectionType.Reconnect)
            where TStartup : StartupInfoBase, new();

        /// <summary>
        /// Resolves the endpoint URL for the named game.
        /// </summary>
        string GetEndpoint(string game);

        void LogLoadEvent(string eventId);

        void OnNetworkDelaySeen();

        /// <summary>
        /// Coroutine. The transaction is built through a callback, and failureHandler returns true
        /// when the failure is handled.
        /// </summary>
        IEnumerator PerformRequest(Func<Transaction> requestHandler, Action<Transaction> responseHandler, Func<Transaction, bool> failureHandler,
            bool allowRecovery = true, bool emitsFatalFailure = true);

        void Reset();

        void RestartSession();

        void RestoreNetwork();

        void StartUp<TStartupInfo>(Action<TStartupInfo> onComplete, Action onFail) where TStartupInfo : StartupInfoBase, new();

        bool IsQueueEmpty();

        /// <summary>
        /// Links a Facebook account and fills CredentialsPreview with a TCredentialsPreview.
        /// </summary>
        void AssociateFacebookAccount<TCredentialsPreview>(string accessToken, CredentialsRequest.MigrationStrategy_ strategy, Action onComplete = null)
            where TCredentialsPreview : CredentialsPreviewBase, new();

        /// <summary>
        /// These hold the results of the last Facebook association.
        /// </summary>
        CredentialsPreviewBase CredentialsPreview { get; }
        CredentialsResponse CredentialsResponse { get; }

        void LinkAccount_AssociateFacebook(string facebookAccessToken, CredentialsRequest.MigrationStrategy_ migrationStrategy,
            Action<CredentialsResponse> successCallback, Action failureCallback);
    }
}
