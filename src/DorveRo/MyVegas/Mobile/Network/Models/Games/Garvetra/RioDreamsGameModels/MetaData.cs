/*
 * Holds this slot game's metadata: a Common model plus the game's State. When it is built from a
 * launch name or from server data, it registers itself with GameManager and then runs the state's
 * bonus check with the BonusModelUpdater callback. It also serves a fixed payline table and
 * payline display config, both shared by every instance. GetState exposes the state under a single
 * lookup name, and SetState replaces it only with this game's State type.
 */
using DorveRo.MyVegas.Mobile.Network.Models.Games.GameModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.RioDreamsSlotsModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;
using DorveRo.Network;
using DorveRo.Network.Models;
using System.Collections.Generic;
using State = DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.RioDreamsSlotsModels.State;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.RioDreamsGameModels
{
	public class MetaData : GameModels.MetaData
	{
		private static PaylineDisplayConfig paylinesConfig = new PaylineDisplayConfig(3, 5, 30, 30);

		/// <summary>
		/// There are 30 lines of 5 entries each, one entry per reel. Each entry is a row index from
		/// 0 to 2. GetSlotPaylines returns this same static list, so any change a caller makes to
		/// it shows up for every instance.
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

		public DorveRo.Network.Models.Common Common { get; private set; }

		public State SlotsState { get; private set; }

		public MetaData(DorveRo.Network.Models.Common common, State slotsState)
		{
			Common = common;
			SlotsState = slotsState;
		}

		public MetaData(IDictionary<string, object> dictionary, DorveRo.Network.Models.Common common, State slotsState)
			: base(dictionary)
		{
			Common = common;
			SlotsState = slotsState;
		}

		/// <summary>
		/// The gameToLaunch argument goes only to the base constructor. The GameToLaunch assigned
		/// below replaces it with the name taken from config.
		/// </summary>
		public MetaData(string gameToLaunch, DorveRo.Network.Models.Common common, State slotsState)
			: base(gameToLaunch)
		{
			Common = common;
			SlotsState = slotsState;
			// SlotsState must be assigned before CheckBonusGame is called, or that call would fail
			// on null. Registration with GameManager also happens first, so this instance is
			// already set when the bonus check runs.
			base.GameToLaunch = ConfigManager.Config.GetGameName("RioDreams", CommonConfig.CommonGameTypes.Slots);
			GameManager.GetInstance().SetMetaData(this);
			SlotsState.CheckBonusGame(BonusModelUpdater.ActivateAndInitBonus);
		}

		public MetaData()
		{
		}

		public MetaData(IDictionary<string, object> dictionary)
			: base(dictionary)
		{
		}

		protected override void FromDictionary(IDictionary<string, object> dictionary)
		{
			base.GameToLaunch = ConfigManager.Config.GetGameName("RioDreams", CommonConfig.CommonGameTypes.Slots);
			// Common comes from the nested "Common" dictionary, while the State is parsed from the
			// whole top-level dictionary.
			Common = DorveRo.Network.Models.Common.FromDictonary(dictionary.GetObjectDictionary("Common"));
			SlotsState = new State(dictionary);
			// The three symbol names are added after State has parsed the dictionary, so they
			// follow whatever the server supplied.
			SlotsState.SymbolsAtIndexPosition.Add("WOMAN_0");
			SlotsState.SymbolsAtIndexPosition.Add("WOMAN_1");
			SlotsState.SymbolsAtIndexPosition.Add("WOMAN_2");
			GameManager.GetInstance().SetMetaData(this);
			SlotsState.CheckBonusGame(BonusModelUpdater.ActivateAndInitBonus);
		}

		public override void SetState(IGameModelsState newState)
		{
			// Only this game's State is accepted; any other state leaves SlotsState untouched.
			if (newState is State)
			{
				SlotsState = (State)newState;
			}
		}

		/// <summary>
		/// Only the name "SlotsState" is recognised; any other name, including null, returns null.
		/// </summary>
		public override IGameModelsState GetState(string stateName)
		{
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
