/*
 * Request, entry and cosmetic shapes for a two-wheel game; unlike its static siblings this
 * container is an instantiable class, though its only constructor sets nothing.
 */
using Newtonsoft.Json;
using DorveRo.MyVegas.Mobile.Network.Models.Games.BonusModels;
using DorveRo.Network.Models;

namespace DorveRo.Network.Models.Games.BonusGameModels
{
	public class WG_13_002
    {
        public WG_13_002()
        {
        }

        public class WheelGameRequestDTO
        {
            public bool JustShowedChip{ get; set; }
            public bool JustShowedMultiplier{ get; set; }
            public bool Clear{ get; set; }
            public decimal Claim{ get; set; }
        }

        public class WheelMiniGameEntryDTO
        {
            public decimal ChipWheelFactor { get; set; }
            /// <summary>
            /// Both wheels share the nested Entry shape, each a single object rather than an array
            /// as in the other wheel games.
            /// </summary>
            public Entry ChipWheel{ get; set; }
            public Entry MultWheel{ get; set; }
			public decimal MoneyLeft{ get; set; }
            public decimal[] ChipWheelSlices { get; set; }
            public decimal[] MultiplierWheelSlices { get; set; }

            public class Entry
            {
                public int SI{ get; set; }
                public int N{ get; set; }
                public bool SH{ get; set; }

            } 
            
        }

        public class CosmeticSupport
        {
            /// <summary>
            /// Chip slices are integers here while the entry's ChipWheelSlices are decimals.
            /// </summary>
            public int[] WheelSlicesChipWheel { get; set; }
            public decimal[] WheelSlicesMultiplierWheel { get; set; }
        }
    }
}
