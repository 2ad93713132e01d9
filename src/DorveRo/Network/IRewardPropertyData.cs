/*
 * Identifies a property by id and gives URLs for its property image and its logo.
 */
namespace DorveRo.Network
{
	public interface IRewardPropertyData
	{
		int Id { get; }

		string PropertyImageUrl { get; }

		string LogoImageUrl { get; }
	}
}
