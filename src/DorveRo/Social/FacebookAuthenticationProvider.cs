using Facebook.Unity;
using Newtonsoft.Json;
using DorveRo.Network;
using DorveRo.Singleton;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

namespace DorveRo.Social
{
    /// <summary>
    /// Facebook authentication provider.
    /// </summary>
    public class FacebookAuthenticationProvider : IAuthenticationProviderFactory, IAuthenticationProvider, IUserRegistrationProvider
    {
        /// <summary>
        /// The facebook access token.
        /// </summary>
        private string facebookAccessToken;

        /// <summary>
        /// The authorization header.
        /// </summary>
        private string header;

        /// <summary>
        /// Initializes a new instance of the <see cref="FacebookAuthenticationProvider"/> class.
        /// </summary>
        internal FacebookAuthenticationProvider()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FacebookAuthenticationProvider"/> class.
        /// </summary>
        /// <param name="facebookAccessToken">Facebook access token.</param>
        public FacebookAuthenticationProvider(string facebookAccessToken)
        {
            this.facebookAccessToken = facebookAccessToken;
            // Sent verbatim as the Authorization value, e.g. token "abc" gives "Facebook abc".
            this.header = string.Format("Facebook {0}", facebookAccessToken);
        }

        /// <summary>
        /// Adds the authentication headers to the request.
        /// </summary>
        /// <param name="headers">The request headers.</param>
        public void AddHeaders(IDictionary<string, string> headers)
        {
            // Dictionary.Add throws if an Authorization header is already present, so this must
            // run once per header set.
            headers.Add("Authorization", header);
        }

        /// <summary>
        /// Creates an authentication provider, only if the last attempted login or registration succeeded. 
        /// </summary>
        /// <returns>An authentication provider.</returns>
        public IAuthenticationProvider CreateRegistered()
        {
            // On desktop, no provider is handed out until Register has set the stored flag; other
            // platforms skip this check.
            if (AuthenticationUtils.IsDesktopPlatform && !HasRegistered)
            {
                return null;
            }
            PSLog.Log("TOKEN");
            // The cast requires the registered instance to be the concrete FacebookManager, since
            // AccessToken is read from it.
            string facebookAccessToken = ((FacebookManager)Singleton<IFacebookManager, FacebookManager>.Instance).AccessToken;
            // A null or empty token yields no provider, so callers must handle null.
            if (string.IsNullOrEmpty(facebookAccessToken))
            {
                Trace.TraceInformation("FacebookAuthenticationProvider can't build a new instance because the access token is not available.");
                return null;
            }
            
            // Save the value of the token for accessing in the HLBE editor
            if (Constants.IsEditor)
            {
                // Editor-only copy of the token in PlayerPrefs so editor tooling can read it.
                PlayerPrefs.SetString("EDITOR_FACEBOOK_ACCESS_TOKEN", facebookAccessToken);
            }

            return new FacebookAuthenticationProvider(facebookAccessToken);
        }

        /// <summary>
        /// Creates the registration provider for this authentication provider.
        /// </summary>
        /// <returns>The only new, non-null registration provider. Null otherwise.</returns>
        public IUserRegistrationProvider CreateRegistrationProvider()
        {
            // Registration is offered only on Android and desktop; every other platform gets null.
            if (AuthenticationUtils.ClientPlatform != PlatformType.Android && AuthenticationUtils.ClientPlatform != PlatformType.FacebookDesktop)
            {
                return null;
            }

            PSLog.Log("TOKEN");
            string facebookAccessToken = ((FacebookManager)Singleton<IFacebookManager, FacebookManager>.Instance).AccessToken;
            if (string.IsNullOrEmpty(facebookAccessToken))
            {
                Trace.TraceInformation("FacebookAuthenticationProvider can't build a new instance because the access token is not available.");
                return null;
            }

            // Save the value of the token for accessing in the HLBE editor
            if (Constants.IsEditor)
            {
                PlayerPrefs.SetString("EDITOR_FACEBOOK_ACCESS_TOKEN", facebookAccessToken);
            }

            return new FacebookAuthenticationProvider(facebookAccessToken);
        }

        /// <summary>
        /// Persisted in PlayerPrefs as 0/1 and saved immediately so it survives a restart; absent
        /// key reads as false.
        /// </summary>
        private bool HasRegistered { get { return PlayerPrefs.GetInt("HasRegistered", 0) == 1; } set { PlayerPrefs.SetInt("HasRegistered", value ? 1 : 0); PlayerPrefs.Save(); } }

        /// <summary>
        /// Attempts to register a new user with the provided user controller.
        /// </summary>
        /// <returns>An enumerator for use as a coroutine.</returns>
        /// <param name="users">A controller for issuing registration calls.</param>
        public IEnumerator Register(UsersController users, Action onComplete)
        {
            // The flag is set before the request runs, so it stays true even when registration
            // fails.
            HasRegistered = true;
            // Failure handler returns false and only logs; onComplete runs only on success.
            return NetworkManager.Instance.PerformRequest(
                () => { return users.PutFacebookUser(facebookAccessToken); },
                completedTransaction => { onComplete(); },
                failedTransaction => { Trace.TraceWarning("Registration failed. Maybe account has already migrated?"); return false; },
                false,
                true);
        }

        /// <summary>
        /// Clears out the credentials saved by registration.
        /// </summary>
        public void ClearSavedCredentials()
        {
            // Resets the flag so CreateRegistered returns null on desktop until the next Register.
            HasRegistered = false;
        }
    }
}
