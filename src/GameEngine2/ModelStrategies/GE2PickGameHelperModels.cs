using System;


namespace GameEngine2.ModelStrategies
{
    // Game helper model
    public class MatchRoundInfo : PickRoundInfo
    {
        public MatchRoundInfo() : base()
        {

        }

        // This information always exists regardless of what is in the api response.
        // If the match info has unkown information, the client should be able to know
        // how many matches will be achieved to complete.
        public PickRequiredInfo MatchSetCounters { get; set; }

        // For each match set, this list contains the matching informaiton
        public MatchValues[] MatchInfo { get; set; }

        public PickMatch[] MatchHistory { get; set; }

        /// <summary>
        /// MemberwiseClone copies only references, so the copy shares MatchSetCounters, MatchInfo,
        /// MatchHistory and every array inherited from PickRoundInfo with this instance. Changing
        /// an element through either object changes it in both.
        /// </summary>
        public override PickRoundInfo Copy()
        {
            return (MatchRoundInfo)this.MemberwiseClone();
        }
    }

    /// <summary>
    /// Describes one match set: how many matches it needs, its category and, once it is full, the
    /// value that was revealed.
    /// </summary>
    public class MatchValues
    {
        public MatchValues()
        {

        }

        // If null, the last match in a match set.  If greater than 0, the number of matches needed to
        // complete the match
        public int? MatchCount { get; set; }

        // Matching categories.
        public string MatchCategory { get; set; }
        
        // This is an optional field for full matches to see what matching pictures were revealed
        public long? MatchValue { get; set; }

        /// <summary>
        /// A shallow copy is enough here because every member is a nullable value or a string.
        /// </summary>
        public MatchValues Copy()
        {
            return (MatchValues)this.MemberwiseClone();
        }
    }

    public class PickMatch
    {
        public PickMatch()
        {
        }

        public MatchValues MatchInfo { get; set; }

        public PickIndexPair[] Matches { get; set; }

        /// <summary>
        /// MatchInfo is copied without a null check, so a PickMatch with a null MatchInfo throws
        /// here. A null Matches array stays null in the copy.
        /// </summary>
        public PickMatch Copy()
        {
            var pickMatch = new PickMatch();
            pickMatch.MatchInfo = this.MatchInfo.Copy();
            if (this.Matches != null)
            {
                pickMatch.Matches = new PickIndexPair[this.Matches.Length];
                // Array.Copy copies references, so both histories still share the same
                // PickIndexPair objects.
                Array.Copy(this.Matches, pickMatch.Matches, this.Matches.Length);
            }
            return pickMatch;
        }
    }

    /// <summary>
    /// Game-level state that is sent back to the server in every pick and complete request.
    /// </summary>
    public class PickGameInfo
    {
        public PickGameInfo()
        {
        }

        public string GameName { get; set; }

        public string Version { get; set; }

        public PickLimitInfo PickCounters { get; set; }

        public PickLimitInfo RoundCounters { get; set; }

        public PickLimitInfo CollectCounters { get; set; }

        public bool? GameComplete { get; set; }

        public long? TotalPayout { get; set; }


        /// <summary>
        /// The three counter objects are copied so a request can change its own counters without
        /// touching the live model. Null counters stay null.
        /// </summary>
        public PickGameInfo Copy()
        {
            var pickGameInfo = (PickGameInfo)this.MemberwiseClone();

            if (this.PickCounters != null)
            {
                pickGameInfo.PickCounters = this.PickCounters.Copy();
            }

            if (this.RoundCounters != null)
            {
                pickGameInfo.RoundCounters = this.RoundCounters.Copy();
            }

            if (this.CollectCounters != null)
            {
                pickGameInfo.CollectCounters = this.CollectCounters.Copy();
            }

            return pickGameInfo;
        }
    }

    public class PickLimitInfo
    {
        /// <summary>
        /// The defaults turn into 0, not null, so a counter built here never has missing values
        /// unless they are set to null afterwards.
        /// </summary>
        public PickLimitInfo(int max=0, int complete=0)
        {
            this.Max = max;
            this.Complete = complete;
        }

        public int? Max { get; set; }

        public int? Complete { get; set; }

        public PickLimitInfo Copy()
        {
            return (PickLimitInfo)this.MemberwiseClone();
        }
    }

    
    /// <summary>
    /// Plays the same role as PickLimitInfo, but holds a required count in place of a maximum. It
    /// is used for match sets.
    /// </summary>
    public class PickRequiredInfo
    {
        public PickRequiredInfo(int required=0, int complete=0)
        {
            this.Required = required;
            this.Complete = complete;
        }

        public int? Required { get; set; }

        public int? Complete { get; set; }
        
        public PickRequiredInfo Copy()
        {
            return (PickRequiredInfo)this.MemberwiseClone();
        }
    }

    public class PickRoundInfo
    {
        public PickRoundInfo()
        {
        }

        public PickGameTypes PickType { get; set; }

        /// <summary>
        /// These are public fields rather than properties, so a serializer that reads only
        /// properties may skip them.
        /// </summary>
        public PickLimitInfo PickCounters = null;

        public PickLimitInfo CollectCounters = null;

        public long? TotalPayout { get; set; }

        public PickDefinition[] Picks { get; set; }

        public int[] PickOrder { get; set; }

        public int[] DisplayPositions { get; set; }

        public PickIndexPair[] PickHistory { get; set; }


        /// <summary>
        /// This is a shallow copy. Picks, PickOrder, DisplayPositions, PickHistory and the counters
        /// stay shared with the original.
        /// </summary>
        public virtual PickRoundInfo Copy()
        {
            return (PickRoundInfo)this.MemberwiseClone();
        }
    }

    public class PickDefinition
    {
        public PickDefinition()
        {
        }

        public PickValue[] PickValues { get; set; }

    }

    public class PickValue
    {
        public PickValue()
        {
        }

        public PickAwardType AwardType { get; set; }

        public long? Value { get; set; }

        public string Alternate { get; set; }
    }

    // The pick index informaiton needed to start, continue, or end a pick game
    public class PickIndexPair
    {
        public PickIndexPair()
        {
        }

        public int? PickIndex { get; set; }

        public int? DisplayPosition { get; set; }

        public PickIndexPair Copy()
        {
            return (PickIndexPair)this.MemberwiseClone();
        }
    }
       
}
