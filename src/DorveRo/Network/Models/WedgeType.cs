/*
 * The payout kinds a wheel wedge can have: credits or loyalty.
 */
namespace DorveRo.Network.Models
{
	public enum WedgeType
	{
		Credits,
		Loyalty
	}
}
