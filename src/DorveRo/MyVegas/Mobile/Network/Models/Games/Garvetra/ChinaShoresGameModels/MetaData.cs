/*
 * Game model for ChinaShores, holding Common data, the slots State and the Balance of Fortune
 * bonus State, plus a fixed 3×5 reel layout and payline table. FromDictionary and the recovery
 * constructor both register the instance with GameManager before checking for a bonus. That order
 * matters because BonusModelUpdater finds the metadata through GameManager, not through a
 * parameter. Only SlotsState can later be swapped or looked up by name, while BalanceState is
 * fixed when the model is built.
 */
using System.Collections.Generic;
using System.Linq;
using DorveRo.Network;
using DorveRo.MyVegas.Mobile.Network.Models.Games.GameModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaShoresSlotsModels;
using DorveRo.Network.Models;
using State = DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaShoresSlotsModels.State;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaShoresGameModels
{
	public class MetaData : GameModels.MetaData
	{
		/// <summary>
		/// The grid size and payline counts are fed into the shared PaylineDisplayConfig below.
		/// </summary>
		public const int ROWS = 3;
		public const int COLUMNS = 5;
		public const int PAYLINE_PER_PAGE = 30;
		public const int TOTAL_PAYLINES = 30;

		// Paylines
		private static PaylineDisplayConfig paylinesConfig =
			new PaylineDisplayConfig(MetaData.ROWS, MetaData.COLUMNS,
				MetaData.PAYLINE_PER_PAGE, MetaData.TOTAL_PAYLINES);

		/// <summary>
		/// Each inner list gives a row index from 0 to 2 for each of the five columns.
		/// GetSlotPaylines hands out this same static list, so a change made by a caller reaches
		/// every instance.
		/// </summary>
		private static List<List<int>> PAYLINES = new List<List<int>> { 
			new List<int> { 1, 1, 1, 1, 1}, 
			new List<int> { 0, 0, 0, 0, 0}, 
			new List<int> { 2, 2, 2, 2, 2}, 
			new List<int> { 0, 1, 2, 1, 0}, 
			new List<int> { 2, 1, 0, 1, 2}, 
			new List<int> { 1, 2, 2, 2, 1}, 
			new List<int> { 1, 0, 0, 0, 1}, 
			new List<int> { 2, 2, 1, 2, 2}, 
			new List<int> { 0, 0, 1, 0, 0}, 
			new List<int> { 1, 1, 2, 1, 1}, 
			new List<int> { 1, 1, 0, 1, 1}, 
			new List<int> { 0, 2, 0, 2, 0}, 
			new List<int> { 2, 0, 2, 0, 2}, 
			new List<int> { 0, 1, 0, 1, 0}, 
			new List<int> { 2, 1, 2, 1, 2}, 
			new List<int> { 1, 0, 1, 0, 1}, 
			new List<int> { 1, 2, 1, 2, 1}, 
			new List<int> { 0, 1, 1, 1, 0}, 
			new List<int> { 2, 1, 1, 1, 2}, 
			new List<int> { 0, 2, 2, 2, 0}, 
			new List<int> { 2, 0, 0, 0, 2}, 
			new List<int> { 2, 0, 1, 0, 2}, 
			new List<int> { 0, 2, 1, 2, 0}, 
			new List<int> { 1, 0, 2, 0, 1}, 
			new List<int> { 1, 2, 0, 2, 1}, 
			new List<int> { 0, 0, 2, 0, 0}, 
			new List<int> { 2, 2, 0, 2, 2}, 
			new List<int> { 0, 0, 1, 2, 2}, 
			new List<int> { 2, 2, 1, 0, 0}, 
			new List<int> { 1, 2, 1, 0, 1}, 
			new List<int> { 1, 1, 1, 1, 1}, 
			new List<int> { 0, 0, 0, 0, 0}, 
			new List<int> { 2, 2, 2, 2, 2}, 
			new List<int> { 0, 1, 2, 1, 0}, 
			new List<int> { 2, 1, 0, 1, 2}, 
			new List<int> { 1, 2, 2, 2, 1}, 
			new List<int> { 1, 0, 0, 0, 1}, 
			new List<int> { 2, 2, 1, 2, 2}, 
			new List<int> { 0, 0, 1, 0, 0}, 
			new List<int> { 1, 1, 2, 1, 1}, 
			new List<int> { 1, 1, 0, 1, 1}, 
			new List<int> { 0, 2, 0, 2, 0}, 
			new List<int> { 2, 0, 2, 0, 2}, 
			new List<int> { 0, 1, 0, 1, 0}, 
			new List<int> { 2, 1, 2, 1, 2}, 
			new List<int> { 1, 0, 1, 0, 1}, 
			new List<int> { 1, 2, 1, 2, 1}, 
			new List<int> { 0, 1, 1, 1, 0}, 
			new List<int> { 2, 1, 1, 1, 2}, 
			new List<int> { 0, 2, 2, 2, 0}, 
			new List<int> { 2, 0, 0, 0, 2}, 
			new List<int> { 2, 0, 1, 0, 2}, 
			new List<int> { 0, 2, 1, 2, 0}, 
			new List<int> { 1, 0, 2, 0, 1}, 
			new List<int> { 1, 2, 0, 2, 1}, 
			new List<int> { 0, 0, 2, 0, 0}, 
			new List<int> { 2, 2, 0, 2, 2}, 
			new List<int> { 0, 0, 1, 2, 2}, 
			new List<int> { 2, 2, 1, 0, 0}, 
			new List<int> { 1, 2, 1, 0, 1} 
		};

		public State SlotsState { get; private set; }
		public ChinaShoresBonusModels.State BalanceState { get; private set; }

		/// <summary>
		/// These first two constructors leave BalanceState null and do not register the instance,
		/// so no bonus should be activated for such an object.
		/// </summary>
		public MetaData (Common common, State slotsState)
		{
			this.Common = common;
			this.SlotsState = slotsState;
		}

		public MetaData (IDictionary<string, object> dictionary, Common common, State slotsState) : base(dictionary)
		{
			this.Common = common;
			this.SlotsState = slotsState;
		}

		/// <summary>
		/// The gameToLaunch passed to base is overwritten by the configured slots game name on the
		/// next lines.
		/// </summary>
		public MetaData (string gameToLaunch, Common common, State slotsState) : base(gameToLaunch)
		{
			this.Common = common;
			this.SlotsState = slotsState;
			this.GameToLaunch = ConfigManager.Config.GetGameName ("ChinaShores", CommonConfig.CommonGameTypes.Slots);
			this.BalanceState = new ChinaShoresBonusModels.State("ChinaShores_BalanceOfFortunes", new Dictionary<string, object>());

			// Registration must come before CheckBonusGame, since ActivateAndInitBonus fetches the
			// metadata from GameManager and would otherwise update whatever instance was
			// registered before.
			GameManager.GetInstance().SetMetaData(this);

			// BalanceState is set above so a BalanceOfFortune bonus found here has a state to read.
			this.SlotsState.CheckBonusGame (BonusModelUpdater.ActivateAndInitBonus);
		} // Created for recovery

		public MetaData () {}
		public MetaData (IDictionary<string, object> dictionary) : base(dictionary) {}

		protected override void FromDictionary(IDictionary<string, object> dictionary)
		{
			// Stored in 'GameToLaunch' after being run through ConfigManager
			// Most likely of the type 'GameModet' which is what the view will eventually check it against
			GameToLaunch = ConfigManager.Config.GetGameName ("ChinaShores", CommonConfig.CommonGameTypes.Slots);
			// Common is read from the nested "Common" dictionary.
			Common = Common.FromDictonary(dictionary.GetObjectDictionary("Common"));
			// The slots State takes its BOFA list from FreeSpinState or from
			// BalanceOfFortuneState.
			SlotsState = new State(dictionary);
			BalanceState = new ChinaShoresBonusModels.State("ChinaShores_BalanceOfFortunes", dictionary);
			// Same ordering rule as the recovery constructor: register before any bonus
			// activation.
			GameManager.GetInstance().SetMetaData(this);

			// The bonus launches if a top-level BalanceOfFortuneState array is non-empty or the
			// first BOFA entry has BScreen set. BOFA built from BalanceOfFortuneState never has
			// BScreen set, so that source relies on the first test.
			if ((dictionary.ContainsKey("BalanceOfFortuneState") && dictionary.GetEnumerable("BalanceOfFortuneState").ToArray().Length > 0) ||
				(SlotsState.BOFA != null && SlotsState.BOFA.Length > 0 && SlotsState.BOFA[0].BScreen))
			{
				BonusModelUpdater.ActivateAndInitBonus ("BalanceOfFortune", null);
			}
		}

		public override void SetState(IGameModelsState newState)
		{
			// A state of any other type is ignored without error, and BalanceState is never
			// replaced here.
			if (newState is State)
			{
				SlotsState = (State)newState;
			}
		}

		public override IGameModelsState GetState (string stateName)
		{
			// Only "SlotsState" resolves; every other name, including the balance state, returns
			// null.
			switch (stateName)
			{
			case "SlotsState":
				return SlotsState;
			default:
				return null;
			}
		}

		public override IPaylineDisplayConfig GetPaylineDisplayConfig ()
		{
			return paylinesConfig;
		}

		// Get the payline symbol paths
		public override List<List<int>> GetSlotPaylines(){
			return PAYLINES;
		}
	}

}
