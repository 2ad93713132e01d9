/*
 * Holds this game's session metadata: the last Common result and the slot State, plus a payline
 * table and display config that every instance shares. It can be built directly from parts, or
 * filled from a server dictionary through FromDictionary, which reads Common, builds the State and
 * registers the instance with GameManager so other code reaches it through GetMetaData(). The
 * gameToLaunch constructor also registers itself and then has the state check for a bonus, routing
 * it to BonusModelUpdater. SetState and GetState expose the slot state by the name "SlotsState".
 */
namespace DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.OpulentPhoenixGameModels
{
    using DorveRo.MyVegas.Mobile.Network.Models.Games.GameModels;
    using DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.OpulentPhoenixSlotsModels;
    using DorveRo.Network;
    using DorveRo.Network.Models;
    using System.Collections.Generic;
using State = DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.OpulentPhoenixSlotsModels.State;

    public class MetaData : DorveRo.MyVegas.Mobile.Network.Models.Games.GameModels.MetaData
    {
        /// <summary>
        /// Static, so one config object is shared by every instance and returned by
        /// GetPaylineDisplayConfig.
        /// </summary>
        private static DorveRo.MyVegas.Mobile.Network.Models.Games.GameModels.PaylineDisplayConfig paylinesConfig = new DorveRo.MyVegas.Mobile.Network.Models.Games.GameModels.PaylineDisplayConfig(3, 5, 30, 30);
        /// <summary>
        /// Thirty paylines, indexed by payline id, each holding five row indices from 0 to 2, one
        /// per reel. For example, entry 3 {0, 1, 2, 1, 0} runs from row 0 on the first reel to row
        /// 2 on the third reel and back. Callers such as the five-of-a-kind celebration index this
        /// list with payline ids from spin results, so the order of the entries matters.
        /// </summary>
        private static List<List<int>> PAYLINES = new List<List<int>>
        {
            new List<int> { 1, 1, 1, 1, 1 },
            new List<int> { 0, 0, 0, 0, 0 },
            new List<int> { 2, 2, 2, 2, 2 },
            new List<int> { 0, 1, 2, 1, 0 },
            new List<int> { 2, 1, 0, 1, 2 },
            new List<int> { 1, 2, 2, 2, 1 },
            new List<int> { 1, 0, 0, 0, 1 },
            new List<int> { 2, 2, 1, 2, 2 },
            new List<int> { 0, 0, 1, 0, 0 },
            new List<int> { 1, 1, 2, 1, 1 },
            new List<int> { 1, 1, 0, 1, 1 },
            new List<int> { 0, 2, 0, 2, 0 },
            new List<int> { 2, 0, 2, 0, 2 },
            new List<int> { 0, 1, 0, 1, 0 },
            new List<int> { 2, 1, 2, 1, 2 },
            new List<int> { 1, 0, 1, 0, 1 },
            new List<int> { 1, 2, 1, 2, 1 },
            new List<int> { 0, 1, 1, 1, 0 },
            new List<int> { 2, 1, 1, 1, 2 },
            new List<int> { 0, 2, 2, 2, 0 },
            new List<int> { 2, 0, 0, 0, 2 },
            new List<int> { 2, 0, 1, 0, 2 },
            new List<int> { 0, 2, 1, 2, 0 },
            new List<int> { 1, 0, 2, 0, 1 },
            new List<int> { 1, 2, 0, 2, 1 },
            new List<int> { 0, 0, 2, 0, 0 },
            new List<int> { 2, 2, 0, 2, 2 },
            new List<int> { 0, 0, 1, 2, 2 },
            new List<int> { 2, 2, 1, 0, 0 },
            new List<int> { 1, 2, 1, 0, 1 }
        };

        /// <summary>
        /// Gets or Sets the <see cref="Common" /> in the response.
        /// </summary>
        /// <value>The last <see cref="Common" /> result of the latest game action.</value>
        public Common Common { get; private set; }

        /// <summary>
        /// Gets or Sets the Slot specific state information for the player session. Used for re-entering a running session.
        /// </summary>
        /// <value> Slot specific state information for the player session.</value>
        public State SlotsState { get; private set; }

        /// <summary>
        /// Sets only Common and SlotsState; it neither registers with GameManager nor checks for a
        /// bonus.
        /// </summary>
        public MetaData(Common common, State slotsState)
        {
            this.Common = common;
            this.SlotsState = slotsState;
        }

        /// <summary>
        /// The base receives the dictionary, then Common and SlotsState are overwritten with the
        /// passed values.
        /// </summary>
        public MetaData(IDictionary<string, object> dictionary, Common common, State slotsState) : base(dictionary)
        {
            this.Common = common;
            this.SlotsState = slotsState;
        }

        /// <summary>
        /// SlotsState must be assigned before CheckBonusGame is called on it below.
        /// </summary>
        public MetaData(string gameToLaunch, Common common, State slotsState) : base(gameToLaunch)
        {
            this.Common = common;
            this.SlotsState = slotsState;
            // The gameToLaunch argument handed to the base is replaced by the name looked up in
            // config.
            this.GameToLaunch = ConfigManager.Config.GetGameName("OpulentPhoenix", CommonConfig.CommonGameTypes.Slots);
            GameManager.GetInstance().SetMetaData(this);
            // The handler's switch has only a default case, which logs an error for whatever bonus
            // type it receives.
            this.SlotsState.CheckBonusGame(BonusModelUpdater.ActivateAndInitBonus);
        }

        /// <summary>
        /// Leaves Common and SlotsState null until they are set.
        /// </summary>
        public MetaData()
        {
        }

        public MetaData(IDictionary<string, object> dictionary) : base(dictionary)
        {
        }

        /// <summary>
        /// The State is built from the whole dictionary, not from a sub-dictionary, so slot fields
        /// are read at the top level, while Common comes from its own "Common" entry.
        /// </summary>
        protected override void FromDictionary(IDictionary<string, object> dictionary)
        {
            this.GameToLaunch = ConfigManager.Config.GetGameName("OpulentPhoenix", CommonConfig.CommonGameTypes.Slots);
            this.Common = Common.FromDictonary(dictionary.GetObjectDictionary("Common"));
            this.SlotsState = new State(dictionary);
            GameManager.GetInstance().SetMetaData(this);
        }

        /// <summary>
        /// A null argument fails the type test, so SlotsState is never cleared through this method.
        /// </summary>
        public override void SetState(IGameModelsState newState)
        {
            // Only this game's State is kept; any other state is ignored.
            if (newState is State)
            {
                this.SlotsState = (State)newState;
            }
        }

        /// <summary>
        /// "SlotsState" is the only recognised name; any other name returns null, which callers
        /// such as the spin controller must handle.
        /// </summary>
        public override IGameModelsState GetState(string stateName)
        {
            switch (stateName)
            {
                case "SlotsState":
                    return this.SlotsState;
                default:
                    return null;
            }
        }

        public override IPaylineDisplayConfig GetPaylineDisplayConfig()
        {
            return MetaData.paylinesConfig;
        }

        /// <summary>
        /// Returns the shared static list itself, so any change made by a caller affects every
        /// instance.
        /// </summary>
        public override List<List<int>> GetSlotPaylines()
        {
            return PAYLINES;
        }
    }
}
