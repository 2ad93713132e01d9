/*
 * Gifting data: a token string paired with a credits value.
 */
namespace DorveRo.Network
{
	public interface IGiftingDataInfo
	{
		string GiftingToken { get; }

		decimal CreditsValue { get; }
	}
}
