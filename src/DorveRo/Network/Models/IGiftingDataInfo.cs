
namespace DorveRo.Network.Models
{
	/// <summary>
	/// Same shape as the IGiftingDataInfo in DorveRo.Network, but in the Models namespace.
	/// </summary>
	public interface IGiftingDataInfo
	{
		string GiftingToken { get; }

		decimal CreditsValue { get; }
	}
}
