/*
 * Supplies the concentration match helper's game model strategy. It asks the singleton game
 * manager's component model for a GE2PickConcentrationMatchGameModelStrategy and returns it. The
 * rest of its behavior is inherited from GE2PickMatchGameHelperGameModel.
 */
using System.Diagnostics;

using GameEngine2;
using GameEngine2.ModelStrategies;

namespace GameEngine2.ModelStrategies
{
    /// <summary>
    /// Game model helper for controlling the concentration match game model.
    /// </summary>
    public class GE2PickConcentrationMatchGameHelperGameModel : GE2PickMatchGameHelperGameModel, IGE2PickConcentrationMatchGameHelperGameModel
    {
        /// <summary>
        /// Constructor for helper.
        /// </summary>
        public GE2PickConcentrationMatchGameHelperGameModel()
            : base()
        {
        }

        public override AModelStrategy GetGameModelStrategy()
        {
            GE2PickConcentrationMatchGameModelStrategy model = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<GE2PickConcentrationMatchGameModelStrategy>(string.Empty, string.Empty, true);
            if (model == null)
            {
                // The lookup failure is only logged; null is still returned, so every caller has
                // to handle a null strategy.
                Trace.TraceError("GE2PickConcentrationMatchGameHelperGameModel.GetGameModelStrategy, Game model error.");
            }
            return model;
        }
    }
}
