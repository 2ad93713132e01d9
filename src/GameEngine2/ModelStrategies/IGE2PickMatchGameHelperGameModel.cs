/*
 * Read access to match-game progress: required and completed matches for a round, game-wide
 * totals, and a round's match values and match history.
 */
using GameEngine2.ModelStrategies;

namespace GameEngine2.ModelStrategies
{
    public interface IGE2PickMatchGameHelperGameModel
    {
        int GetMatchesRequired(int currentRound);

        int GetMatchesComplete(int currentRound);

        int GetTotalMatchesComplete();

        int GetTotalMatchesRequired();

        MatchValues[] GetMatchInfo(int currentRound);

        PickMatch[] GetMatchHistory(int currentRound);
    }
}
