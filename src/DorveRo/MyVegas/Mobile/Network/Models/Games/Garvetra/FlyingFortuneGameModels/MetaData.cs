/*
 * Game metadata for this slot title. It carries the shared Common model and a game-specific slots
 * State, exposes that state by name, and hands out one payline table and display config that every
 * instance shares. When it is built from a game name or from a dictionary, it fills GameToLaunch
 * from ConfigManager and registers itself with GameManager, which is where FlyingFortunePayLine
 * later reads the paylines.
 */
using System.Collections.Generic;
using DorveRo.Network;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.FlyingFortuneSlotsModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.GameModels;
using DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.FlyingFortuneGameModels;
using State = DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.FlyingFortuneSlotsModels.State;
namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.FlyingFortuneGameModels
{
	public class MetaData : GameModels.MetaData {
		
		public State SlotsState { get; private set; }
		
		public MetaData (DorveRo.Network.Models.Common common, State slotsState) {
			
			Common = common;
			SlotsState = slotsState;
		}
		
		/// <summary>
		/// Common and SlotsState are assigned after base(dictionary) returns, so the passed-in
		/// values are the ones kept.
		/// </summary>
		public MetaData(IDictionary<string, object> dictionary, DorveRo.Network.Models.Common common, State slotsState) : base(dictionary) {
			Common = common;
			SlotsState = slotsState;
			
		}
		
		public MetaData(string gameToLaunch, DorveRo.Network.Models.Common common, State slotsState) : base(gameToLaunch) {
			
			Common = common;
			SlotsState = slotsState;
			
			// The config-resolved name replaces whatever base(gameToLaunch) stored, and
			// registration with GameManager happens before the bonus check.
			GameToLaunch = ConfigManager.Config.GetGameName("FlyingFortune", CommonConfig.CommonGameTypes.Slots);
			GameManager.GetInstance().SetMetaData(this);
			
			SlotsState.CheckBonusGame(BonusModelUpdater.ActivateAndInitBonus);
		}
		
		public MetaData(){
		}
		
		public MetaData(IDictionary<string, object> dictionary) : base(dictionary){
		}
		
		private static PaylineDisplayConfig paylinesConfig = new PaylineDisplayConfig(3, 5, 30, 30);
		
		/// <summary>
		/// Thirty paylines, each holding five values from 0 to 2, one per reel;
		/// FlyingFortunePayLine mirrors each value against the visible symbol count before drawing.
		/// GetSlotPaylines returns this same list, so a change made by a caller reaches every
		/// instance.
		/// </summary>
		private static List<List<int>> PAYLINES = new List<List<int>>{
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
				new List<int>{1,2,1,0,1},
			};
		
		protected override void FromDictionary(IDictionary<string, object> dictionary)
		{
			GameToLaunch = ConfigManager.Config.GetGameName("FlyingFortune", CommonConfig.CommonGameTypes.Slots);
			Common = DorveRo.Network.Models.Common.FromDictonary(dictionary.GetObjectDictionary("Common"));
			// State is built from the whole dictionary, not from a nested entry.
			SlotsState = new State(dictionary);
			GameManager.GetInstance().SetMetaData(this);
		}
		
		public override void SetState(IGameModelsState newState)
		{
			// A null or a different state type fails the is test and leaves SlotsState unchanged.
			if(newState is State){
				SlotsState = (State)newState;
			}
		}
		
		public override IGameModelsState GetState(string stateName)
		{
			// Only the exact, case-sensitive name SlotsState is recognised; any other name yields
			// null.
			switch(stateName){
				case "SlotsState":
					return SlotsState;
				default:
					return null;
			}
		}
		
		public override IPaylineDisplayConfig GetPaylineDisplayConfig() {
			return paylinesConfig;
		}
		
		public override List<List<int>> GetSlotPaylines() {
			return PAYLINES;
		}
	}
}
