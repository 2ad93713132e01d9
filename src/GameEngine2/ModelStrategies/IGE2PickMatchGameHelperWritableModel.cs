/*
 * The writable counterpart for match-game progress. It has getters and setters for totals,
 * per-round counts, remaining counts, history, and a match accounting table.
 */
using GameEngine2.ModelStrategies;
using System.Collections.Generic;

namespace GameEngine2.ModelStrategies
{
    public interface IGE2PickMatchGameHelperWritableModel
    {
        int GetTotalMatchesComplete();
        void SetTotalMatchesComplete(int matchesComplete);

        int GetTotalMatchesRequired();
        void SetTotalMatchesRequired(int matchesRequired);

        int GetTotalMatchesRemaining();
        void SetTotalMatchesRemaining(int matchesRemaining);

        int GetMatchesComplete(int currentRound);
        void SetMatchesComplete(int currentRound,int matchesComplete);

        /// <summary>
        /// The remaining count here takes no round argument, unlike the per-round completed and
        /// required counts.
        /// </summary>
        int GetMatchesRemaining();
        void SetMatchesRemaining(int matchesRemaining);

        int GetMatchesRequired(int currentRound);
        void SetMatchesRequired(int currentRound, int matchesRequired);

        PickMatch[] GetMatchHistory(int currentRound);
        void SetMatchHistory(int currentRound, PickMatch[] matchHistory);

        /// <summary>
        /// The accounting table is a two-level map from an int key, then a string key, to a
        /// PickMatch. It is read and set as a single object.
        /// </summary>
        Dictionary<int, Dictionary<string, PickMatch>> GetMatchAccounting();
        void SetMatchAccounting(Dictionary<int, Dictionary<string, PickMatch>> matchAccounting);
    }
}
