/*
 * Holds the Solstice Celebration game's metadata: the shared Common model, this game's slots State
 * and fixed payline tables. When it is built from a launch name or from a server dictionary, it
 * resolves the game name through the config, registers itself with the GameManager singleton and
 * then asks the slots state to check for a bonus game, with BonusModelUpdater.ActivateAndInitBonus
 * as the callback. Base game-model code reaches the state through GetState and SetState, and the
 * payline layout through GetPaylineDisplayConfig and GetSlotPaylines.
 */
using System.Collections.Generic;
using DorveRo.MyVegas.Mobile.Network.Models.Games.GameModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SolsticeCelebrationSlotsModels;
using DorveRo.Network;
using DorveRo.Network.Models;
using UnityEngine;
using DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.SolsticeCelebrationGameModels;
using State = DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SolsticeCelebrationSlotsModels.State;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SolsticeCelebrationGameModels
{
    public class MetaData : GameModels.MetaData
    {
        public MetaData(Common common, State slotsState)
        {
            Common = common;
            SlotsState = slotsState;
        }

        /// <summary>
        /// Common and slotsState are assigned after base(dictionary) has run, so the passed values
        /// replace anything the base constructor set.
        /// </summary>
        public MetaData(IDictionary<string, object> dictionary, Common common, State slotsState) : base(dictionary)
        {
            Common = common;
            SlotsState = slotsState;
        }

        public MetaData(string gameToLaunch, Common common, State slotsState) : base(gameToLaunch)
        {
            Common = common;
            SlotsState = slotsState;
            // The gameToLaunch argument goes to the base constructor, but GameToLaunch is then
            // overwritten with the name from the config, so the argument's value is not kept.
            GameToLaunch = ConfigManager.Config.GetGameName("SolsticeCelebration", CommonConfig.CommonGameTypes.Slots);
            // Registration comes before the bonus check, so the callback given to CheckBonusGame
            // runs with this instance already set in the GameManager.
            GameManager.GetInstance().SetMetaData(this);

            SlotsState.CheckBonusGame(BonusModelUpdater.ActivateAndInitBonus);
        }

        /// <summary>
        /// Leaves Common and SlotsState null, so GetState returns null for "SlotsState" until
        /// SetState supplies a state.
        /// </summary>
        public MetaData() { }

        public MetaData(IDictionary<string, object> dictionary) : base(dictionary) { }

        private static PaylineDisplayConfig paylinesConfig = new PaylineDisplayConfig(3, 5, 30, 30);

        /// <summary>
        /// Thirty paylines of five values each, and every value is 0, 1 or 2. The list is static
        /// and returned as is, so a change made by any caller shows up for every instance.
        /// </summary>
        private static List<List<int>> PAYLINES = new List<List<int>>(){ 
            new List<int>() { 1, 1, 1, 1, 1 },
            new List<int>() { 0, 0, 0, 0, 0 },
            new List<int>() { 2, 2, 2, 2, 2 },
            new List<int>() { 0, 1, 2, 1, 0 },
            new List<int>() { 2, 1, 0, 1, 2 },
            new List<int>() { 1, 2, 2, 2, 1 },
            new List<int>() { 1, 0, 0, 0, 1 },
            new List<int>() { 2, 2, 1, 2, 2 },
            new List<int>() { 0, 0, 1, 0, 0 },
            new List<int>() { 1, 1, 2, 1, 1 },
            new List<int>() { 1, 1, 0, 1, 1 },
            new List<int>() { 0, 2, 0, 2, 0 },
            new List<int>() { 2, 0, 2, 0, 2 },
            new List<int>() { 0, 1, 0, 1, 0 },
            new List<int>() { 2, 1, 2, 1, 2 },
            new List<int>() { 1, 0, 1, 0, 1 },
            new List<int>() { 1, 2, 1, 2, 1 },
            new List<int>() { 0, 1, 1, 1, 0 },
            new List<int>() { 2, 1, 1, 1, 2 },
            new List<int>() { 0, 2, 2, 2, 0 },
            new List<int>() { 2, 0, 0, 0, 2 },
            new List<int>() { 2, 0, 1, 0, 2 },
            new List<int>() { 0, 2, 1, 2, 0 },
            new List<int>() { 1, 0, 2, 0, 1 },
            new List<int>() { 1, 2, 0, 2, 1 },
            new List<int>() { 0, 0, 2, 0, 0 },
            new List<int>() { 2, 2, 0, 2, 2 },
            new List<int>() { 0, 0, 1, 2, 2 },
            new List<int>() { 2, 2, 1, 0, 0 },
            new List<int>() { 1, 2, 1, 0, 1 }            
        };

        public Common Common { get; private set; }
        public State SlotsState { get; private set; }

        protected override void FromDictionary(IDictionary<string, object> dictionary)
        {
            GameToLaunch = ConfigManager.Config.GetGameName("SolsticeCelebration", CommonConfig.CommonGameTypes.Slots);
            Common = Common.FromDictonary(dictionary.GetObjectDictionary("Common"));
            // The whole dictionary, not a nested entry as with Common, is handed to the State
            // constructor.
            SlotsState = new State(dictionary);
            GameManager.GetInstance().SetMetaData(this);

            SlotsState.CheckBonusGame(BonusModelUpdater.ActivateAndInitBonus);
        }

        public override void SetState(IGameModelsState newState)
        {
            // Only this game's State is kept; any other state is silently ignored.
            if (newState is State)
            {
                SlotsState = (State)newState;
            } 
        }

        /// <summary>
        /// Matching is exact and case-sensitive: only "SlotsState" returns the slots state, and any
        /// other name, null included, falls to default and yields null.
        /// </summary>
        public override IGameModelsState GetState(string stateName)
        {
            IGameModelsState state = null;

            switch (stateName)
            {
                case "SlotsState":
                    state = SlotsState;
                    break;

                default:                    
                    break;
            }
            return state;
        }

        public override IPaylineDisplayConfig GetPaylineDisplayConfig()
        {
            return paylinesConfig;
        }

        public override List<List<int>> GetSlotPaylines()
        {
            return PAYLINES;
        }
    }
}
