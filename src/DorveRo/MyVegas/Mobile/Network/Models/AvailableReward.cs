/*
 * Holds one reward listing that Newtonsoft fills through private setters, and works out the state
 * of its corner banner from those fields. QuantityRemaining drives both the sold out and the low
 * stock state. The banner methods test the same conditions in the same order, so the color and the
 * text agree. If no condition holds, they log an error and return a white or empty fallback, so
 * IsShowingBanner is the check to make first.
 */
using Newtonsoft.Json;
using DorveRo.Network;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DorveRo.MyVegas.Mobile.Network.Models
{
	public class AvailableReward : IAvailableReward
	{
		/// <summary>
		/// Backing field, so that setting TypeId can also rebuild CategoryData.
		/// </summary>
		private int _TypeId;

		public AvailableReward()
		{
		}

		/// <summary>
		/// Not read from JSON and set only through the TypeId setter, so it stays null if the
		/// payload has no TypeId.
		/// </summary>
		[JsonIgnore]
		public RewardCategoryData CategoryData { get; private set; }

		[JsonProperty]
		public int Id { get; private set; }

		[JsonProperty]
		public int TypeId { get => _TypeId;
			// Also runs during deserialization, so each new type id gets a fresh
			// RewardCategoryData built from it.
			private set {
				_TypeId = value;
				CategoryData = new RewardCategoryData(_TypeId);
			} }

		[JsonProperty]
		public int PropertyId { get; private set; }

		[JsonProperty]
		public string Name { get; private set; }

		[JsonProperty]
		public string NameShort { get; private set; }

		[JsonProperty]
		public string PartnerName { get; private set; }

		[JsonProperty]
		public string PropertyName { get; private set; }

		[JsonProperty]
		public string ImageThumbUrl { get; private set; }

		[JsonProperty]
		public decimal Value { get; private set; }

		[JsonProperty]
		public bool Featured { get; private set; }

		[JsonProperty]
		public int? QuantityRemaining { get; private set; }

		[JsonProperty]
		public bool IsQuantityLimitedByDailyLimit { get; private set; }

		/// <summary>
		/// Lists the fields one per line, each indented by three spaces, between "Reward" and
		/// square brackets. Null values, such as a missing QuantityRemaining, print as blank
		/// entries.
		/// </summary>
		public override string ToString()
		{
			object[] elements = new object[] {
				Id,
				TypeId,
				PropertyId,
				Name,
				PartnerName,
				PropertyName,
				ImageThumbUrl,
				Value,
				Featured,
				QuantityRemaining,
				IsQuantityLimitedByDailyLimit
			};

			return string.Format("\nReward\n[\n{0}\n]\n", string.Join("\n", elements.Select(value => string.Format("   {0}", value)).ToArray()));
		}

		/// <summary>
		/// Low stock means 1 to 10 inclusive: 10 gives true and 11 gives false. 0 gives false
		/// because that case is sold out, and null is never low.
		/// </summary>
		public bool IsLowStock()
		{
			return QuantityRemaining != null && QuantityRemaining <= 10 && QuantityRemaining > 0;
		}

		public bool IsJalteRiaReward()
		{
			return TypeId == 7;
		}

		/// <summary>
		/// Only an explicit 0 counts, so a null quantity is not sold out.
		/// </summary>
		public bool IsSoldOut()
		{
			if (QuantityRemaining != null && QuantityRemaining == 0)
			{
				return true;
			}
			return false;
		}

		public string GetQuantityRemainingText()
		{
			string quantityRemainingText = string.Empty;
			// Uses the same 1 to 10 range as IsLowStock and returns the empty string outside it.
			// The quantity fills the {0} token, and the daily limit flag picks the "today" variant
			// of the text.
			if (QuantityRemaining != null && QuantityRemaining <= 10 && QuantityRemaining > 0)
			{
				Dictionary<string, string> localizationTokenReplacements = new Dictionary<string, string>();
				localizationTokenReplacements.Add("{0}", QuantityRemaining.ToString());

				if (IsQuantityLimitedByDailyLimit)
				{
					quantityRemainingText = Language.Get("REWARDS_REMAINING_QUANTITY_TODAY", localizationTokenReplacements);
				}
				else
				{
					quantityRemainingText = Language.Get("REWARDS_REMAINING_QUANTITY", localizationTokenReplacements);
				}
			}

			return quantityRemainingText;
		}

		public bool IsShowingBanner()
		{
			return this.IsSoldOut() || this.IsLowStock() || this.IsJalteRiaReward() || this.Featured;
		}

		/// <summary>
		/// Checks run in priority order: sold out, low stock, JalteRia, featured. A sold out
		/// featured reward gets the sold out color, which is the same as the low stock color.
		/// </summary>
		public Color GetBannerColor()
		{
			if (this.IsSoldOut())
			{
				return ColorUtils.ColorFromIntRgb(132, 3, 3);
			}

			if (this.IsLowStock())
			{
				return ColorUtils.ColorFromIntRgb(132, 3, 3);
			}

			if (this.IsJalteRiaReward())
			{
				return ColorUtils.ColorFromIntRgb(133, 20, 255);
			}

			if (this.Featured)
			{
				return ColorUtils.ColorFromIntRgb(0, 154, 227);
			}

			PSLog.LogError("AvailableReward::GetBannerColor() - Getting banner color even though banner will NOT show, should check with IsShowingBanner()!", true, false);
			return ColorUtils.ColorFromIntRgb(255, 255, 255);
		}

		/// <summary>
		/// Checks the same conditions as GetBannerColor in the same order. A sold out featured
		/// reward therefore reads as sold out, and a low stock one shows the remaining quantity
		/// text.
		/// </summary>
		public string GetBannerText()
		{
			if (this.IsSoldOut())
			{
				return Language.Get("REWARD_CORNER_BANNER_SOLD_OUT");
			}

			if (this.IsLowStock())
			{
				return this.GetQuantityRemainingText();
			}

			if (this.IsJalteRiaReward())
			{
				return Language.Get("REWARD_CORNER_BANNER_JALTERIA");
			}

			if (this.Featured)
			{
				return Language.Get("REWARD_CORNER_BANNER_FEATURED");
			}

			PSLog.LogError("AvailableReward::GetBannerColor() - Getting banner color even though banner will NOT show, should check with IsShowingBanner()!", true, false);
			return string.Empty;
		}
	}
}
