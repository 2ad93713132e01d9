/*
 * Holds the DeviceAdId and DeviceId strings of a device.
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
