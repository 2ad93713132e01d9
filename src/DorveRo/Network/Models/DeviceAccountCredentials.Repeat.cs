/*
 * Holds a device account's id and password as plain strings.
 */
namespace DorveRo.Network.Models
{
	public class DeviceAccountCredentials
	{
		public DeviceAccountCredentials()
		{
		}

		public string Id { get; set; }
		public string Password { get; set; }
	}
}
