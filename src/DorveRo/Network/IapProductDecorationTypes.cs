/*
 * Numbered decoration kinds for in-app products, with NONE at zero.
 */
namespace DorveRo.Network
{
	public enum IapProductDecorationTypes
	{
		NONE =0,
		MOST_POPULAR =1,
		BEST_VALUE =2,
		FIRST_PAYER_NONMON =3,
		FIRST_PAYER_LAPSEMON =4,
		BONUS_PURCHASE_SPIN = 5,
		DOUBLE_XP=6
	}
}
