using DorveRo.Network;
using DorveRo.Network.Models;
using UnityEngine;

namespace DorveRo.Network.Models.Games
{
    /// <summary>
    /// Request payload for one payline.
    /// </summary>
    public class PaylineWager
    {
        public int PaylineIndex { get; set; }

        // Wager Per Payline, NOT WAGER PER BET!!!!!
        public int Wager { get; set; }

        public string CurrencyType { get; set; }
    }
}
