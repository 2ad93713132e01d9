
/*
 * Breaks down a bonus wheel spin. It gives the base spin result, the days-in-a-row and VIP-level
 * parts each with their factor and value, and a total bonus.
 */
namespace DorveRo.Network
{
	public interface IBonusWheelResult
	{
		string SpinResultType { get; }

		decimal SpinResultsValue { get; }

		int DaysInARow { get; }

		decimal DaysInARowMultiplier { get; }

		decimal DaysInARowValue { get; }

		int VIPBonusLevel	{ get; }

		decimal VIPBonusPercentAdd { get; }

		decimal VIPBonusValue { get; }

		decimal TotalBonus { get; }
	}
}
