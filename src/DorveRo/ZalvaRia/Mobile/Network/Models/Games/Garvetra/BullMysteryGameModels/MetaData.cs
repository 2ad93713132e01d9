/*
 * Holds the game's metadata: the common data, the slots state and the bonus state, along with
 * fixed payline tables. FromDictionary builds both states from the server dictionary and registers
 * this instance with GameManager. It then sets the game to launch to the bonus when the data shows
 * a pending bonus. BonusModelUpdater reads the instance back from GameManager, so registration has
 * to happen before it runs. SetState and GetState only deal with the slots state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorveRo.MyVegas.Mobile.Network.Models.Games.GameModels;
using DorveRo.Network;
using DorveRo.Network.Models;
using Newtonsoft.Json;
using UnityEngine;


namespace DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.BullMysteryGameModels
{
	static class BonusModelUpdater
	{
		private static Dictionary<string, int> m_bonusGameToActionIndex = new Dictionary<string, int>()
        {
            {"BalanceOfFortune",     0}
        };
		
		/// <summary>
		/// bonusGameData is never read. The cast fails unless GameManager currently holds this
		/// MetaData type, and BalanceState must be set before this call.
		/// </summary>
		public static void ActivateAndInitBonus(string bonusGameType, IDictionary<string, object> bonusGameData)
		{
			MetaData Meta = (MetaData)GameManager.GetInstance().GetMetaData();
			switch(bonusGameType)
			{
				case "BalanceOfFortune":
					// Replaces the default slots game name with the bonus state's type, so the
					// bonus game launches instead.
					Meta.GameToLaunch = Meta.BalanceState.Type;
                    break;
				default:
					// Any other type is logged, and GameToLaunch is left unchanged.
					PSLog.LogError("Unable to update bonus game state of unknown type["+bonusGameType+"]", true, false);
					break;
			}
		}
	}
	
    public class MetaData : DorveRo.MyVegas.Mobile.Network.Models.Games.GameModels.MetaData
	{
        public DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.BullMysterySlotsModels.State SlotsState { get; private set; }
		public DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.BullMysteryBonusModels.State BalanceState { get; private set; }
				
        private static Dictionary<string, int> m_propIndexReferences = new Dictionary<string, int>()
        {
            {"RoundWin",        0},
            {"logo",            1},
            {"CollectorWin",    2},
            {"MasterWin",       3},
            {"CCTotalWin",      4},
            {"Bull",            5},
            {"BullWin",         6},
            {"BoF",             7},
            {"LogoWin",         8},
            {"AdvWins",         9},
            {"NukeWins",        10}
        };

        /// <summary>
        /// One shared static instance is returned to every caller of GetPaylineDisplayConfig.
        /// </summary>
        private static DorveRo.MyVegas.Mobile.Network.Models.Games.GameModels.PaylineDisplayConfig paylinesConfig = new DorveRo.MyVegas.Mobile.Network.Models.Games.GameModels.PaylineDisplayConfig(3, 5, 30, 30);

        /// <summary>
        /// There are 30 patterns, each with five values from 0 to 2. The same list object is
        /// returned by GetSlotPaylines, so any change made by a caller affects every instance.
        /// </summary>
        private static List<List<int>> PAYLINES = new List<List<int>>()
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
        /// This constructor and the next leave BalanceState null and do not register with
        /// GameManager.
        /// </summary>
        public MetaData
        (
            Common common,
            BullMysterySlotsModels.State slotsState
        )
        {
            Common = common;
            SlotsState = slotsState;
        }

        public MetaData
        (
            IDictionary<string, object> dictionary,
            Common common,
            BullMysterySlotsModels.State slotsState
        ) : base(dictionary)
        {
            Common = common;
            SlotsState = slotsState;
        }

        public MetaData
        (
            string gameToLaunch,
            Common common,
            BullMysterySlotsModels.State slotsState
        ) : base(gameToLaunch)
        {
            Common = common;
            SlotsState = slotsState;
            // The gameToLaunch passed to the base constructor is overwritten here with the
            // configured slots game name.
            GameToLaunch = ConfigManager.Config.GetGameName("BullMystery", CommonConfig.CommonGameTypes.Slots);
            BalanceState = new BullMysteryBonusModels.State("BullMystery_BalanceOfFortunes", new Dictionary<string, object>());
            // Registration comes before CheckBonusGame, because its callback,
            // ActivateAndInitBonus, reads the metadata back from GameManager.
            GameManager.GetInstance().SetMetaData(this);
			SlotsState.CheckBonusGame(BonusModelUpdater.ActivateAndInitBonus);
        }
        /// <summary>
        /// The parameterless constructor leaves both states and Common unset.
        /// </summary>
        public MetaData() { }
        public MetaData(IDictionary<string,object> dictionary) : base(dictionary) { }

		protected override void FromDictionary(IDictionary<string, object> dictionary)
		{
            GameToLaunch = ConfigManager.Config.GetGameName("BullMystery", CommonConfig.CommonGameTypes.Slots);
			Common = Common.FromDictonary(dictionary.GetObjectDictionary("Common"));
            SlotsState = new DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.BullMysterySlotsModels.State(dictionary);         
            // BalanceState is built before the bonus check below, since ActivateAndInitBonus reads
            // its Type.
            BalanceState = new DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.BullMysteryBonusModels.State("BullMystery_BalanceOfFortunes", dictionary);

			// Without this step, ActivateAndInitBonus would cast and change whatever metadata
			// GameManager held before.
			GameManager.GetInstance().SetMetaData(this);
            
            // && binds tighter than ||, so the bonus is chosen if the dictionary has a non-empty
            // BalanceOfFortuneState, or if the first BOFA entry has BScreen set.
            if (dictionary.ContainsKey("BalanceOfFortuneState") && dictionary.GetEnumerable("BalanceOfFortuneState").ToArray().Length > 0 ||
            (SlotsState.BOFA != null && SlotsState.BOFA.Length > 0 && SlotsState.BOFA[0].BScreen))
            {
                BonusModelUpdater.ActivateAndInitBonus("BalanceOfFortune", null);
            }
        }

        public override void SetState(IGameModelsState newState)
        {
            // Only this game's slots state is kept; any other state is ignored.
            if (newState is DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.BullMysterySlotsModels.State)
            {
                SlotsState = (DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.BullMysterySlotsModels.State)newState;
            }
        }

        public override IGameModelsState GetState(string stateName)
        {
            // Only "SlotsState" is resolved. Every other name, including a request for the bonus
            // state, returns null.
            switch (stateName)
            {
                case "SlotsState":
                    return SlotsState;
                default:
                    return null;
            }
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
