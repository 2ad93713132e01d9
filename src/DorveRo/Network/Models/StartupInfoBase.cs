/*
 * Base startup payload: the access token becomes the request token, the nullable interval goes to
 * the heartbeat manager, and SendDeviceInfo true triggers a device-info upload.
 */
using UnityEngine;

namespace DorveRo.Network.Models
{
    public class StartupInfoBase
    {
        public StartupInfoBase()
        {

        }

        public string AccessToken { get; set; }

        public int? HeartbeatIntervalSeconds { get; set; }

        public bool? SendDeviceInfo { get; set; }
    }
}
