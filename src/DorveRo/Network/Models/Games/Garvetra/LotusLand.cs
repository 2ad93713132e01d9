/*
 * Plain data shapes for one slot game's messages: a cheat request, the spin result with its
 * reel-spin events, and the game state with free-spin state entries. The classes hold no logic;
 * all values are set by whatever serializer or caller fills them.
 */
using DorveRo.Network;
using DorveRo.Network.Models;
using UnityEngine;

namespace DorveRo.Network.Models.Games.Garvetra
{
    public static class LotusLand
    {
        public class LotusLandCheat
        {
            public string CheatType { get; set; }
        }

        public class ReelSpinEventDTO
        {
            /// <summary>
            /// Uses the shared TypicalDTO package type rather than one declared here.
            /// </summary>
            public TypicalDTO.FreeSpinPackageDTO[] FreeSpinsTriggeredInstant { get; set; }
        }

        public class ScatterPayWinDTO
        {
            public int Chips { get; set; }
            public int[][] ReelRowsContributing { get; set; }
        }

        public class ReelSpinDTO
        {
            public Common Common { get; set; }
            public int[] ReelIndex { get; set; }
            public int[][] ReelsBySymbolIndex { get; set; }
            /// <summary>
            /// Multipliers are kept as raw integers: the spin result carries a jagged set, while
            /// ClientFreeSpinState carries one flat InitialPerReelMultipliers array.
            /// </summary>
            public int[][] PossiblePerReelMultipliers { get; set; }
            public int[] PLW { get; set; }
            public ScatterPayWinDTO[] PossibleScatterPayWin { get; set; }
            public string[] WinThresholds { get; set; }
            public ReelSpinEventDTO[] ReelSpinEvents { get; set; }
        }

        public class ClientFreeSpinState
        {
            /// <summary>
            /// this is here because we need to keep the original entries for their values
            ///  and since when we go to non triggering base games, we actually perform freespins
            /// </summary>
            public int[] OriginalTotalFreeSpins { get; set; }
            public int NumRemainingFreeSpins { get; set; }
            public int RequiredWager { get; set; }
            public int[] SampleCompliantFreeSpinWagers { get; set; }
            public int AmountWonInBatchSoFar { get; set; }
            public int[] InitialPerReelMultipliers { get; set; }
        }

        public class LotusLandGameStateDTO
        {
            public Common Common { get; set; }
            public string[] SymbolsAtIndexPosition { get; set; }
            public int[] ValidPaylineWagers { get; set; }
            public int[][] ReelsBySymbolIndex { get; set; }
            /// <summary>
            /// An array, so the state may carry several free-spin entries or none.
            /// </summary>
            public ClientFreeSpinState[] FreeSpinState { get; set; }
            public Tiberius.WinCelebrationThresholdData WinCelebrationThresholds { get; set; }
        }
    }
}
