/*
 * Network strategy for accept/reject pick games. Its start hook installs and initialises the
 * accept/reject model helper, so every request uses that helper's bodies.
 */
using GameEngine2.ModelStrategies;

using DorveRo.Network;

namespace GameEngine2.NetworkStrategies
{
    internal class GE2PickAcceptRejectGameNetworkStrategy : GE2PickGameNetworkStrategy
    {
        public GE2PickAcceptRejectGameNetworkStrategy() : base()
        {

        }

        protected override void DoStart()
        {
            this.NetworkModelHelper = new GE2PickAcceptRejectGameNetworkModelHelper();
            this.NetworkModelHelper.Init();
        }
    }
}
