/*
 * Pluggable rules for a pick game. Each call gets both the read and the writable model helpers,
 * and decides whether the game or round is complete, handles a pick response, or advances the
 * round.
 */
using GameEngine2.ModelStrategies;

namespace GameEngine2.Strategies
{
    public interface IGE2PickGameRulesEvaluator
    {
        bool IsRuleCompleteForGame(IGE2PickGameHelperGameModel gameModelHelper, IGE2PickGameHelperWritableModel writableModelHelper);
        bool IsRuleCompleteForRound(IGE2PickGameHelperGameModel gameModelHelper, IGE2PickGameHelperWritableModel writableModelHelper);
        void ProcessPickSymbolResponse(IGE2PickGameHelperGameModel gameModelHelper, IGE2PickGameHelperWritableModel writableModelHelper);
        void AdvanceRound(IGE2PickGameHelperGameModel gameModelHelper, IGE2PickGameHelperWritableModel writableModelHelper);
    }
}
