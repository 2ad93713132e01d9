using System;
using System.Diagnostics;


namespace GameEngine2.ModelStrategies
{
    /// <summary>
    /// Same contract as GE2PickGameModelStrategy. It stores MatchGameInfo and MatchRoundInfo, so it
    /// can return them through the base-typed interface methods.
    /// </summary>
    public class GE2PickMatchGameModelStrategy : AModelStrategy, IGE2PickGameModelStrategy
    {
        public GE2PickMatchGameModelStrategy()
            : base()
        {

        }

        // This information always exists regardless of what is in the api response.
        // If the pick game has unkown information, the client should be able to know
        // how many picks will be chosen to complete.
        public MatchGameInfo PickGameInfo { get; set; }

        // The vaues associated with each pick.  Some picks may not have any values associated.
        public MatchRoundInfo[] PickRounds { get; set; }


        public virtual PickGameInfo GetPickGameInfo()
        {
            return this.PickGameInfo;
        }

        public virtual PickRoundInfo[] GetPickRounds()
        {
            return this.PickRounds;
        }

        /// <summary>
        /// The cast to MatchRoundInfo[] always succeeds, because PickRounds is declared with that
        /// type. Null handling matches the base strategy, and a negative round throws.
        /// </summary>
        public virtual PickDefinition[] GetPicks(int currentRound)
        {
            if (GetPickRounds() != null && currentRound < GetPickRounds().Length)
            {
                return (this.GetPickRounds() as MatchRoundInfo[])[currentRound].Picks;
            }

            return null; // at this point we have no idea what the picks are.  
            // The game engine and controller will have to be "manually" setup.
        }
    }

    public class GE2PickMatchGamePickRequestModelStrategy : AModelStrategy
    {
        // The network calls for initiaing or continuing a pick game.
        public GE2PickMatchGamePickRequestModelStrategy(PickLimitInfo pickCounters, PickRequiredInfo matchCounters, PickIndexPair pickPair) 
           : base()
        {
            PickGameInfo = new MatchGameInfo();
            PickGameInfo.PickCounters = pickCounters.Copy();
            PickGameInfo.MatchSetCounters = matchCounters.Copy();
            PickGameInfo.GameComplete = false;

            this.PickPair = pickPair.Copy();
        }

        public MatchGameInfo PickGameInfo { get; set; }
        
        public PickIndexPair PickPair { get; set; }
    }


    public class GE2PickMatchGameCompleteRequestModelStrategy : AModelStrategy
    {
        // The network call for completing a pick game.
        public GE2PickMatchGameCompleteRequestModelStrategy(PickLimitInfo pickCounters, PickRequiredInfo matchCounters, PickIndexPair[] pickHistory, PickMatch[] matchHistory) 
            : base()
        {
            PickGameInfo = new MatchGameInfo();
            PickGameInfo.PickCounters = pickCounters.Copy();
            PickGameInfo.MatchSetCounters = matchCounters.Copy();
            PickGameInfo.GameComplete = true;

            if (pickHistory != null)
            {
                this.PickHistory = new PickIndexPair[pickHistory.Length];
                Array.Copy(pickHistory, this.PickHistory, pickHistory.Length);
            }
            else
            {
                Trace.TraceError("GE2PickGameCompleteRequestModelStrategy:  pickHistory error.");
            }

            if (matchHistory != null)
            {
                this.MatchHistory = new PickMatch[matchHistory.Length];
                // This is a shallow copy. The PickMatch objects are shared with the caller and are
                // not copied through PickMatch.Copy.
                Array.Copy(matchHistory, this.MatchHistory, matchHistory.Length);
            }
            else
            {
                Trace.TraceError("GE2PickGameCompleteRequestModelStrategy:  matchHistory error.");
            }
        }

        public MatchGameInfo PickGameInfo { get; set; }

        public PickIndexPair[] PickHistory { get; set; }

        public PickMatch[] MatchHistory { get; set; }
    }
}
