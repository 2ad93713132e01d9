/*
 * Request and entry shapes for a third pick game; the entry splits into future and past entries,
 * where each past entry adds an integer PID to the same two arrays.
 */
using Newtonsoft.Json;
using DorveRo.MyVegas.Mobile.Network.Models.Games.BonusModels;
using DorveRo.Network.Models;

namespace DorveRo.Network.Models.Games.BonusGameModels
{
	public static class PG_13_003
    {
        public class PickGameRequestDTO
        {
            public int[] Picks { get; set; }
            public bool Clear { get; set; }
            public decimal Claim { get; set; }
        }

        public class PickMiniGameEntryDTO
        {
            public decimal LineWagerBasis { get; set; }
            public FutureEntry[] Future { get; set; }
            public PastEntry[] Past { get; set; }
            /// <summary>
            /// Integer grids, unlike the decimal money fields around them.
            /// </summary>
            public int[][] SuperCollects { get; set; }
            public int[][] PostJailReveals { get; set; }
            public decimal MoneyLeft{ get; set; }

            /// <summary>
            /// FutureEntry is sealed while PastEntry is not, so only PastEntry can be extended.
            /// </summary>
            public sealed class FutureEntry
            {
                public int[] CH{ get; set; }
                public bool[] CO{ get; set; }
            }

            public class PastEntry
            {
                public int PID{ get; set; }
                public int[] CH{ get; set; }
                public bool[] CO{ get; set; }
            }
        }
    }
}
