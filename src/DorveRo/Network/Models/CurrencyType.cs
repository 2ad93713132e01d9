/*
 * The currency kinds the models track, from credits to tokens.
 */
namespace DorveRo.Network.Models
{
	public enum CurrencyType
	{
		Credits,
		Experience,
		Loyalty,
		Premium,
		Token
	}
}
