using DorveRo.Network.Models;
using System.Collections.Generic;
using UnityEngine;

namespace DorveRo.Network
{
    /// <summary>
    /// Tells which client platform and store this build runs on, and builds the device profile
    /// that is sent as headers with every request.
    /// </summary>
    public static class AuthenticationUtils
    {
        /// <summary>
        /// The client platform from the Unity runtime platform; the editors count as Unity.
        /// </summary>
        public static PlatformType ClientPlatform
        {
            get
            {
                switch (Application.platform)
                {
                    case RuntimePlatform.Android:
                        return PlatformType.Android;
                    case RuntimePlatform.IPhonePlayer:
                        return PlatformType.Ios;
                    case RuntimePlatform.WebGLPlayer:
                        return PlatformType.WebGL;
                    case RuntimePlatform.OSXWebPlayer:
                    case RuntimePlatform.WindowsWebPlayer:
                        return PlatformType.WebPlayer;
                    case RuntimePlatform.OSXPlayer:
                    case RuntimePlatform.WindowsPlayer:
                        return PlatformType.FacebookDesktop;
                    case RuntimePlatform.OSXEditor:
                    case RuntimePlatform.WindowsEditor:
                        return PlatformType.Unity;
                    default:
                        return PlatformType.Unknown;
                }
            }
        }

        /// <summary>
        /// True on the Facebook desktop client, where the player signs in with Facebook only.
        /// </summary>
        public static bool IsDesktopPlatform
        {
            get { return ClientPlatform == PlatformType.FacebookDesktop; }
        }

        /// <summary>
        /// The store that sells the purchases on this platform; None where there is no store.
        /// </summary>
        public static StoreType StoreType
        {
            get
            {
                switch (ClientPlatform)
                {
                    case PlatformType.Ios:
                        return StoreType.Apple;
                    case PlatformType.Android:
                        return StoreType.GooglePlay;
                    case PlatformType.Amazon:
                        return StoreType.Amazon;
                    case PlatformType.FacebookDesktop:
                    case PlatformType.WebGL:
                    case PlatformType.WebPlayer:
                        return StoreType.Facebook;
                    default:
                        return StoreType.None;
                }
            }
        }

        /// <summary>
        /// Builds the profile of this device and client version.
        /// </summary>
        public static DeviceProfile BuildDeviceProfile(string clientVersion)
        {
            return new DeviceProfile()
            {
                ClientVersion = clientVersion,
                Platform = ClientPlatform,
                DeviceModel = SystemInfo.deviceModel,
                OperatingSystem = SystemInfo.operatingSystem
            };
        }

        /// <summary>
        /// Adds the device profile as headers; a null profile (no version set yet) adds nothing.
        /// Existing headers are kept.
        /// </summary>
        public static void AddDeviceProfileHeaders(DeviceProfile deviceProfile, IDictionary<string, string> headers)
        {
            if (deviceProfile == null)
            {
                return;
            }

            AddHeader(headers, "X-Client-Version", deviceProfile.ClientVersion);
            AddHeader(headers, "X-Client-Platform", deviceProfile.Platform.ToString());
            AddHeader(headers, "X-Device-Model", deviceProfile.DeviceModel);
            AddHeader(headers, "X-Device-OS", deviceProfile.OperatingSystem);
        }

        private static void AddHeader(IDictionary<string, string> headers, string name, string value)
        {
            if (!headers.ContainsKey(name))
            {
                headers[name] = value;
            }
        }
    }
}
