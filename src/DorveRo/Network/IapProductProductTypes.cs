/*
 * In-app product types with explicit codes. No member is zero, so a default-initialized value
 * matches no named type.
 */
namespace DorveRo.Network
{
	public enum IapProductProductTypes
	{
		CREDITS=1,
		CHALLENGE_SKIP=2,
		STARTER_PACK=3,
		OFFER=4,	
		UNKNOWN=99
	}
}
