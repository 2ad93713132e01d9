/*
 * Carries a free-spin state payload and writes selected parts of it into the shared writable game
 * model. processData stores the batch win, the required wager and the effective side wager when
 * they are present. It also adds the returned spin count onto a running FreeSpinsTotal kept in the
 * model, so totals build up across calls. The returnedFreeSpins property chooses which spin count
 * is added.
 */
using DorveRo.Network.Models;

namespace GameEngine2.ModelStrategies
{
	public class FreeSpinStateModelStrategy : AModelStrategy
	{
        protected override eOverwriteType overwriteType {
            get {
                return eOverwriteType.ReplaceExisting;
            }
        }

        public long? AmountWonInBatchSoFar { get; set; }
        public int? NumRemainingFreeSpins { get; set; }
        public int[] OriginalTotalFreeSpins { get; set; }
        public long? RequiredWager { get; set; }
        public long? EffectiveSideWager { get; set; }
        public long[] SampleCompliantFreeSpinWagers { get; set; }
        public int? NumFreeSpins { get; set; }
        public string Selection { get; set; }
        public string SymbolConsideredWild { get; set; }

        /// <summary>
        /// Prefers NumRemainingFreeSpins and falls back to NumFreeSpins, so it is null only when
        /// both are null; for example, remaining 3 and free 10 gives 3.
        /// </summary>
        public int? returnedFreeSpins {
            get {
                return NumRemainingFreeSpins != null ? NumRemainingFreeSpins : NumFreeSpins;
            }
            private set {
            }
        }

        public override void processData() {
            // Each nullable value is written only when the payload carried it, so an earlier value
            // in the model stays otherwise.
            if (AmountWonInBatchSoFar != null) {
                GE2GameManager.GetInstance().GameModel.writableModel.SetTypedElement<long>("FreeSpinTotalWinAmount", (long)AmountWonInBatchSoFar);
            }

            // The stored total defaults to 0 when absent. With a stored 5 and returnedFreeSpins of
            // 3, the model ends at 8; processing the same payload twice adds it twice.
            int freeSpinsTotal = GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<int>("FreeSpinsTotal", 0);
            if (returnedFreeSpins != null) {
                freeSpinsTotal += (int)returnedFreeSpins;
                GE2GameManager.GetInstance().GameModel.writableModel.SetTypedElement<int>("FreeSpinsTotal", freeSpinsTotal);
            }

            if (RequiredWager != null) {
                GE2GameManager.GetInstance().GameModel.writableModel.SetTypedElement<long>("RequiredWager", (long)RequiredWager);
            }

            if (EffectiveSideWager != null) {
                GE2GameManager.GetInstance().GameModel.writableModel.SetTypedElement<long>("EffectiveSideWager", (long)EffectiveSideWager);
            }
        }
	}
}
