/*
 * Plain DTO shapes for game server payloads, grouped in two static classes. Tiberius holds spin,
 * bonus-result and game-state messages and takes the wheel, pick and wheel-cosmetic bonus types as
 * generic parameters, so one set of shapes serves games with different bonus data. TypicalDTO
 * holds the free-spin package, free-spin state and progressive jackpot shapes that the Tiberius
 * types reference.
 */
using DorveRo.Network;

namespace DorveRo.Network.Models.Games
{
    public static class Tiberius
    {
        public class BonusGameResultDTO
        {
            public Common Common { get; set; }
        }

        /// <summary>
        /// Wheel and Pick flow through to each ReelSpinEventDTO, so both must match the types used
        /// in the game's events.
        /// </summary>
        public class ReelSpinDTO<Wheel, Pick>
        {
            public Common Common { get; set; }
            public int[] ReelIndex { get; set; }
            public int[][] ReelsBySymbolIndex { get; set; }
            /// <summary>
            /// PLW is an int array; the State model keeps its valid wagers as long values.
            /// </summary>
            public int[] PLW { get; set; }

            public ReelSpinEventDTO<Wheel, Pick>[] ReelSpinEvents { get; set; }

            public TypicalDTO.ProgressiveDTO[] Progressive { get; set; }
        }

        public class ReelSpinEventDTO<Wheel, Pick>
        {
            public int[] AccumulatedSymbols { get; set; }
            public TypicalDTO.FreeSpinPackageDTO[] FreeSpinsTriggeredFromAccumulated { get; set; }
            public TypicalDTO.FreeSpinPackageDTO[] FreeSpinsTriggeredInstant { get; set; }
            /// <summary>
            /// These two bonus lists are public fields, while every other member of this DTO is a
            /// property.
            /// </summary>
            public Wheel[] WheelBonusTriggered;
            public Pick[] PickBonusTriggered;
        }

        public class GameStateDTO<Wheel, Pick, WheelCosmetic>
        {
            public Common Common { get; set; }
            public string[] SymbolsAtIndexPosition { get; set; }
            /// <summary>
            /// Int here, while the slots State model holds valid payline wagers as long values.
            /// </summary>
            public int[] ValidPaylineWagers { get; set; }
            public int[][] ReelsBySymbolIndex { get; set; }
            public int FreeSpinAccumulatorSymbols { get; set; }
            public TypicalDTO.ClientFreeSpinState[] FreeSpinState { get; set; }
            public Wheel[] WheelBonusInProgress { get; set; }
            public Pick[] PickBonusInProgress { get; set; }
            public WheelCosmetic WheelCosmeticSupport { get; set; }
            public WinCelebrationThresholdData WinCelebrationThresholds { get; set; }
        }
        
        /// <summary>
        /// Each entry pairs an integer Max with a Level string.
        /// </summary>
        public class WinCelebrationThresholdData
        {
            public Entry[] Entries { get; set; }
            
            public class Entry
            {
                public int Max { get; set; }
                public string Level { get; set; }
            }
        }
    }

    public static class TypicalDTO
    {
        public class FreeSpinPackageDTO
        {
            public int NumFreeSpins { get; set; }
            public int[] SampleCompliantFreeSpinWagers { get; set; }
            public int RequiredWager { get; set; }
        }
        
        public class ClientFreeSpinState
        {
            /// <summary>
            /// An array, while the remaining count and the required wager are single ints.
            /// </summary>
            public int[] OriginalTotalFreeSpins { get; set; }
            public int NumRemainingFreeSpins { get; set; }
            public int RequiredWager { get; set; }
            public int[] SampleCompliantFreeSpinWagers { get; set; }
			/// <summary>
			/// Amount won so far in the current batch, kept as an int.
			/// </summary>
			public int AmountWonInBatchSoFar { get; set; }

		}
        
        public class ProgressiveDTO
        {
            public ProgressiveActiveDTO[] Active { get; set; }
        }
        
        public class ProgressiveActiveDTO
        {
            /// <summary>
            /// Jagged array: one inner array of row numbers per reel.
            /// </summary>
            public int[][] PerReelRowNumbersContainingSymbols { get; set; }
            public ProgressiveWinDTO[] OnWin { get; set; }
        }

        public class ProgressiveWinDTO
        {
            /// <summary>
            /// Decimal, unlike the int wager and count fields in this file.
            /// </summary>
            public decimal JackpotWinAmount { get; set; }
        }
    }
}
