/*
 * A per-spin slice of bingo state: the estimated premium award and the current hopper numbers.
 */
using System.Collections.Generic;
using DorveRo.Network;

namespace DorveRo.Network
{
	public interface IBingoPerSpinState
	{
		decimal EstimatedPremiumAward { get; }
		List<int> HopperContent { get; }
	}
}
