/*
 * Supplies the accept/reject helper's game model strategy. It asks the singleton game manager's
 * component model for a GE2PickAcceptRejectGameModelStrategy and returns it. All other helper
 * behavior is inherited from GE2PickGameHelperGameModel.
 */
using System.Diagnostics;

using GameEngine2;
using GameEngine2.ModelStrategies;

namespace GameEngine2.ModelStrategies
{
    /// <summary>
    /// Game model helper for controlling the accept/reject game model.
    /// </summary>
    public class GE2PickAcceptRejectGameHelperGameModel : GE2PickGameHelperGameModel, IGE2PickAcceptRejectGameHelperGameModel
    {
        /// <summary>
        /// Constructor for helper.
        /// </summary>
        public GE2PickAcceptRejectGameHelperGameModel()
            : base()
        {
        }

        public override AModelStrategy GetGameModelStrategy()
        {
            GE2PickAcceptRejectGameModelStrategy model = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<GE2PickAcceptRejectGameModelStrategy>(string.Empty, string.Empty, true);
            if (model == null)
            {
                // A missing model is only traced, not thrown, so callers receive null and must
                // check for it before use.
                Trace.TraceError("GE2PickAcceptRejectGameHelperGameModel.GetGameModelStrategy, Game model error.");
            }
            return model;
        }
    }
}
