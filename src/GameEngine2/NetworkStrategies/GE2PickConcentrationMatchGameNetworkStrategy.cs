/*
 * Runs pick games for the concentration match game. It keeps every request coroutine of the base
 * pick strategy and only installs the concentration network model helper when Unity starts it.
 */
using GameEngine2.ModelStrategies;

using DorveRo.Network;

namespace GameEngine2.NetworkStrategies
{
    internal class GE2PickConcentrationMatchGameNetworkStrategy : GE2PickGameNetworkStrategy
    {
        public GE2PickConcentrationMatchGameNetworkStrategy() : base()
        {

        }

        /// <summary>
        /// Installs the concentration helper before any request coroutine runs.
        /// </summary>
        protected override void DoStart()
        {
            this.NetworkModelHelper = new GE2PickConcentrationMatchGameNetworkModelHelper();
            // Init creates the read and writable models. Without it, building a request body would
            // dereference null helpers.
            this.NetworkModelHelper.Init();
        }
    }
}
