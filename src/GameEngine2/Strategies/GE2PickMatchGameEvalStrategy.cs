/*
 * Extends the pick evaluator with match tracking. Match accounting is a per-round map from match
 * category to a PickMatch that holds a count and the picked pairs, stored in the writable model.
 * When game state is built locally, the accounting is replayed from pick history and incremented
 * on each pick. Otherwise, the current round is copied from the game model's match history.
 * EvaluatePickGameState turns the accounting into complete and remaining figures for the round and
 * the game before the base evaluation runs.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using GameEngine2;
using GameEngine2.ModelStrategies;

namespace GameEngine2.Strategies
{
    /// <summary>
    /// Match game type evaluator.
    /// </summary>
    public class GE2PickMatchGameEvalStrategy : GE2PickGameEvalStrategy
    {
        /// <summary>
        /// Construct an instance of the evaluator.
        /// </summary>
        public GE2PickMatchGameEvalStrategy()
        {
        }

        /// <summary>
        /// The helpers must implement the match interfaces, because every method below casts them
        /// to those interfaces.
        /// </summary>
        protected override void CreateGameModelHelper()
        {
            this.GameModelHelper = new GE2PickMatchGameHelperGameModel();
        }

        protected override void CreateWritableModelHelper()
        {
            this.WritableModelHelper = new GE2PickMatchGameHelperWritableModel();
        }

        protected override void CreateRulesEvaluators()
        {
            base.CreateRulesEvaluators();

            // Appended after whatever the base adds, so the match rules are checked alongside the
            // inherited evaluators.
            this.RulesEvaluators.Add(new GE2PickGameMatchEvaluator());
        }

        public override void InitFromGameModel()
        {
            base.InitFromGameModel();

            // Remaining counts are derived as required minus complete. For example, 4 required and
            // 1 complete gives 3 remaining, for both the round and the game.
            int currentRound = GameModelHelper.GetCurrentRound();
            {
                (WritableModelHelper as IGE2PickMatchGameHelperWritableModel).SetTotalMatchesRemaining(
                     (GameModelHelper as IGE2PickMatchGameHelperGameModel).GetTotalMatchesRequired() - (WritableModelHelper as IGE2PickMatchGameHelperWritableModel).GetTotalMatchesComplete());

                (WritableModelHelper as IGE2PickMatchGameHelperWritableModel).SetMatchesRemaining(
                     (GameModelHelper as IGE2PickMatchGameHelperGameModel).GetMatchesRequired(currentRound) - (WritableModelHelper as IGE2PickMatchGameHelperWritableModel).GetMatchesComplete(currentRound));
            }

            // Resets accounting for every round before the current round is filled in by one of
            // the two paths below.
            InitializeMatchAccounting();

            // Without local state, the current round's accounting is replaced by the game model's
            // match history. With local state, the round's recorded picks are replayed into the
            // fresh accounting.
            if (!GetBuildLocalGameState())
            {
                CopyMatchHistory(currentRound, (GameModelHelper as IGE2PickMatchGameHelperGameModel).GetMatchHistory(currentRound));
            }
            else
            {
                InitializeMatchAccounting(currentRound, WritableModelHelper.GetPickHistory(currentRound));
            }
        }

        public override void EvaluatePickGameState()
        {
            if (GetBuildLocalGameState())
            {
                int currentRound = WritableModelHelper.GetCurrentRound();
                // Counts categories that have reached their required count, from the accounting
                // built up by EvaluatePickResponse.
                int matchesComplete = EvaluateMatchesComplete();

                // Current round.
                int previousMatchesComplete = (WritableModelHelper as IGE2PickMatchGameHelperWritableModel).GetMatchesComplete(currentRound);
                (WritableModelHelper as IGE2PickMatchGameHelperWritableModel).SetMatchesComplete(currentRound, matchesComplete);
                (WritableModelHelper as IGE2PickMatchGameHelperWritableModel).SetMatchesRemaining(
                    (WritableModelHelper as IGE2PickMatchGameHelperWritableModel).GetMatchesRequired(currentRound) - matchesComplete);

                // Game.
                int totalMatches = (WritableModelHelper as IGE2PickMatchGameHelperWritableModel).GetTotalMatchesComplete() - previousMatchesComplete + matchesComplete;
                (WritableModelHelper as IGE2PickMatchGameHelperWritableModel).SetTotalMatchesComplete(totalMatches);

                (WritableModelHelper as IGE2PickMatchGameHelperWritableModel).SetTotalMatchesRemaining
                    ((WritableModelHelper as IGE2PickMatchGameHelperWritableModel).GetTotalMatchesRequired() - (WritableModelHelper as IGE2PickMatchGameHelperWritableModel).GetTotalMatchesComplete());
            }
            else
            {
                // In this path, all match figures are taken directly from the game model rather
                // than computed.
                int currentRound = GameModelHelper.GetCurrentRound();

                // Round
                (WritableModelHelper as IGE2PickMatchGameHelperWritableModel).SetMatchesComplete(
                    currentRound, (GameModelHelper as IGE2PickMatchGameHelperGameModel).GetMatchesComplete(currentRound));

                (WritableModelHelper as IGE2PickMatchGameHelperWritableModel).SetMatchesRemaining(
                     (GameModelHelper as IGE2PickMatchGameHelperGameModel).GetMatchesRequired(currentRound) - (GameModelHelper as IGE2PickMatchGameHelperGameModel).GetMatchesComplete(currentRound));

                // Game
                (WritableModelHelper as IGE2PickMatchGameHelperWritableModel).SetTotalMatchesComplete((GameModelHelper as IGE2PickMatchGameHelperGameModel).GetTotalMatchesComplete());

                (WritableModelHelper as IGE2PickMatchGameHelperWritableModel).SetTotalMatchesRemaining(
                     (GameModelHelper as IGE2PickMatchGameHelperGameModel).GetTotalMatchesRequired() - (GameModelHelper as IGE2PickMatchGameHelperGameModel).GetTotalMatchesComplete());
            }

            base.EvaluatePickGameState();
        }

        public override void EvaluatePickResponse()
        {
            base.EvaluatePickResponse();

            if (!GetBuildLocalGameState())
            {
                int currentRound = GameModelHelper.GetCurrentRound();
                CopyMatchHistory(currentRound, (GameModelHelper as IGE2PickMatchGameHelperGameModel).GetMatchHistory(currentRound));
            }
            else
            {
                // Uses the pick request, not the last pick that the rules evaluators read. The
                // pick definition and its values are dereferenced without null checks.
                PickIndexPair lastPick = WritableModelHelper.GetPickRequest();
                int currentRound = WritableModelHelper.GetCurrentRound();
                // Tally Awards...
                PickDefinition pickDef = GameModelHelper.GetPickDefinition(currentRound, lastPick.PickIndex.Value);
                IncrementMatchCount(currentRound, pickDef.PickValues, lastPick);
                // Copy the match accounting into the match history.
                CopyMatchAccountingIntoMatchHistory(currentRound);
            }
        }

        /// <summary>
        /// Counts the categories whose running count has reached the MatchCount configured for that
        /// category. With requirements of A=3 and B=2 and counts of A=3 and B=1, the result is 1.
        /// Categories with no configured entry never count, and a round missing from the accounting
        /// gives 0.
        /// </summary>
        protected virtual int EvaluateMatchesComplete()
        {
            int totalMatches = 0;
            int currentRound = WritableModelHelper.GetCurrentRound();
            Dictionary<int, Dictionary<string, PickMatch>> roundsMatchAccounting = (WritableModelHelper as IGE2PickMatchGameHelperWritableModel).GetMatchAccounting();
            if (roundsMatchAccounting.ContainsKey(currentRound))
            {
                IGE2PickMatchGameHelperGameModel modelHelper = GameModelHelper as IGE2PickMatchGameHelperGameModel;

                MatchValues[] values = modelHelper.GetMatchInfo(currentRound);

                Dictionary<string, PickMatch> matches = roundsMatchAccounting[currentRound];
                if (matches != null && values != null)
                {
                    foreach (PickMatch match in matches.Values)
                    {
                        MatchValues mv = values.FirstOrDefault<MatchValues>(matchDef => matchDef.MatchCategory == match.MatchInfo.MatchCategory);
                        if (mv != null && match.MatchInfo.MatchCount >= mv.MatchCount)
                        {
                            totalMatches++;
                        }
                    }
                }
            }

            return totalMatches;
        }

        /// <summary>
        /// Stores the round's PickMatch values as an array in the match history. If the round has
        /// no accounting, this is only traced.
        /// </summary>
        public virtual void CopyMatchAccountingIntoMatchHistory(int currentRound)
        {
            Dictionary<int, Dictionary<string, PickMatch>> matchesPerRound = (WritableModelHelper as IGE2PickMatchGameHelperWritableModel).GetMatchAccounting();
            if (matchesPerRound.ContainsKey(currentRound))
            {
                Dictionary<string, PickMatch> matches = matchesPerRound[currentRound];
                (WritableModelHelper as IGE2PickMatchGameHelperWritableModel).SetMatchHistory(currentRound, matches.Values.ToArray<PickMatch>());
            }
            else
            {
                Trace.TraceError("GE2PickMatchWritableModelUtility.CopyMatchAccountingIntoMatchHistory, No match accounting for current round.");
            }
        }

        /// <summary>
        /// Builds a new map for rounds 0 to total minus 1, replacing any existing accounting. Each
        /// category appears once, with a count of 0 and null Matches. If the game helper lacks the
        /// match interface, an empty map is stored.
        /// </summary>
        public virtual void InitializeMatchAccounting()
        {
            Dictionary<int, Dictionary<string, PickMatch>> matchedPerRound = new Dictionary<int, Dictionary<string, PickMatch>>();

            IGE2PickMatchGameHelperGameModel modelHelper = GameModelHelper as IGE2PickMatchGameHelperGameModel;
            if (modelHelper != null)
            {
                // Don't reflect match accounting based on the current round. Need to
                // consider the entire number of rounds for things like "zero to hero"
                for (int round = 0; round < GameModelHelper.GetTotalRounds(); ++round)
                {
                    MatchValues[] matchData = modelHelper.GetMatchInfo(GameModelHelper.GetCurrentRound());

                    Dictionary<string, PickMatch> matches = new Dictionary<string, PickMatch>();
                    if (matchData != null)
                    {
                        foreach (MatchValues matchInfo in matchData)
                        {
                            // If a match category appears multiple times, use the first one.
                            if (!matches.ContainsKey(matchInfo.MatchCategory))
                            {
                                PickMatch match = new PickMatch();
                                match.MatchInfo = matchInfo.Copy();
                                match.MatchInfo.MatchCount = 0;
                                match.Matches = null;

                                matches.Add(match.MatchInfo.MatchCategory, match);
                            }
                        }
                    }

                    matchedPerRound.Add(round, matches);
                }
            }

            (WritableModelHelper as IGE2PickMatchGameHelperWritableModel).SetMatchAccounting(matchedPerRound);
        }

        /// <summary>
        /// Replays each recorded pick through IncrementMatchCount using that pick's definition. A
        /// null history leaves the accounting untouched.
        /// </summary>
        public virtual void InitializeMatchAccounting(int currentRound, PickIndexPair[] pickHistory)
        {
            if (pickHistory != null)
            {
                foreach (PickIndexPair pickPair in pickHistory)
                {
                    PickDefinition pickDef = GameModelHelper.GetPickDefinition(currentRound, pickPair.PickIndex.Value);
                    IncrementMatchCount(currentRound, pickDef.PickValues, pickPair);
                }
            }
        }

        /// <summary>
        /// Replaces the round's entry with copies of the history, keyed by category. It does
        /// nothing when the round is at or beyond the total or the history is null. A category
        /// repeated in the history makes Dictionary.Add throw.
        /// </summary>
        public virtual void CopyMatchHistory(int currentRound, PickMatch[] matchHistory)
        {
            if (currentRound < GameModelHelper.GetTotalRounds())
            {
                if (matchHistory != null)
                {
                    Dictionary<int, Dictionary<string, PickMatch>> matchAccounting = (WritableModelHelper as IGE2PickMatchGameHelperWritableModel).GetMatchAccounting();

                    Dictionary<string, PickMatch> matches = new Dictionary<string, PickMatch>();
                    foreach (PickMatch pickMatch in matchHistory)
                    {
                        PickMatch match = pickMatch.Copy();
                        matches.Add(pickMatch.MatchInfo.MatchCategory, match);
                    }

                    if (matchAccounting.ContainsKey(currentRound))
                    {
                        matchAccounting[currentRound] = matches;
                    }
                    else
                    {
                        matchAccounting.Add(currentRound, matches);
                    }

                    (WritableModelHelper as IGE2PickMatchGameHelperWritableModel).SetMatchAccounting(matchAccounting);
                }
            }
        }

        /// <summary>
        /// For each pick value whose Alternate names a tracked category, increments that category's
        /// count and appends the pick pair to its Matches. For example, a count of 1 with [p1],
        /// then p2, gives 2 with [p1, p2]. Values whose Alternate is not tracked are ignored.
        /// </summary>
        public virtual void IncrementMatchCount(int currentRound, PickValue[] pickValues, PickIndexPair pickPair)
        {
            Dictionary<int, Dictionary<string, PickMatch>> roundsMatchAccounting = (WritableModelHelper as IGE2PickMatchGameHelperWritableModel).GetMatchAccounting();
            if (roundsMatchAccounting != null)
            {
                if (roundsMatchAccounting.ContainsKey(currentRound))
                {
                    Dictionary<string, PickMatch> matchAccounting = roundsMatchAccounting[currentRound];

                    foreach (PickValue pickVal in pickValues)
                    {
                        if (matchAccounting != null)
                        {
                            if (matchAccounting.ContainsKey(pickVal.Alternate))
                            {
                                // Must get matches for an alt which contains a list of all the matches for the symbol
                                int? matchCount = matchAccounting[pickVal.Alternate].MatchInfo.MatchCount;
                                // A null count stays null, but the pair is still appended below.
                                if (matchCount.HasValue)
                                {
                                    matchAccounting[pickVal.Alternate].MatchInfo.MatchCount = matchCount.Value + 1;
                                }

                                List<PickIndexPair> matches = null;
                                if (matchAccounting[pickVal.Alternate].Matches == null)
                                {
                                    matches = new List<PickIndexPair>();
                                }
                                else
                                {
                                    // Matches is an array, so it is rebuilt through a list to
                                    // append one pair.
                                    matches = matchAccounting[pickVal.Alternate].Matches.ToList<PickIndexPair>();
                                }
                                matches.Add(pickPair);
                                matchAccounting[pickVal.Alternate].Matches = matches.ToArray();
                            }
                        }
                    }
                }
            }

            (WritableModelHelper as IGE2PickMatchGameHelperWritableModel).SetMatchAccounting(roundsMatchAccounting);
        }
    }
}
