/*
 * Jackpot at one level: balance, minimum line bet, win events, disabled flag and its level number.
 */
namespace DorveRo.Network.Models
{
    public class MultiLevelJackpot
    {
        public decimal Balance { get; set; }

        public decimal MinLineBet { get; set; }

        public GameJackpotWinEvent[] WinEvents { get; set; }

        public bool Disabled { get; set; }

        public int Level { get; set; }
    }
}
