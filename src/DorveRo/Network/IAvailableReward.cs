/*
 * A read-only view of a reward offered for purchase. It holds ids, display names, value and
 * thumbnail, and has methods for sold-out state and an optional banner's color and text.
 */
using DorveRo.Network;

namespace DorveRo.Network
{
	public interface IAvailableReward
	{
		int Id { get; }

		int TypeId { get; }

		int PropertyId { get; }

		string Name { get; }

		string PartnerName { get; }

		string PropertyName { get; }

		decimal Value { get; }

		bool Featured { get; }

		bool IsSoldOut();

		string NameShort { get; }

		string ImageThumbUrl { get; }

		bool IsShowingBanner();

		UnityEngine.Color GetBannerColor();

		string GetBannerText();

		bool IsJalteRiaReward();
	}
}
