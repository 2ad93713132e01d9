/*
 * Shapes the JSON for one slot game in three spin modes, paid, respin and free, plus its full game
 * state. Each spin result carries Common, a PLW array, per-mode event lists and progressive
 * entries; paid-mode events can trigger both free spins and respins, respin events only respins,
 * and free-mode events only more free spins. GameStateDTO gathers the reel layout, valid wagers
 * and any free spin and respin state.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using Newtonsoft.Json;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
namespace DorveRo.Network.Models.Games
{
    public static class JBSTurbo
    {
        public class JackStatusDTO
        {
            /// <summary>
            /// Indices are bytes, so JSON values outside 0 to 255 fail to deserialize.
            /// </summary>
            public byte ReelIndex{ get; set; }
            public byte RowIndex{ get; set; }
        }

        public class RespinModeTriggerDTO 
        {
            public JackStatusDTO LeftMost { get; set; }
            public JackStatusDTO[] Others { get; set; }
        }

        public class RespinModeStateDTO
        {
            public int [] EmptyLocked { get; set; }

            public JackStatusDTO LeftMost { get; set; }
            public JackStatusDTO [] Others { get; set; }
        }

        public class ClientFreeSpinStateDTO 
        {
            /// <summary>
            /// This expresses the total number of free spins originally awarded, with newly awarded spins unshifted to the left side of the array.
            /// Think of it like a total payout. Used to array to represent cost calculations currently.
            /// </summary>
            /// <value>The original total free spins.</value>
            public Int32[] OriginalTotalFreeSpins { get; set; }
            public Int32 NumRemainingFreeSpins { get; set; }
            /// <summary>
            /// RequiredWager and AmountWonInBatchSoFar are Int32 here, while FreeSpinState holds
            /// them as long, so amounts above 2,147,483,647 cannot pass through this shape.
            /// </summary>
            public Int32 RequiredWager { get; set; }
            public Int32[] SampleCompliantFreeSpinWagers { get; set; }
            public Int32 AmountWonInBatchSoFar { get; set; }
        }

        public class FreeSpinPackageDTO
        {
            public Int32 NumFreeSpins { get; set; }
            public Int32[] SampleCompliantFreeSpinWagers { get; set; }
            public Int32 RequiredWager { get; set; }
            /// <summary>
            /// Unlike FreeSpinPackage, this package lists IndicatorReels and has no row or payline
            /// fields.
            /// </summary>
            public Int32[] IndicatorReels { get; set; }
        }

        public class ReelSpinEventDTO_Paid
        {
			public FreeSpinPackageDTO[] FreeSpinsTriggerInstant{ get; set; }
			public RespinModeTriggerDTO[] RespinTriggerInstant{ get; set; }
        }

        public class ReelSpinDTO_Paid
        {
			public Common Common{ get; set; }
			public Int32[] ReelIndex{ get; set; }
            public Int32[][] SpinResultPaddingBefore{ get; set; }
            public Int32[][] ReelsBySymbolIndex{ get; set; }
            public Int32[][] SpinResultPaddingAfter{ get; set; }

            public Int32[] PLW { get; set; }
            public ReelSpinEventDTO_Paid[] ReelSpinEvents{ get; set; }
            public TypicalDTO.ProgressiveDTO[] Progressive { get; set; }
        }

		public class ReelSpinEventDTO_Respin
		{
			public RespinModeTriggerDTO[] RespinTriggerInstant{ get; set; }
		}			

        public class ReelSpinDTO_Respin
        {
			public Common Common{ get; set; }

			/// <summary>
			/// Each P-prefixed array has one more level of nesting than its paid-mode counterpart,
			/// so the outer level groups several copies of the paid-mode layout.
			/// </summary>
			public Int32[][] PReelIndex{ get; set; }
			public Int32[][][] PSpinResultPaddingBefore{ get; set; }
			public Int32[][][] PReelsBySymbolIndex{ get; set; }
			public Int32[][][] PSpinResultPaddingAfter{ get; set; }

			public Int32 ReelIndexOfRisingJack{ get; set; }

            public Int32[] PLW { get; set; }
			public ReelSpinEventDTO_Respin[] ReelSpinEvents{ get; set; }
            public TypicalDTO.ProgressiveDTO[] Progressive { get; set; }
        }

		public class ReelSpinEventDTO_Free
		{
			public FreeSpinPackageDTO[] FreeSpinsTriggerInstant{ get; set; }
		}			

        public class ReelSpinDTO_Free
        {
			public Common Common{ get; set; }
            
			public Int32[] ReelIndex{ get; set; }
            public Int32[][] SpinResultPaddingBefore{ get; set; }
            /// <summary>
            /// Free spins report the underlying symbols plus a per-reel list of row indices, in
            /// place of the ReelsBySymbolIndex used by the paid mode and the game state.
            /// </summary>
            public Int32[][] ReelsBySymbolIndexUnderlying{ get; set; }
            public Int32[][] SpinResultPaddingAfter{ get; set; }
            
			public Int32[][] PerReelRowIndicesForOverlay{ get; set; }


            public Int32[] PLW { get; set; }
			public ReelSpinEventDTO_Free[] ReelSpinEvents{ get; set; }
            public TypicalDTO.ProgressiveDTO[] Progressive { get; set; }
        }

        public class GameStateDTO
        {
			public Common Common{ get; set; }
            public String[] SymbolsAtIndexPosition { get; set; }
            
			/// <summary>
			/// Maps each string key to an array of strings; Newtonsoft fills the interface with a
			/// Dictionary, so keys are case-sensitive.
			/// </summary>
			public IDictionary<String,String[]> BaseTallSymbolToComponents{ get; set; }
            
			public Int32[] ValidPaylineWagers{ get; set; }
			public Int32[][] SpinResultPaddingBefore{ get; set; }
			public Int32[][] ReelsBySymbolIndex { get; set; }
            public Int32[][] SpinResultPaddingAfter{ get; set; }
			
            /// <summary>
            /// Free spin and respin state arrive as arrays rather than single objects.
            /// </summary>
            public ClientFreeSpinStateDTO[] FreeSpinState{ get; set; }

			public RespinModeStateDTO[] RespinModeState{ get; set; }

			/// <summary>
			/// Thresholds use the Tiberius type, not the CelebrationThreshHolds class of the slots
			/// models.
			/// </summary>
			public Tiberius.WinCelebrationThresholdData WinCelebrationThresholds{ get; set; }
        }
    }
}
