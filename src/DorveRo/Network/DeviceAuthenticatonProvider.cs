using DorveRo.Network.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using UnityEngine;

namespace DorveRo.Network
{
    /// <summary>
    /// Device authentication provider: registers an account for this device and signs requests
    /// with the credentials the server returned, which are kept in PlayerPrefs.
    /// </summary>
    public class DeviceAuthenticatonProvider : IAuthenticationProviderFactory, IAuthenticationProvider, IUserRegistrationProvider
    {
        private const string DeviceAccountIdKey = "DeviceAccountId";
        private const string DeviceAccountPasswordKey = "DeviceAccountPassword";

        /// <summary>
        /// The credentials of the device account; null until registered.
        /// </summary>
        private DeviceAccountCredentials credentials;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceAuthenticatonProvider"/> class.
        /// </summary>
        public DeviceAuthenticatonProvider()
        {
        }

        private DeviceAuthenticatonProvider(DeviceAccountCredentials credentials)
        {
            this.credentials = credentials;
        }

        /// <summary>
        /// Adds the authentication headers to the request; nothing before registration.
        /// </summary>
        /// <param name="headers">The request headers.</param>
        public void AddHeaders(IDictionary<string, string> headers)
        {
            if (credentials == null)
            {
                return;
            }

            // Id and password joined by ':' and base64 encoded, e.g. "Device aWQ6cHc=".
            string pair = string.Format("{0}:{1}", credentials.Id, credentials.Password);
            headers.Add("Authorization", string.Format("Device {0}", Convert.ToBase64String(Encoding.UTF8.GetBytes(pair))));
        }

        /// <summary>
        /// Creates an authentication provider from the saved credentials; null when none are saved.
        /// </summary>
        public IAuthenticationProvider CreateRegistered()
        {
            if (!PlayerPrefs.HasKey(DeviceAccountIdKey) || !PlayerPrefs.HasKey(DeviceAccountPasswordKey))
            {
                return null;
            }

            return new DeviceAuthenticatonProvider(new DeviceAccountCredentials()
            {
                Id = PlayerPrefs.GetString(DeviceAccountIdKey),
                Password = PlayerPrefs.GetString(DeviceAccountPasswordKey)
            });
        }

        /// <summary>
        /// Creates the registration provider for this authentication provider.
        /// </summary>
        public IUserRegistrationProvider CreateRegistrationProvider()
        {
            return new DeviceAuthenticatonProvider();
        }

        /// <summary>
        /// Registers a new device account with the provided user controller, then saves and uses
        /// its credentials.
        /// </summary>
        /// <returns>An enumerator for use as a coroutine.</returns>
        public IEnumerator Register(UsersController users, Action onComplete)
        {
            DeviceAccountId deviceAccountId = new DeviceAccountId() { DeviceId = SystemInfo.deviceUniqueIdentifier };

            return NetworkManager.Instance.PerformRequest(
                () => { return users.PutDeviceUser(deviceAccountId); },
                completedTransaction => {
                    credentials = (completedTransaction as Transaction<DeviceAccountCredentials>).Response;
                    PlayerPrefs.SetString(DeviceAccountIdKey, credentials.Id);
                    PlayerPrefs.SetString(DeviceAccountPasswordKey, credentials.Password);
                    PlayerPrefs.Save();
                    onComplete();
                },
                failedTransaction => { Trace.TraceWarning("Device registration failed."); return false; },
                false,
                true);
        }

        /// <summary>
        /// Clears out the credentials saved by registration, so the next connect registers anew.
        /// </summary>
        public static void ClearSavedCredentials()
        {
            PlayerPrefs.DeleteKey(DeviceAccountIdKey);
            PlayerPrefs.DeleteKey(DeviceAccountPasswordKey);
            PlayerPrefs.Save();
        }

        void IAuthenticationProvider.ClearSavedCredentials()
        {
            ClearSavedCredentials();
        }
    }
}
