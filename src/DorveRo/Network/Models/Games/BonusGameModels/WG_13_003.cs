/*
 * Request and entry shapes for a third wheel game; the entry holds future and past lists of one
 * Entry shape, and CosmeticSupport nests slices three arrays deep.
 */
using Newtonsoft.Json;
using DorveRo.MyVegas.Mobile.Network.Models.Games.BonusModels;
using DorveRo.Network.Models;

namespace DorveRo.Network.Models.Games.BonusGameModels
{
	public static class WG_13_003
    {
        public class WheelGameRequestDTO
        {
            public int NumAdvance { get; set; }
            public bool Clear { get; set; }
            public decimal Claim { get; set; }
        }

        public class WheelMiniGameEntryDTO
        {
			public Entry[] Future { get; set; }
            public Entry[] Past { get; set; }
            public decimal MoneyLeft { get; set; }
			/// <summary>
			/// WheelDisplayFactor is an int, whereas WG_13_002's ChipWheelFactor is a decimal.
			/// </summary>
			public int WheelDisplayFactor { get; set; }

            public class Entry
            {
                public int SI{ get; set; }
                public decimal[] WC{ get; set; }
            }
        }

        public class CosmeticSupport
        {
            public decimal[][][] IndexedWheelSlicesForOrderedWheels { get; set; }
        }
    }
}
