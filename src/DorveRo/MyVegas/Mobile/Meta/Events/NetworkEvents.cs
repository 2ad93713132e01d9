/*
 * Holds a single string key for a network event.
 */
namespace DorveRo.MyVegas.Mobile.Meta.Events
{
	public class NetworkEvents
	{
		public const string serverLogOutAfterFB = "ServerLogOutAfterFB";
	}
}
