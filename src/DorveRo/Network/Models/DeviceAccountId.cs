/*
 * Holds the two string identifiers DeviceAdId and DeviceId, with no defaults or validation.
 */
using UnityEngine;

namespace DorveRo.Network.Models
{
    public class DeviceAccountId
    {
        public DeviceAccountId()
        {

        }

        public string DeviceAdId { get; set; }
        public string DeviceId { get; set; }
    }
}
