/*
 * Receives progressive jackpot data as nested arrays and hands the first top-level entry to the
 * progressive controller. ProgressiveInternal holds active entries, each with per-reel row numbers
 * and the wins it can lead to. ProgressiveWon carries an optional jackpot amount and level arrays.
 */
using DorveRo.Network.Models;

namespace GameEngine2.ModelStrategies
{
	public class ProgressiveModelStrategy : AModelStrategy
	{
        #region AModelStrategy Overrides
        public ProgressiveInternal[] Progressive { get; set; }

        #endregion

        #region AModelStrategy implementation
        public override void processData() {
            // Entries past the first are ignored, and a null or empty array passes nothing to the
            // controller.
            if (Progressive != null && Progressive.Length > 0) {
                global::MetaControllers.GetInstance().ProgressiveController.setSpinResult(Progressive[0]);
            }
        }
        #endregion
	}

    public class ProgressiveInternal
    {
        #region AModelStrategy implementation
        public ProgressiveActive[] Active { get; set; }
        #endregion
    }

    public class ProgressiveActive
    {
        #region AModelStrategy implementation
        public int[][] PerReelRowNumbersContainingSymbols { get; set; }
        public ProgressiveWon[] OnWin { get; set; }
        #endregion
    }

    public class ProgressiveWon
    {
        #region AModelStrategy implementation
        public long? JackpotWinAmount { get; set; }
        public int[] PossibleLevel { get; set; }
        public int[] PossibleWinLevel { get; set; }
        #endregion
    }
}
