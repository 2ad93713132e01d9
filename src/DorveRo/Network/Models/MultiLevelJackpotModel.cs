/*
 * Per-game jackpot with a balance, a minimum line bet, a disabled flag and win events. Each win
 * event holds an optional app-scoped Facebook id, an amount won and an EpochTimeM value.
 */
using System.Collections.Generic;

namespace DorveRo.Network.Models
{
    public class GameJackpot
    {
        public string GameId { get; set; }

        public decimal Balance { get; set; }

        public bool Disabled { get; set; }

        public decimal MinLineBet { get; set; }

        public List<GameJackpotWinEvent> WinEvents { get; set; }
    }

    public class GameJackpotWinEvent
    {
        public long? FacebookAppScopedId { get; set; }

        public decimal AmountWon { get; set; }

        public ulong EpochTimeM { get; set; }
    }
}
