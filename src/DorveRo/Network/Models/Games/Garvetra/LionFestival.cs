using DorveRo.Network;
using DorveRo.Network.Models;
using UnityEngine;

namespace DorveRo.Network.Models.Games.Garvetra
{
    /// <summary>
    /// Wire models for this title. Its types mirror ChinaMystery but are separate, so a change to
    /// one title does not reach the other.
    /// </summary>
    public static class LionFestival
    {
        public class LionFestivalCheat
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
        /// Same shape as ChinaMystery.ReelSpinDTO except it has no Progressive field.
        /// </summary>
        public class ReelSpinDTO
        {
            public Common Common { get; set; }
            public int[] ReelIndex { get; set; }
            public int[][] ReelsBySymbolIndex { get; set; }
            public int[] PLW { get; set; }
            public string[] WinThresholds { get; set; }
            public ReelSpinEventDTO[] ReelSpinEvents { get; set; }
            public BalanceOfFortuneAvailableDTO[] BalanceOfFortuneAvailable { get; set; }
        }

        /// <summary>
        /// sent when user performs a spin, to send the suppressed outcomes
        /// </summary>
        public class LionFestivalSpinRequest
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
        /// Client copy of one free-spin batch. NumRemainingFreeSpins counts down, while
        /// OriginalTotalFreeSpins keeps the awarded totals.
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
        /// Result of a Balance of Fortune claim. Amount is decimal, matching MoneyLeft.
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
        public class LionFestivalGameStateDTO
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
