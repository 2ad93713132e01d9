using System.Linq;


namespace GameEngine2.ModelStrategies
{
    /// <summary>
    /// Adds nothing to the base strategy. It exists so the accept/reject game gets a distinct type.
    /// </summary>
    public class GE2PickAcceptRejectGameModelStrategy : GE2PickGameModelStrategy
    {
        public GE2PickAcceptRejectGameModelStrategy() : base()
        {

        }
    }

    // These are prototype default implementations.  More than one can exist, or custom model stategies
    // can be created inheritented from these.
    public class GE2PickAcceptRejectGamePickRequestModelStrategy : GE2PickGamePickRequestModelStrategy
    {
        public GE2PickAcceptRejectGamePickRequestModelStrategy(PickLimitInfo pickCounters, PickIndexPair pickPair) 
            : base(pickCounters, pickPair)
        {
        }
    }

    /// <summary>
    /// Forwards unchanged to the base request, which marks the game as complete.
    /// </summary>
    public class GE2PickAcceptRejectGameCompleteRequestModelStrategy : GE2PickGameCompleteRequestModelStrategy
    {
        public GE2PickAcceptRejectGameCompleteRequestModelStrategy(PickLimitInfo pickCounters, PickIndexPair[] pickHistory)
            : base(pickCounters, pickHistory)
        {
        }
    }
}
