
/*
 * Tells phone devices apart from tablet devices.
 */
namespace DorveRo.Network.Models
{
	public enum DeviceType
	{
		Phone,
		Tablet
	}
}
