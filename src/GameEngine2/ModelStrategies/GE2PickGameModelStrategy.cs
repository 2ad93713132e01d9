using System;


namespace GameEngine2.ModelStrategies
{
    /// <summary>
    /// Holds the server's view of a pick game, meaning the game info and the per-round values.
    /// </summary>
    public class GE2PickGameModelStrategy : AModelStrategy, IGE2PickGameModelStrategy
    {
        public GE2PickGameModelStrategy() : base()
        {

         }

        // This information always exists regardless of what is in the api response.
        // If the pick game has unkown information, the client should be able to know
        // how many picks will be chosen to complete.
        public PickGameInfo PickGameInfo { get; set; }

        // The vaues associated with each pick.  Some picks may not have any values associated.
        public PickRoundInfo[] PickRounds { get; set; }


        public virtual PickGameInfo GetPickGameInfo()
        {
            return this.PickGameInfo;
        }

        public virtual PickRoundInfo[] GetPickRounds()
        {
            return this.PickRounds;
        }

        /// <summary>
        /// Returns null when no rounds were received or when currentRound is past the end. Callers
        /// must handle null. A negative currentRound still throws.
        /// </summary>
        public virtual PickDefinition[] GetPicks(int currentRound)
        {
            if (GetPickRounds() != null)
            {
                if (currentRound < GetPickRounds().Length)
                {
                    return this.GetPickRounds()[currentRound].Picks;
                }
            }

            return null; // at this point we have no idea what the picks are.  
            // The game engine and controller will have to be "manually" setup.
        }
    }

    public class GE2PickGamePickRequestModelStrategy : AModelStrategy
    {
        // The network calls for initiaing or continuing a pick game.
        public GE2PickGamePickRequestModelStrategy(PickLimitInfo pickCounters, PickIndexPair pickPair) 
            : base()
        {
            PickGameInfo = new PickGameInfo();
            PickGameInfo.PickCounters = pickCounters.Copy();
            PickGameInfo.GameComplete = false;

            this.PickPair = pickPair.Copy();
        }

        public PickGameInfo PickGameInfo { get; set; }
        
        public PickIndexPair PickPair { get; set; }
    }


    public class GE2PickGameCompleteRequestModelStrategy : AModelStrategy
    {
        // The network call for completing a pick game.
        public GE2PickGameCompleteRequestModelStrategy(PickLimitInfo pickCounters, PickIndexPair[] pickHistory) 
            : base()
        {
            PickGameInfo = new PickGameInfo();
            PickGameInfo.PickCounters = pickCounters.Copy();
            PickGameInfo.GameComplete = true;
            

            if (pickHistory != null)
            {
                this.PickHistory = new PickIndexPair[pickHistory.Length];
                // This is a new array, but the PickIndexPair elements inside it are shared with
                // the caller.
                Array.Copy(pickHistory, this.PickHistory, pickHistory.Length);
            }
        }

        public PickGameInfo PickGameInfo { get; set; }

        public PickIndexPair[] PickHistory { get; set; }
    }
}
