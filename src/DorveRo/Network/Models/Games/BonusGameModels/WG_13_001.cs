/*
 * Request and entry shapes for a wheel game, plus a CosmeticSupport shape; the request carries an
 * integer NumAdvance with the same Clear and Claim pair the pick games use.
 */
using Newtonsoft.Json;
using DorveRo.MyVegas.Mobile.Network.Models.Games.BonusModels;
using DorveRo.Network.Models;

namespace DorveRo.Network.Models.Games.BonusGameModels
{
	public static class WG_13_001
    {
        public class WheelGameRequestDTO
        {
            public int NumAdvance{ get; set; }
            public bool Clear{ get; set; }
            public decimal Claim{ get; set; }
        }

        public class WheelMiniGameEntryDTO
        {
			/// <summary>
			/// LineWagerBasis is an int here but a decimal in PG_13_003's entry, so moving a value
			/// from that one into this one needs an explicit cast.
			/// </summary>
			public int LineWagerBasis { get; set; }
            public Entry[] Future{ get; set; }
            public Entry[] Past{ get; set; }
            public int[] PossibleFrogSlotMultiplier{ get; set; }
			public decimal MoneyLeft{ get; set; }

            public class Entry
            {
                public int SI{ get; set; }
                public decimal[] W{ get; set; }
                public decimal[] MOR{ get; set; }
            }
        }

        public class CosmeticSupport
        {
            public decimal[][] IndexedPrimarySlices{ get; set; }
        }
    }
}
