/*
 * Network strategy for match games. Its start hook installs and initialises the match-game model
 * helper, so requests carry match-set counters and match history.
 */
using GameEngine2.ModelStrategies;

using DorveRo.Network;

namespace GameEngine2.NetworkStrategies
{
    internal class GE2PickMatchGameNetworkStrategy : GE2PickGameNetworkStrategy
    {
        public GE2PickMatchGameNetworkStrategy() : base()
        {

        }

        protected override void DoStart()
        {
            this.NetworkModelHelper = new GE2PickMatchGameNetworkModelHelper();
            this.NetworkModelHelper.Init();
        }
    }
}
