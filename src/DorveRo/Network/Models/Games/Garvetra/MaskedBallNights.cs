/*
 * Plain data shapes for another slot game: a cheat request, a free-spin package with its own spin
 * count and side wager, the spin result with symbol remaps, a spin request, and the game state
 * with free-spin entries and initial remaps. No class holds logic, so every field is set by the
 * serializer or the caller.
 */
using DorveRo.Network;
using DorveRo.Network.Models;
using UnityEngine;

namespace DorveRo.Network.Models.Games.Garvetra
{
    public static class MaskedBallNights
    {
        public class MaskedBallNightsCheat
        {
            public string CheatType { get; set; }
        }
        
        /// <summary>
        /// This game declares its own package type with NumFreeSpins and EffectiveSideWager;
        /// ReelSpinEventDTO below refers to this one, not to the TypicalDTO type.
        /// </summary>
        public class FreeSpinPackageDTO
        {
            public int NumFreeSpins { get; set; }
            public int[] SampleCompliantFreeSpinWagers { get; set; }
            public int RequiredWager { get; set; }
            public int EffectiveSideWager { get; set; }
        }
        
        public class ReelSpinEventDTO
        {
            public FreeSpinPackageDTO[] FreeSpinsTriggeredInstant { get; set; }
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
            public int[] PLW { get; set; }
            public ScatterPayWinDTO[] PossibleScatterPayWin { get; set; }
            public string[] WinThresholds { get; set; }
            public ReelSpinEventDTO[] ReelSpinEvents { get; set; }
            /// <summary>
            /// SymbolRemaps arrives with each spin, while the game state carries
            /// InitialRestSymbolRemaps instead.
            /// </summary>
            public int[][] SymbolRemaps { get; set; }
        }
        
        /// <summary>
        /// Unlike SlotsModels.SpinRequest, CLP is int[] here, there is an extra SW field, and there
        /// is no ToJson, so serialization is left to the caller.
        /// </summary>
        public class MBNSpinRequest
        {
            /// <summary>
            /// suppressed outcomes
            /// </summary>
            public int[] SO { get; set; }
            /// <summary>
            /// client losses percentage
            /// </summary>
            public int[] CLP { get; set; }
            /// <summary>
            ///  free spin random threshold
            /// </summary>
            public int[] FSRT { get; set; }
            /// <summary>
            /// sample spin wager
            /// </summary>
            public int SW { get; set; }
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
            /// <summary>
            /// Each free-spin entry holds its own EffectiveSideWager next to RequiredWager.
            /// </summary>
            public int EffectiveSideWager { get; set; }
            public int AmountWonInBatchSoFar { get; set; }
        }

        public class MBNGameStateDTO
        {
            public Common Common { get; set; }
            public string[] SymbolsAtIndexPosition { get; set; }
            public int[] ValidPaylineWagers { get; set; }
            public int[][] ReelsBySymbolIndex { get; set; }
            public int[][] InitialRestSymbolRemaps { get; set; }
            public ClientFreeSpinState[] FreeSpinState { get; set; }
            public Tiberius.WinCelebrationThresholdData WinCelebrationThresholds { get; set; }
        }
    }
}
