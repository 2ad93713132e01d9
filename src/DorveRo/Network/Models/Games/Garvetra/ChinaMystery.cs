using DorveRo.Network;
using DorveRo.Network.Models;
using UnityEngine;

namespace DorveRo.Network.Models.Games.Garvetra
{
    /// <summary>
    /// Wire models for this title. The static class only groups the nested DTOs so their names can
    /// repeat in other titles.
    /// </summary>
    public static class ChinaMystery
    {
        public class ChinaMysteryCheat
        {
            public string CheatType { get; set; }
        }

        /// <summary>
        /// FreeSpinsTriggeredInstant holds the free-spin packages awarded by this spin event.
        /// </summary>
        public class ReelSpinEventDTO
        {
            public FreeSpinPackageDTO[] FreeSpinsTriggeredInstant { get; set; }
        }

        /// <summary>
        /// One spin result as sent by the server. Unlike LotusLand it carries Progressive entries
        /// and BalanceOfFortuneAvailable offers.
        /// </summary>
        public class ReelSpinDTO
        {
            public Common Common { get; set; }
            public int[] ReelIndex { get; set; }
            public int[][] ReelsBySymbolIndex { get; set; }
            /// <summary>
            /// PLW is kept in its raw wire form here; SpinResult.DeserializePLW reads it as groups
            /// of three with the payout second.
            /// </summary>
            public int[] PLW { get; set; }
            public string[] WinThresholds { get; set; }
            public ReelSpinEventDTO[] ReelSpinEvents { get; set; }
            public TypicalDTO.ProgressiveDTO[] Progressive { get; set; }
            public BalanceOfFortuneAvailableDTO[] BalanceOfFortuneAvailable { get; set; }
        }

        /// <summary>
        /// MinChips and MaxChips bound the chips offered for a Balance of Fortune pick.
        /// </summary>
        public class BalanceOfFortuneAvailableDTO
        {
            public bool BScreen { get; set; }
            public int MinChips { get; set; }
            public int MaxChips { get; set; }
        }

        /// <summary>
        /// PaylineIndexToNumFreeSpins is jagged, so each row may have its own length.
        /// </summary>
        public class FreeSpinPackageDTO
        {
            public int[][] PaylineIndexToNumFreeSpins { get; set; }
            public int[] SampleCompliantFreeSpinWagers { get; set; }
            public int RequiredWager { get; set; }
            public BalanceOfFortuneAvailableDTO[] BalanceOfFortuneAvailable { get; set; }
        }

        /// <summary>
        /// has the counts for the available chips to be picked (based on # of spins).
        /// BScreen games sends this with 2 random values but after that is no longer sent.
        /// </summary>
        public class BalanceOfFortuneState
        {
            /// <summary>
            /// represents the # of free spins for the package
            /// </summary>
            public int BasisFreeSpinCount { get; set; }

            /// <summary>
            /// represents the value of chips
            /// </summary>
            public decimal MoneyLeft { get; set; }
        }

        /// <summary>
        /// Client copy of one free-spin batch. AmountWonInBatchSoFar is an int here, while
        /// SuperFreeSpinState uses long.
        /// </summary>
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
            public BalanceOfFortuneAvailableDTO[] BalanceOfFortuneAvailable { get; set; }
        }

        /// <summary>
        /// Amount is decimal, matching MoneyLeft in BalanceOfFortuneState.
        /// </summary>
        public class BalanceOfFortuneClaimResult
        {
            public Common Common { get; set; }
            public decimal Amount { get; set; }
        }

        /// <summary>
        /// Full game state for restoring the title. FreeSpinState and BalanceOfFortuneState are
        /// arrays, so several packages may be pending at once.
        /// </summary>
        public class ChinaMysteryGameStateDTO
        {
            public Common Common { get; set; }
            public string[] SymbolsAtIndexPosition { get; set; }
            public int[] ValidPaylineWagers { get; set; }
            public int[][] ReelsBySymbolIndex { get; set; }
            public ClientFreeSpinState[] FreeSpinState { get; set; }
            public BalanceOfFortuneState[] BalanceOfFortuneState { get; set; }
            /// <summary>
            /// Free-spin count that gates Balance of Fortune for this title.
            /// </summary>
            public int BalanceOfFortuneFreeSpinMinimum { get; set; }
            public Tiberius.WinCelebrationThresholdData WinCelebrationThresholds { get; set; }
        }
    }
}
