/*
 * Copies the nudge model's symbol indices above and below the reels into the spin model's result
 * padding before and after. Both models are looked up by configurable names, and nothing changes
 * if either is missing.
 */
using UnityEngine;
using GameEngine2.ModelStrategies;

namespace GameEngine2.Strategies
{
    public class GarvetraLegacyNudgeHelperStrategy : AViewStrategy
    {
        protected string spinModelName = string.Empty;
        protected string nudgeModelName = string.Empty;

        public string SpinModelName
        {
            get { return spinModelName; }
            set { spinModelName = value; }
        }

        public string NudgeModelName
        {
            get { return nudgeModelName; }
            set { nudgeModelName = value; }
        }

        public void ApplySymbolPadding()
        {
            SpinModelStrategy spinModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<SpinModelStrategy>(SpinModelName);
            GarvetraLegacyNudgeModelStrategy nudgeModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<GarvetraLegacyNudgeModelStrategy>(NudgeModelName);

            if (spinModel == null || nudgeModel == null)
            {
                return;
            }

            // The arrays are assigned directly, so the spin model's padding is whatever the nudge
            // model currently holds.
            spinModel.SpinResultPaddingBefore = nudgeModel.ReelsBySymbolIndexAbove;
            spinModel.SpinResultPaddingAfter = nudgeModel.ReelsBySymbolIndexBelow;
        }
    }

}
