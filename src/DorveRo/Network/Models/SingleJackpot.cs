/*
 * Single jackpot: balance, minimum line bet, disabled flag and an array of win events.
 */
namespace DorveRo.Network.Models
{
    public class SingleJackpot
    {
        public decimal Balance { get; set; }

        public decimal MinLineBet { get; set; }

        public bool Disabled { get; set; }

        public GameJackpotWinEvent[] WinEvents { get; set; }
    }
}
