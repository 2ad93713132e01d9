/*
 * Builds the request bodies that a pick game sends to the server. The base helper holds a
 * game-model helper and a writable-model helper, and Init creates both through overridable factory
 * methods. The accept/reject, match and concentration subclasses override those factories and the
 * two request builders. CreatePickRequest packs the writable model's pick counters and pending
 * pick. CreateGameCompleteRequest asks the game-model helper for the current round and packs that
 * round's pick history, and match games also add match-set counters and match history. Init must
 * run before either builder, because both builders read the helpers that Init assigns.
 */
using System;


namespace GameEngine2.ModelStrategies
{
    public class GE2PickAcceptRejectGameNetworkModelHelper : GE2PickGameNetworkModelHelper
    {
        public GE2PickAcceptRejectGameNetworkModelHelper() : base()
        {
            
        }

        /// <summary>
        /// Init calls this virtual factory, so this override puts the accept/reject helper pair in
        /// place before any request is built.
        /// </summary>
        protected override IGE2PickGameHelperGameModel CreateGameModelHelper()
        {
            return new GE2PickAcceptRejectGameHelperGameModel();
        }


        protected override IGE2PickGameHelperWritableModel CreateWritableModelHelper()
        {
            return new GE2PickAcceptRejectGameHelperWritableModel();
        }

        public override Object CreatePickRequest()
        {
            // The request constructor copies the counters and the pick pair, so later changes to
            // the writable model do not change this body. A null PickCounters or pick request
            // makes that Copy call throw.
            return new GE2PickAcceptRejectGamePickRequestModelStrategy(WritableModelHelper.GetPickGameInfo().PickCounters, WritableModelHelper.GetPickRequest());
        }

        public override Object CreateGameCompleteRequest()
        {
            var currentRound = GameModelHelper.GetCurrentRound();
            // Pick history is taken for the round that the game-model helper reports as current.
            // The history is copied into a new array, and a null history leaves the request's
            // PickHistory unset.
            return new GE2PickAcceptRejectGameCompleteRequestModelStrategy(WritableModelHelper.GetPickGameInfo().PickCounters, WritableModelHelper.GetPickHistory(currentRound));
        }
    }

    public class GE2PickConcentrationMatchGameNetworkModelHelper : GE2PickGameNetworkModelHelper
    {
        public GE2PickConcentrationMatchGameNetworkModelHelper() : base()
        {
            
        }

        protected override IGE2PickGameHelperGameModel CreateGameModelHelper()
        {
            return new GE2PickConcentrationMatchGameHelperGameModel();
        }

        protected override IGE2PickGameHelperWritableModel CreateWritableModelHelper()
        {
            return new GE2PickConcentrationMatchGameHelperWritableModel();
        }

        public override Object CreatePickRequest()
        {
            // Concentration picks are sent with the plain match-game request type. The match-set
            // counters are read by casting the writable model's game info to MatchGameInfo.
            return new GE2PickMatchGamePickRequestModelStrategy(WritableModelHelper.GetPickGameInfo().PickCounters, (WritableModelHelper.GetPickGameInfo() as MatchGameInfo).MatchSetCounters, WritableModelHelper.GetPickRequest());
        }

        public override Object CreateGameCompleteRequest()
        {
            var currentRound = GameModelHelper.GetCurrentRound();
            // The writable helper is cast to the match-game writable type to read match history.
            // When either history is null, the match request constructor traces an error and
            // leaves that field null.
            return new GE2PickMatchGameCompleteRequestModelStrategy(WritableModelHelper.GetPickGameInfo().PickCounters, (WritableModelHelper.GetPickGameInfo() as MatchGameInfo).MatchSetCounters, WritableModelHelper.GetPickHistory(currentRound), (WritableModelHelper as GE2PickMatchGameHelperWritableModel).GetMatchHistory(currentRound));
        }
    }

    public class GE2PickGameNetworkModelHelper : IGE2PickGameNetworkModelHelper
    {
        /// <summary>
        /// These are the event names that the network strategy dispatches after a pick response or
        /// a game-over response succeeds.
        /// </summary>
        public const string GE2PICKGAMEVENT_PICK_REPSONSE_RECEIVED = "GE2PickGamePickResponseReceived";
        public const string GE2PICKGAMEVENT_GAME_OVER_REPSONSE_RECEIVED = "GE2PickGameGameOverResponseReceived";

        /// <summary>
        /// Init assigns this field, and it stays null until Init runs.
        /// </summary>
        protected IGE2PickGameHelperGameModel gameModelHelper = null;

        protected IGE2PickGameHelperGameModel GameModelHelper
        {
            get { return this.gameModelHelper; }
            set { this.gameModelHelper = value; }
        }


        /// <summary>
        /// This is a factory hook: each subclass returns its own game-model helper type, and Init
        /// calls it.
        /// </summary>
        protected virtual IGE2PickGameHelperGameModel CreateGameModelHelper()
        {
            return new GE2PickGameHelperGameModel();
        }


        protected IGE2PickGameHelperWritableModel writableModelHelper = null;

        protected IGE2PickGameHelperWritableModel WritableModelHelper
        {
            get { return this.writableModelHelper; }
            set { this.writableModelHelper = value; }
        }


        protected virtual IGE2PickGameHelperWritableModel CreateWritableModelHelper()
        {
            return new GE2PickGameHelperWritableModel();
        }


        /// <summary>
        /// Each call replaces both helpers with new instances, so any state held by the previous
        /// helpers is dropped.
        /// </summary>
        public virtual void Init()
        {
            this.GameModelHelper = CreateGameModelHelper();
            this.WritableModelHelper = CreateWritableModelHelper();
        }

        public virtual Object CreatePickRequest()
        {
            // The generic body carries only pick counters and the pending pick pair. The request
            // constructor marks the game as not complete.
            return new GE2PickGamePickRequestModelStrategy(WritableModelHelper.GetPickGameInfo().PickCounters, WritableModelHelper.GetPickRequest());
        }

        public virtual Object CreateGameCompleteRequest()
        {
            var currentRound = GameModelHelper.GetCurrentRound();
            // The complete request sets GameComplete to true and carries the current round's pick
            // history.
            return new GE2PickGameCompleteRequestModelStrategy(WritableModelHelper.GetPickGameInfo().PickCounters, WritableModelHelper.GetPickHistory(currentRound));
        }
    }

    public class GE2PickMatchGameNetworkModelHelper : GE2PickGameNetworkModelHelper
    {
        public GE2PickMatchGameNetworkModelHelper() : base()
        {
            
        }

        protected override IGE2PickGameHelperGameModel CreateGameModelHelper()
        {
            return new GE2PickMatchGameHelperGameModel();
        }

        protected override IGE2PickGameHelperWritableModel CreateWritableModelHelper()
        {
            return new GE2PickMatchGameHelperWritableModel();
        }

        public override Object CreatePickRequest()
        {
            // Builds the same body as the concentration helper: pick counters, match-set counters
            // and the pending pick, each copied by the request constructor.
            return new GE2PickMatchGamePickRequestModelStrategy(WritableModelHelper.GetPickGameInfo().PickCounters, (WritableModelHelper.GetPickGameInfo() as MatchGameInfo).MatchSetCounters, WritableModelHelper.GetPickRequest());
        }

        public override Object CreateGameCompleteRequest()
        {
            var currentRound = GameModelHelper.GetCurrentRound();
            // The current round selects both the pick history and the match history, so the server
            // receives the picks and the matches for the same round.
            return new GE2PickMatchGameCompleteRequestModelStrategy(WritableModelHelper.GetPickGameInfo().PickCounters, (WritableModelHelper.GetPickGameInfo() as MatchGameInfo).MatchSetCounters, WritableModelHelper.GetPickHistory(currentRound), (WritableModelHelper as GE2PickMatchGameHelperWritableModel).GetMatchHistory(currentRound));
        }
    }
}
