/*
 * Drives a pick game's evaluation: setup and reset, loading from the game model, completion checks
 * for picks, rounds and the game, round advancement, and the pick request and response steps. It
 * also gives out the read and writable model helpers. It is configured for synchronous messaging,
 * local state building and a named network strategy.
 */
using GameEngine2.ModelStrategies;

namespace GameEngine2.Strategies
{
    public interface IGE2PickGameEvalStrategy
    {
        void Init();
        void ResetEvaluator();

        void InitFromGameModel();

        void EvaluatePickGameState();
        bool EvaluateGamePicksComplete();
        bool EvaluateRoundPicksComplete();
        bool EvaluateRoundsComplete();
        void EvaluateAdvanceRound();

        void EvaluateGameComplete();
        void EvaluateGameCompleteResponse();

        void ProcessPickSymbolSelected();
        void SendPickSymbolRequest();
        void EvaluatePickResponse();

        IGE2PickGameHelperGameModel GetGameModelHelper();

        IGE2PickGameHelperWritableModel GetWritableModelHelper();

        void SetSynchronousMessaging(bool synchronousMessaging);
        void SetBuildLocalGameState(bool buildLocalGameState);
        void SetNetworkStrategy(string networkStrategy);
    }
}
