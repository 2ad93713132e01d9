/*
 * Defines the completion rules for pick games. A shared base answers "not complete" and does
 * nothing on a pick or on a round advance. Four evaluators override parts of it for collects,
 * matches, picks and rounds. Each evaluator reads limits and running totals through the game model
 * and writable model helpers. ProcessPickSymbolResponse updates those totals after a pick, so the
 * IsRuleComplete calls that follow see the new counts. Except in the rounds evaluator, a limit of
 * zero or below never counts as complete.
 */
using System;

using GameEngine2;
using GameEngine2.ModelStrategies;

namespace GameEngine2.Strategies
{
    /// <summary>
    /// Abstract parent class for a rules evaluator.
    /// </summary>
    public abstract class AGE2PickGameRulesEvaluator : IGE2PickGameRulesEvaluator
    {
        protected AGE2PickGameRulesEvaluator()
            : base()
        {
        }

        /// <summary>
        /// Default is false, so an evaluator that doesn't override this never ends the game by
        /// itself; subclasses also fall back here when either helper is null.
        /// </summary>
        public virtual bool IsRuleCompleteForGame(IGE2PickGameHelperGameModel gameModelHelper, IGE2PickGameHelperWritableModel writableModelHelper)
        {
            return false;
        }

        /// <summary>
        /// Default is false, so an evaluator without its own round rule never closes a round.
        /// </summary>
        public virtual bool IsRuleCompleteForRound(IGE2PickGameHelperGameModel gameModelHelper, IGE2PickGameHelperWritableModel writableModelHelper)
        {
            return false;
        }

        /// <summary>
        /// Empty hook; the overrides call it first and then apply their own bookkeeping for the
        /// pick just made.
        /// </summary>
        public virtual void ProcessPickSymbolResponse(IGE2PickGameHelperGameModel gameModelHelper, IGE2PickGameHelperWritableModel writableModelHelper)
        {
        }

        /// <summary>
        /// Empty by default; of the evaluators here, only the rounds evaluator moves the round
        /// counter.
        /// </summary>
        public virtual void AdvanceRound(IGE2PickGameHelperGameModel gameModelHelper, IGE2PickGameHelperWritableModel writableModelHelper)
        {
        }
    }

    /// <summary>
    /// Rules evaluator for games with collect requirements.
    /// </summary>
    public class GE2PickGameCollectEvaluator : AGE2PickGameRulesEvaluator
    {
        public GE2PickGameCollectEvaluator()
            : base()
        {
        }

        /// <summary>
        /// Compares the game-wide collect limit from the game model with the total collected so
        /// far. For example, a limit of 5 with 5 collected gives true, while a limit of 0 gives
        /// false however many were collected.
        /// </summary>
        public override bool IsRuleCompleteForGame(IGE2PickGameHelperGameModel gameModelHelper, IGE2PickGameHelperWritableModel writableModelHelper)
        {
            if (writableModelHelper != null && gameModelHelper != null)
            {
                int maxCollects = gameModelHelper.GetMaxCollects();
                int currentCollects = writableModelHelper.GetCollectsComplete();

                return maxCollects > 0 ? currentCollects >= maxCollects : false;
            }
            return base.IsRuleCompleteForGame(gameModelHelper, writableModelHelper);
        }

        public override bool IsRuleCompleteForRound(IGE2PickGameHelperGameModel gameModelHelper, IGE2PickGameHelperWritableModel writableModelHelper)
        {
            if (writableModelHelper != null && gameModelHelper != null)
            {
                int currentRound = writableModelHelper.GetCurrentRound();
                // The per-round limit comes from the game model helper, unlike the picks
                // evaluator, which reads its round limit from the writable model.
                int maxCollects = gameModelHelper.GetMaxCollects(currentRound);
                int currentCollects = writableModelHelper.GetCollectsComplete(currentRound);

                return maxCollects > 0 ? currentCollects >= maxCollects : false;
            }
            return base.IsRuleCompleteForRound(gameModelHelper, writableModelHelper);
        }

        public override void ProcessPickSymbolResponse(IGE2PickGameHelperGameModel gameModelHelper, IGE2PickGameHelperWritableModel writableModelHelper)
        {
            base.ProcessPickSymbolResponse(gameModelHelper, writableModelHelper);

            // Both helpers and the last pick's PickIndex are dereferenced without checks, so this
            // must only run after a pick has been recorded.
            PickIndexPair lastPick = writableModelHelper.GetLastPick();
            int currentRound = writableModelHelper.GetCurrentRound();
            PickDefinition pickDef = gameModelHelper.GetPickDefinition(currentRound, lastPick.PickIndex.Value);
            if (pickDef != null)
            {
                if (pickDef.PickValues != null)
                {
                    // Only the first PickValue with AwardType Collect counts. Its value is
                    // converted to int and added to both the round and the game totals: with a
                    // round total of 2, a game total of 7 and an award of 3, they become 5 and 10.
                    PickValue pickVal = Array.Find<PickValue>(pickDef.PickValues, delegate(PickValue pickValue) { return pickValue.AwardType == PickAwardType.Collect; });
                    if (pickVal != null)
                    {
                        int collectsComplete = writableModelHelper.GetCollectsComplete(currentRound);
                        writableModelHelper.SetCollectsComplete(currentRound, collectsComplete + (int)pickVal.Value.Value);

                        // The game-wide total is updated separately from the round total so that
                        // IsRuleCompleteForGame and IsRuleCompleteForRound each see the award.
                        int totalCollectsComplete = writableModelHelper.GetCollectsComplete();
                        writableModelHelper.SetCollectsComplete(totalCollectsComplete + (int)pickVal.Value.Value);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rules evaluator for games with match requirements.
    /// </summary>
    public class GE2PickGameMatchEvaluator : AGE2PickGameRulesEvaluator
    {
        public GE2PickGameMatchEvaluator()
            : base()
        {
        }

        public override bool IsRuleCompleteForGame(IGE2PickGameHelperGameModel gameModelHelper, IGE2PickGameHelperWritableModel writableModelHelper)
        {
            if (writableModelHelper != null && gameModelHelper != null)
            {
                // The writable helper must implement IGE2PickMatchGameHelperWritableModel. Its
                // totals are kept current by GE2PickMatchGameEvalStrategy, not by this evaluator.
                int required = (writableModelHelper as IGE2PickMatchGameHelperWritableModel).GetTotalMatchesRequired();
                int complete = (writableModelHelper as IGE2PickMatchGameHelperWritableModel).GetTotalMatchesComplete();

                return required > 0 ? complete >= required : false;
            }
            return base.IsRuleCompleteForGame(gameModelHelper, writableModelHelper);
        }

        public override bool IsRuleCompleteForRound(IGE2PickGameHelperGameModel gameModelHelper, IGE2PickGameHelperWritableModel writableModelHelper)
        {
            if (writableModelHelper != null && gameModelHelper != null)
            {
                int currentRound = writableModelHelper.GetCurrentRound();
                // Per-round figures come from the same writable match interface, keyed by the
                // writable model's current round.
                int required = (writableModelHelper as IGE2PickMatchGameHelperWritableModel).GetMatchesRequired(currentRound);
                int complete = (writableModelHelper as IGE2PickMatchGameHelperWritableModel).GetMatchesComplete(currentRound);

                return required > 0 ? complete >= required : false;
            }
            return base.IsRuleCompleteForRound(gameModelHelper, writableModelHelper);
        }

        public override void ProcessPickSymbolResponse(IGE2PickGameHelperGameModel gameModelHelper, IGE2PickGameHelperWritableModel writableModelHelper)
        {
            // No match counting happens here; the match evaluation strategy tallies matches in its
            // own pick response handling.
            base.ProcessPickSymbolResponse(gameModelHelper, writableModelHelper);
        }

    }

    /// <summary>
    /// Rules evaluator for games with pick requirements.
    /// </summary>
    public class GE2PickGamePicksEvaluator : AGE2PickGameRulesEvaluator
    {
        public GE2PickGamePicksEvaluator()
            : base()
        {
        }

        public override bool IsRuleCompleteForGame(IGE2PickGameHelperGameModel gameModelHelper, IGE2PickGameHelperWritableModel writableModelHelper)
        {
            if (writableModelHelper != null && gameModelHelper != null)
            {
                // The game-wide limit is also read from the writable model, where extra-pick
                // awards raise it.
                int maxPicks = writableModelHelper.GetMaxPicks();
                int picksComplete = writableModelHelper.GetTotalPicksComplete();

                return maxPicks > 0 ? picksComplete >= maxPicks : false;
            }
            return base.IsRuleCompleteForGame(gameModelHelper, writableModelHelper);
        }

        public override bool IsRuleCompleteForRound(IGE2PickGameHelperGameModel gameModelHelper, IGE2PickGameHelperWritableModel writableModelHelper)
        {
            if (writableModelHelper != null && gameModelHelper != null)
            {
                int currentRound = writableModelHelper.GetCurrentRound();
                // The round maximum is read from the writable model, because extra-pick awards
                // raise it during play.
                int maxPicks = writableModelHelper.GetMaxPicks(currentRound);
                int picksComplete = writableModelHelper.GetPicksComplete(currentRound);

                return maxPicks > 0 ? picksComplete >= maxPicks : false;
            }
            return base.IsRuleCompleteForRound(gameModelHelper, writableModelHelper);
        }

        public override void ProcessPickSymbolResponse(IGE2PickGameHelperGameModel gameModelHelper, IGE2PickGameHelperWritableModel writableModelHelper)
        {
            base.ProcessPickSymbolResponse(gameModelHelper, writableModelHelper);

            // Each processed pick first raises the round and game pick counts by one, for example
            // round 3 to 4 and game 10 to 11, before any award is looked at.
            int currentRound = writableModelHelper.GetCurrentRound();

            int picksComplete = writableModelHelper.GetPicksComplete(currentRound);
            writableModelHelper.SetPicksComplete(currentRound, picksComplete + 1);

            int totalPicksComplete = writableModelHelper.GetTotalPicksComplete();
            writableModelHelper.SetTotalPicksComplete(totalPicksComplete + 1);

            PickIndexPair lastPick = writableModelHelper.GetLastPick();
            PickDefinition pickDef = gameModelHelper.GetPickDefinition(currentRound, lastPick.PickIndex.Value);
            if (pickDef != null)
            {
                if (pickDef.PickValues != null)
                {
                    // An extra-pick award raises both maxima. With a round max of 5, 4 picks done
                    // and an award of 2, the max becomes 7, so the round stays open for three more
                    // picks.
                    PickValue pickVal = Array.Find<PickValue>(pickDef.PickValues, delegate(PickValue pickValue) { return pickValue.AwardType == PickAwardType.Pick; });
                    if (pickVal != null)
                    {
                        // Set the picks to complete for this round.
                        int maxPicks = writableModelHelper.GetMaxPicks(currentRound);
                        writableModelHelper.SetMaxPicks(currentRound, maxPicks + (int)pickVal.Value.Value);

                        // Set the picks to complete for this game.
                        int totalMaxPicks = writableModelHelper.GetMaxPicks();
                        writableModelHelper.SetMaxPicks(totalMaxPicks + (int)pickVal.Value.Value);
                    }
                }
            }
        }

    }

    /// <summary>
    /// Rules evaluator for games with round requirements.
    /// </summary>
    public class GE2PickGameRoundsEvaluator : AGE2PickGameRulesEvaluator
    {
        public GE2PickGameRoundsEvaluator()
            : base()
        {
        }

        public override bool IsRuleCompleteForGame(IGE2PickGameHelperGameModel gameModelHelper, IGE2PickGameHelperWritableModel writableModelHelper)
        {
            if (writableModelHelper != null && gameModelHelper != null)
            {
                // The game is complete once the current round reaches the configured total. With 3
                // total rounds, it is complete when the round is 3 or higher; a total of 0
                // completes it at once.
                int currentRound = (writableModelHelper).GetCurrentRound();
                int totalRounds = gameModelHelper.GetTotalRounds();

                return currentRound >= totalRounds;
            }
            return base.IsRuleCompleteForGame(gameModelHelper, writableModelHelper);
        }

        /// <summary>
        /// Only defers to the base, so this evaluator never closes a round on its own.
        /// </summary>
        public override bool IsRuleCompleteForRound(IGE2PickGameHelperGameModel gameModelHelper, IGE2PickGameHelperWritableModel writableModelHelper)
        {
            return base.IsRuleCompleteForRound(gameModelHelper, writableModelHelper);
        }

        public override void AdvanceRound(IGE2PickGameHelperGameModel gameModelHelper, IGE2PickGameHelperWritableModel writableModelHelper)
        {
            if (writableModelHelper != null && gameModelHelper != null)
            {
                // Adds one with no upper bound; when either helper is null, nothing changes.
                int currentRound = (writableModelHelper).GetCurrentRound();
                (writableModelHelper).SetCurrentRound(currentRound + 1);
            }
        }
    }
}
