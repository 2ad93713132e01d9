/*
 * Pick game variants: plain pick, match, and accept/reject.
 */
namespace GameEngine2.ModelStrategies
{
    public enum PickGameTypes
    {
        Pick,
        Match,
        AcceptReject,
    }
}
