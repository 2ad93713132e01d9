/*
 * Gives read access to a pick game's state held in a game model. It covers game and round info,
 * the current round and totals, pick and collect progress, payout, pick order, history, display
 * positions and pick definitions. Paired overloads return a figure either with no argument or for
 * the given currentRound.
 */
using GameEngine2.ModelStrategies;

namespace GameEngine2.ModelStrategies
{
public interface IGE2PickGameHelperGameModel
{
    AModelStrategy GetGameModelStrategy();

    PickGameInfo GetPickGameInfo();
    PickRoundInfo[] GetPickRounds();

    int GetCurrentRound();
    int GetTotalRounds();

    int GetTotalPicksComplete();
    int GetMaxPicks();
    int GetPicksComplete(int currentRound);
    int GetMaxPicks(int currentRound);

    int GetCollectsComplete();
    int GetMaxCollects();
    int GetCollectsComplete(int currentRound);
    int GetMaxCollects(int currentRound);

    long GetTotalPayout();

    /// <summary>
    /// Maps a round number and a pick number to a pick index.
    /// </summary>
    int GetPickIndex(int currentRound, int currentPick);

    PickIndexPair[] GetPickHistory(int currentRound);
    int[] GetPickOrder(int currentRound);

    int[] GetDisplayPositions(int currentRound);

    PickDefinition[] GetPicks(int currentRound);
    PickDefinition GetPickDefinition(int currentRound, int pickIndex);
    PickIndexPair GetLastHistoryPick(int currentRound);
}
}
