/*
 * Lists the kinds of award a bonus can grant, including a Random kind.
 */
namespace DorveRo.Network
{
	public enum AwardType
	{
		Credits,
		Loyalty,
		Collectible,
		DoubleXP,
		Random
	}
}
