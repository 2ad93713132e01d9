/*
 * Builds this game's metadata from server state. FromDictionary, or the gameToLaunch constructor,
 * sets the launch name from config and fills Common, the slots State and the balance bonus State.
 * It then registers the object with GameManager and checks whether the bonus screen is pending.
 * BonusModelUpdater reads that registered metadata back from GameManager, so registration must
 * come first; when the bonus is pending, it points GameToLaunch at the bonus state's type. The
 * class also serves a fixed table of 30 paylines and a shared display config, and exposes the
 * slots state by name.
 */
using System.Collections.Generic;
using System.Linq;
using DorveRo.MyVegas.Mobile.Network.Models.Games.GameModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.MayanChiefBonusModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.MayanChiefSlotsModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using DorveRo.Network;
using DorveRo.Network.Models;
using UnityEngine;
using static UnityEngine.Object;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.MayanChiefGameModels
{

    /// <summary>
    /// Applies a bonus-game type to the metadata currently registered with GameManager;
    /// bonusGameData is never read.
    /// </summary>
    static class BonusModelUpdater
    {
        public static void ActivateAndInitBonus(string bonusGameType, IDictionary<string, object> bonusGameData)
        {

            // The cast needs GameManager to hold this game's MetaData. That is why FromDictionary
            // and the gameToLaunch constructor register themselves before calling in here.
            var metaData = (MetaData)GameManager.GetInstance().GetMetaData();
            switch (bonusGameType)
            {
                case "BalanceOfFortune":
                    // Moves the launch target from the slots game to the bonus state's type.
                    // BalanceState must already be assigned on the registered metadata.
                    metaData.GameToLaunch = metaData.BalanceState.Type;
                    break;
                default:
                    // An unknown type only logs an error and leaves GameToLaunch unchanged.
                    PSLog.LogError("Unable to update bonus game state of unknown type[" + bonusGameType + "]");
                    break;
            }
        }
    }

    public class MetaData : GameModels.MetaData
    {
        /// <summary>
        /// Unlike the gameToLaunch constructor, this one leaves BalanceState null and does not
        /// register with GameManager.
        /// </summary>
        public MetaData(Common common, MayanChiefSlotsModels.State slotsState)
        {
            Common = common;
            SlotsState = slotsState;
        }

        public MetaData(IDictionary<string, object> dictionary, Common common, MayanChiefSlotsModels.State slotsState) : base(dictionary)
        {
            Common = common;
            SlotsState = slotsState;
        }

        public MetaData(string gameToLaunch, Common common, MayanChiefSlotsModels.State slotsState) : base(gameToLaunch)
        {
            Common = common;
            SlotsState = slotsState;
            // The gameToLaunch argument reaches only the base constructor; here it is replaced
            // with the configured slots game name.
            GameToLaunch = ConfigManager.Config.GetGameName("MayanChief", global::CommonConfig.CommonGameTypes.Slots);
            BalanceState = new MayanChiefBonusModels.State("MayanChief_BalanceOfFortunes", new Dictionary<string, object>());
            // Both registration and BalanceState must come before CheckBonusGame. Its callback
            // reads the metadata back from GameManager and then uses BalanceState.Type.
            GameManager.GetInstance().SetMetaData(this);
            SlotsState.CheckBonusGame((type, data) => BonusModelUpdater.ActivateAndInitBonus(type, data));
        }

        public MetaData()
        {
        }

        public MetaData(IDictionary<string, object> dictionary) : base(dictionary)
        {
        }
        /// <summary>
        /// Static, so every MetaData instance returns this same config object.
        /// </summary>
        private static PaylineDisplayConfig paylinesConfig = new PaylineDisplayConfig(3, 5, 30, 30);
        /// <summary>
        /// Thirty lists of five values, each value 0, 1 or 2. GetSlotPaylines returns this one
        /// static list rather than a copy, so a caller that edits it changes it for all instances.
        /// </summary>
        private static List<List<int>> PAYLINES = new List<List<int>>
        {
                   new List<int>{1,1,1,1,1},
            new List<int>{0,0,0,0,0},
            new List<int>{2,2,2,2,2},
            new List<int>{0,1,2,1,0},
            new List<int>{2,1,0,1,2},
            new List<int>{1,2,2,2,1},
            new List<int>{1,0,0,0,1},
            new List<int>{2,2,1,2,2},
            new List<int>{0,0,1,0,0},
            new List<int>{1,1,2,1,1},
            new List<int>{1,1,0,1,1},
            new List<int>{0,2,0,2,0},
            new List<int>{2,0,2,0,2},
            new List<int>{0,1,0,1,0},
            new List<int>{2,1,2,1,2},
            new List<int>{1,0,1,0,1},
            new List<int>{1,2,1,2,1},
            new List<int>{0,1,1,1,0},
            new List<int>{2,1,1,1,2},
            new List<int>{0,2,2,2,0},
            new List<int>{2,0,0,0,2},
            new List<int>{2,0,1,0,2},
            new List<int>{0,2,1,2,0},
            new List<int>{1,0,2,0,1},
            new List<int>{1,2,0,2,1},
            new List<int>{0,0,2,0,0},
            new List<int>{2,2,0,2,2},
            new List<int>{0,0,1,2,2},
            new List<int>{2,2,1,0,0},
            new List<int>{1,2,1,0,1}
        };
    
        public MayanChiefSlotsModels.State SlotsState { get; private set; }
        public MayanChiefBonusModels.State BalanceState { get; private set; }

        protected override void FromDictionary(IDictionary<string, object> dictionary)
        {
            GameToLaunch = ConfigManager.Config.GetGameName("MayanChief", global::CommonConfig.CommonGameTypes.Slots);
            Common = Common.FromDictonary(dictionary.GetObjectDictionary("Common"));

            // Built from the whole dictionary; its BOFA array feeds the bonus check below.
            SlotsState = new MayanChiefSlotsModels.State(dictionary);

            BalanceState = new MayanChiefBonusModels.State("MayanChief_BalanceOfFortunes", dictionary);
            // This follows the same order as the gameToLaunch constructor: register first, then
            // run the bonus check, which reads that registration.
            GameManager.GetInstance().SetMetaData(this);

            // && binds tighter than ||. The bonus therefore starts when BalanceOfFortuneState is
            // present and non-empty, or when the first BOFA entry has BScreen set. Example: an
            // empty BalanceOfFortuneState with BOFA[0].BScreen true still activates it. A missing
            // BalanceOfFortuneState with BOFA null or empty does not.
            if (dictionary.ContainsKey("BalanceOfFortuneState") &&
                                dictionary.GetEnumerable("BalanceOfFortuneState").ToArray().Length > 0 ||
                                (SlotsState.BOFA != null && SlotsState.BOFA.Length > 0 &&
                                 SlotsState.BOFA[0].BScreen))
            {
                BonusModelUpdater.ActivateAndInitBonus("BalanceOfFortune", null);
            }
        }

        /// <summary>
        /// Sets the slots state of the game.
        /// </summary>
        /// <param name="newState">The new state.</param>
        public override void SetState(IGameModelsState newState)
        {
            // Only this game's State is kept; any other state is ignored.
            if (newState is MayanChiefSlotsModels.State)
            {
                SlotsState = (MayanChiefSlotsModels.State)newState;
            }
        }

        /// <summary>
        /// Gets the state of the game.
        /// </summary>
        /// <param name="stateName">Name of the state.</param>
        public override IGameModelsState GetState(string stateName)
        {
            // Only "SlotsState" is recognized. Every other name, including any meant for
            // BalanceState, returns null.
            switch (stateName)
            {
                case "SlotsState":
                    return SlotsState;
            }
            return null;
        }

        /// <summary>
        /// Gets the payline display configuration.
        /// </summary>
        /// <returns>The _payline display config for the corresponding game.</returns>
        public override IPaylineDisplayConfig GetPaylineDisplayConfig()
        {
            return paylinesConfig;
        }

        /// <summary>
        /// Gets the list of the game's payLines
        /// </summary>
        /// <returns>The list of the payLines contained within a game</returns>
        public override List<List<int>> GetSlotPaylines()
        {
            return PAYLINES;
        }
    }
}
