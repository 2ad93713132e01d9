/*
 * The full state of a bingo promotion: end date, type and promo setting, completion and draw
 * thresholds, minimum bet tier, award amounts, allowed games, card numbers, collected numbers and
 * hopper contents.
 */
using System.Collections.Generic;
using System;

namespace DorveRo.Network
{
	public interface IBingoState
	{
		DateTime EndDate { get; }
		string BingoType { get; }
		string PromoSetting { get; }

		int BingosToComplete { get; }
		int DrawThreshold { get; }
		int MinBetTier { get; }

		decimal EstimatedPremiumAward { get; }
		/// <summary>
		/// Nullable, unlike the estimate above, so there may be no awarded amount.
		/// </summary>
		decimal? PremiumAwardedAmount { get; }

		List<string> GamesWhiteList { get; }
		List<int> BingoCard { get; }
		List<int> CollectedNumbers { get; }
		List<int> HopperContent { get; }
	}
}
