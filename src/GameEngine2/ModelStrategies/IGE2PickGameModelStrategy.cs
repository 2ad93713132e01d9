/*
 * A minimal source of pick game data: game info, round info, and the pick definitions for a given
 * round.
 */
namespace GameEngine2.ModelStrategies
{
    public interface IGE2PickGameModelStrategy
    {
        GameEngine2.ModelStrategies.PickGameInfo GetPickGameInfo();

        GameEngine2.ModelStrategies.PickRoundInfo[] GetPickRounds();

        GameEngine2.ModelStrategies.PickDefinition[] GetPicks(int currentRound);
    }
}
