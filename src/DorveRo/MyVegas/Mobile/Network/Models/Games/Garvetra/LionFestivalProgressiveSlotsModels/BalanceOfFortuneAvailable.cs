/*
 * One Balance of Fortune entry read from a dictionary in one of two shapes, chosen by recovery:
 * offer fields (BScreen, MinChips, MaxChips) or recovery fields (BasisFreeSpinCount, MoneyLeft).
 * Fields from the other shape stay at their defaults, so a recovery entry reports BScreen as false
 * and MinChips as zero.
 */
using DorveRo.Network;
using DorveRo.Network.Models;
using System.Collections.Generic;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.LionFestivalProgressiveSlotsModels
{
    public class BalanceOfFortuneAvailable
    {
        public BalanceOfFortuneAvailable() {}

        public BalanceOfFortuneAvailable (IDictionary<string, object> dictionary, bool recovery)
        {
            if (!recovery)
            {
                BScreen     = dictionary.GetBool("BScreen");
			    MinChips    = dictionary.GetLong("MinChips");
			    MaxChips    = dictionary.GetLong("MaxChips");
            }
            else
            {
                BasisFreeSpinCount = dictionary.GetInt("BasisFreeSpinCount");
			    MoneyLeft = dictionary.GetDecimal("MoneyLeft");
            }
               
        }

        public long     MinChips            { get; private set; }
        public long     MaxChips            { get; private set; }
        public bool     BScreen             { get; private set; }

        // Recovery
        public int      BasisFreeSpinCount  { get; private set; }
        public decimal  MoneyLeft           { get; private set; }
    }
}
