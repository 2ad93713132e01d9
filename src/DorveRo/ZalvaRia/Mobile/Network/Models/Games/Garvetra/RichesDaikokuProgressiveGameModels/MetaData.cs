/*
 * Holds this game's model metadata: a Common model, this game's slots State, and a static payline
 * layout. The constructors that take parts only store them. The gameToLaunch constructor and
 * FromDictionary also look up the game name from config and register this instance with
 * GameManager. They then call CheckBonusGame with BonusModelUpdater.ActivateAndInitBonus.
 * SlotsState must be set before that call. GetState returns the slots state by name, and SetState
 * replaces it only when given this game's State type.
 */
using DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.RichesDaikokuProgressiveSlotsModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.GameModels;
using DorveRo.Network;
using System;
using System.Collections.Generic;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.RichesDaikokuProgressiveGameModels;
using Object = System.Object;

namespace DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.RichesDaikokuProgressiveGameModels
{
	public class MetaData : DorveRo.MyVegas.Mobile.Network.Models.Games.GameModels.MetaData
	{
	    private static Dictionary<String, Int32> symbolMap;

		/// <summary>
		/// Only stores the two models: it does not register with GameManager or run the bonus
		/// check.
		/// </summary>
		public MetaData(DorveRo.Network.Models.Common common, DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.RichesDaikokuProgressiveSlotsModels.State slotsState)
		{
			Common = common;
			SlotsState = slotsState;
		}

		public MetaData (IDictionary<string,object> dictionary, DorveRo.Network.Models.Common common, DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.RichesDaikokuProgressiveSlotsModels.State slotsState) : base(dictionary)
		{
			Common = common;
			SlotsState = slotsState;
		}
		public MetaData (string gameToLaunch, DorveRo.Network.Models.Common common, DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.RichesDaikokuProgressiveSlotsModels.State slotsState) : base(gameToLaunch)
		{
			Common = common;
			SlotsState = slotsState;
			// Set after base(gameToLaunch) runs, so the config lookup decides the final name
			// whatever was passed in.
			GameToLaunch = ConfigManager.Config.GetGameName("RichesDaikokuProgressive", CommonConfig.CommonGameTypes.Slots);
			GameManager.GetInstance().SetMetaData(this);

			// Runs last, after SlotsState is assigned and the instance is registered; a null
			// slotsState would throw here.
			SlotsState.CheckBonusGame (BonusModelUpdater.ActivateAndInitBonus);
		}

		public MetaData ()
		{
		}

		public MetaData (IDictionary<string,object> dictionary) : base(dictionary)
		{
		}

		private static PaylineDisplayConfig paylinesConfig = new PaylineDisplayConfig(3, 5, 30, 30);
		/// <summary>
		/// Thirty entries of five values, each 0, 1 or 2. GetSlotPaylines hands out this same list
		/// object, so any change to it is seen by every MetaData.
		/// </summary>
		private static List<List<int>> PAYLINES = new List<List<int>>() {
			new List<int>(){1, 1, 1, 1, 1},
			new List<int>(){0, 0, 0, 0, 0},
			new List<int>(){2, 2, 2, 2, 2},
			new List<int>(){0, 1, 2, 1, 0},
			new List<int>(){2, 1, 0, 1, 2},
			new List<int>(){1, 2, 2, 2, 1},
			new List<int>(){1, 0, 0, 0, 1},
			new List<int>(){2, 2, 1, 2, 2},
			new List<int>(){0, 0, 1, 0, 0},
			new List<int>(){1, 1, 2, 1, 1},
			new List<int>(){1, 1, 0, 1, 1},
			new List<int>(){0, 2, 0, 2, 0},
			new List<int>(){2, 0, 2, 0, 2},
			new List<int>(){0, 1, 0, 1, 0},
			new List<int>(){2, 1, 2, 1, 2},
			new List<int>(){1, 0, 1, 0, 1},
			new List<int>(){1, 2, 1, 2, 1},
			new List<int>(){0, 1, 1, 1, 0},
			new List<int>(){2, 1, 1, 1, 2},
			new List<int>(){0, 2, 2, 2, 0},
			new List<int>(){2, 0, 0, 0, 2},
			new List<int>(){2, 0, 1, 0, 2},
			new List<int>(){0, 2, 1, 2, 0},
			new List<int>(){1, 0, 2, 0, 1},
			new List<int>(){1, 2, 0, 2, 1},
			new List<int>(){0, 0, 2, 0, 0},
			new List<int>(){2, 2, 0, 2, 2},
			new List<int>(){0, 0, 1, 2, 2},
			new List<int>(){2, 2, 1, 0, 0},
			new List<int>(){1, 2, 1, 0, 1}
		};   



		/// <summary>
		/// Only this game's slots State replaces SlotsState; any other state kind leaves it unchanged.
		/// </summary>
		public override void SetState(IGameModelsState newState)
		{
			if (newState is DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.RichesDaikokuProgressiveSlotsModels.State) {
				SlotsState = ((DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.RichesDaikokuProgressiveSlotsModels.State)newState);
			}
		}

		public DorveRo.Network.Models.Common Common { get; private set; }
		public DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.RichesDaikokuProgressiveSlotsModels.State SlotsState { get; private set; }

		protected override void FromDictionary(IDictionary<string, object> dictionary)
		{
			GameToLaunch = ConfigManager.Config.GetGameName("RichesDaikokuProgressive", CommonConfig.CommonGameTypes.Slots);
			// Common is read from the nested "Common" dictionary. SlotsState is built from the
			// whole top-level dictionary instead.
			Common = DorveRo.Network.Models.Common.FromDictonary(dictionary.GetObjectDictionary("Common"));
			SlotsState = new DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.RichesDaikokuProgressiveSlotsModels.State(dictionary);
			// Registration and the bonus check follow the same order as in the gameToLaunch
			// constructor.
			GameManager.GetInstance().SetMetaData(this);

			SlotsState.CheckBonusGame (BonusModelUpdater.ActivateAndInitBonus);
		}

		public override IGameModelsState GetState(string stateName)
		{
			// Only the exact, case-sensitive name "SlotsState" matches; any other name, including
			// null, returns null.
			switch(stateName) {
			case "SlotsState":
				return this.SlotsState;
			default:
				return null;
			};
		}

		public override IPaylineDisplayConfig GetPaylineDisplayConfig()
		{
			return MetaData.paylinesConfig;
		}

		public override List<List<Int32>> GetSlotPaylines()
		{
		    return MetaData.PAYLINES;
		}
	}
}
