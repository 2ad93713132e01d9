/*
 * Jackpot settings: percent bounds, a client change rate, a disabled flag and a list of per-game
 * jackpots.
 */
using System.Collections.Generic;

namespace DorveRo.Network.Models
{
    public class JackpotInfo
    {
        public decimal BoundHighPercent { get; set; }

        public decimal BoundLowPercent { get; set; }

        public decimal ClientChangeRate { get; set; }

        public bool Disabled { get; set; }

        public List<GameJackpot> GameJackpots { get; set; }
    }
}
