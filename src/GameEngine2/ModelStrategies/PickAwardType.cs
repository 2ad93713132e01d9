/*
 * The kinds of award a pick can reveal, with Chips at zero and the others numbered in order after
 * it.
 */
namespace GameEngine2.ModelStrategies
{
    public enum PickAwardType
    {
        Chips = 0,
        FreeSpin,
        Multiplier,
        Pick,
        Symbol,
        Collect,
        Advance,
        Progressive,
        BonusTrigger,
        RandomEvent,
        Collectible,
		SuperSpin
    }
}
