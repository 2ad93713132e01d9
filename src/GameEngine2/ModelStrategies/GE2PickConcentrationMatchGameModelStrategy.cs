
/*
 * Specialises the match-game model strategies for the concentration variant: the game model, the
 * pick request body and the complete request body. Each type adds no members and passes its
 * constructor arguments unchanged to its match-game base, so it has the same shape as that base.
 */
namespace GameEngine2.ModelStrategies
{
    public class GE2PickConcentrationMatchGameModelStrategy : GE2PickMatchGameModelStrategy
    {
        public GE2PickConcentrationMatchGameModelStrategy()
        {

        }
    }

    public class GE2PickConcentrationMatchGamePickRequestModelStrategy : GE2PickMatchGamePickRequestModelStrategy
    {
        public GE2PickConcentrationMatchGamePickRequestModelStrategy(PickLimitInfo pickCounters, PickRequiredInfo matchCounters, PickIndexPair pickPair) 
            : base(pickCounters, matchCounters, pickPair)
        {
        }
    }

    public class GE2PickConcentrationMatchGameCompleteRequestModelStrategy : GE2PickMatchGameCompleteRequestModelStrategy
    {
        /// <summary>
        /// Both history arrays are copied into new arrays by the base constructor, so the caller
        /// can reuse its own arrays afterwards.
        /// </summary>
        public GE2PickConcentrationMatchGameCompleteRequestModelStrategy(PickLimitInfo pickCounters, PickRequiredInfo matchCounters, PickIndexPair[] pickHistory, PickMatch[] matchHistory)
            : base(pickCounters, matchCounters, pickHistory, matchHistory)
        {
        }
    }
}
