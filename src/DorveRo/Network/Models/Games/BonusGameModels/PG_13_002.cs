/*
 * Request and entry shapes for another pick game; with no attributes on the members, the property
 * names themselves are the JSON keys, so renaming one changes the wire format.
 */
using Newtonsoft.Json;
using DorveRo.MyVegas.Mobile.Network.Models.Games.BonusModels;
using DorveRo.Network.Models;

namespace DorveRo.Network.Models.Games.BonusGameModels
{
	public static class PG_13_002
    {
        public class PickGameRequestDTO
        {
            public int[] Picks{ get; set; }
            public bool Clear{ get; set; }
            public decimal Claim{ get; set; }
        }

        public class PickMiniGameEntryDTO
        {
			public decimal[][] ChipPicksFuture{ get; set; }
            public decimal[][] ChipPicksWinHistory{ get; set; }
            public decimal[][] ChipPicksUnpicked{ get; set; }
			public decimal MoneyLeft{ get; set; }
        }
    }
}
