/*
 * Models this slot game's metadata: the Common block, the slots State, and a separate bonus State
 * for the balance feature. The metadata is built either from a server dictionary in FromDictionary
 * or through the game-to-launch constructor. Both paths register the instance with GameManager
 * before they check for a pending bonus. BonusModelUpdater reads that registered metadata back and
 * points GameToLaunch at the bonus state's type. A static table supplies 30 five-reel paylines,
 * and GetState exposes the slots state by name.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SparklingNightlifeSlotsModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.GameModels;
using DorveRo.Network;
using State = DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SparklingNightlifeSlotsModels.State;


namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SparklingNightlifeGameModels
{
	internal static class BonusModelUpdater
	{
		public static void ActivateAndInitBonus(string bonusGameType, IDictionary<string, object> bonusGameData)
		{
			// The explicit cast throws InvalidCastException if GameManager currently holds another
			// game's metadata.
			var md = ((MetaData)GameManager.GetInstance().GetMetaData());
			
			switch(bonusGameType)
			{
				case "BalanceOfFortune":
					// Requires BalanceState to be set already. FromDictionary and the game-to-launch
					// constructor assign it.
					md.GameToLaunch = md.BalanceState.Type ;
					break;
				default:
					// Unknown bonus types are only logged, so metadata is left unchanged.
					PSLog.LogError("Unable to update bonus game state of unknown type[" + bonusGameType + "]");
					break;
			}
			return;
		}
	}
	
	public class MetaData : Models.Games.GameModels.MetaData
	{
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

        public MetaData(string gameToLaunch, DorveRo.Network.Models.Common common, State slotsState)
            : base(gameToLaunch)
        {
            Common = common;
            SlotsState = slotsState;

            // GameToLaunch is reassigned from config after the base constructor runs, and
            // BalanceState starts from an empty dictionary.
            GameToLaunch = ConfigManager.Config.GetGameName("SparklingNightlife", CommonConfig.CommonGameTypes.Slots);
            BalanceState = new Garvetra.SparklingNightlifeBonusModels.State("SparklingNightlife_BalanceOfFortunes", new Dictionary<string, object>());
	        // Registration must come before CheckBonusGame, because the callback reads metadata
	        // back from GameManager and needs BalanceState already set.
	        GameManager.GetInstance().SetMetaData(this);

			// ActivateAndInitBonus is passed as a callback; whether it fires depends on the slots
			// state.
			SlotsState.CheckBonusGame(BonusModelUpdater.ActivateAndInitBonus);
        }

		public MetaData () : base ()
		{
		}
		public MetaData (IDictionary<string, object> dictionary) : base (dictionary)
		{
			
		}

		public DorveRo.Network.Models.Common Common { get; private set; }
		
		public State SlotsState { get; private set; }
		
		public Garvetra.SparklingNightlifeBonusModels.State BalanceState {get; private set;}


		private static PaylineDisplayConfig paylinesConfig = new PaylineDisplayConfig(3, 5,30, 30);
		/// <summary>
		/// Each inner list gives the row (0 to 2) used on each of the five reels; for example,
		/// entry 3, {0,1,2,1,0}, runs row 0, 1, 2, 1, 0. The list is static and GetSlotPaylines
		/// returns this same instance, so any change a caller makes is seen by every MetaData.
		/// </summary>
		private static List<List<int>> PAYLINES = new List<List<int>>{
			new List<int>{1,1,1,1,1}, 	// 0
			new List<int>{0,0,0,0,0}, 	// 1
			new List<int>{2,2,2,2,2}, 	// 2
			new List<int>{0,1,2,1,0}, 	// 3
			new List<int>{2,1,0,1,2}, 	// 4
			
			new List<int>{1,2,2,2,1}, 	// 5
			new List<int>{1,0,0,0,1}, 	// 6
			new List<int>{2,2,1,2,2}, 	// 7
			new List<int>{0,0,1,0,0}, 	// 8
			new List<int>{1,1,2,1,1},	// 9
			
			new List<int>{1,1,0,1,1}, 	// 10
			new List<int>{0,2,0,2,0}, 	// 11
			new List<int>{2,0,2,0,2}, 	// 12
			new List<int>{0,1,0,1,0}, 	// 13
			new List<int>{2,1,2,1,2},	// 14
			
			new List<int>{1,0,1,0,1}, 	// 15
			new List<int>{1,2,1,2,1}, 	// 16
			new List<int>{0,1,1,1,0}, 	// 17
			new List<int>{2,1,1,1,2}, 	// 18
			new List<int>{0,2,2,2,0},	// 19
			
			new List<int>{2,0,0,0,2}, 	// 20
			new List<int>{2,0,1,0,2}, 	// 21
			new List<int>{0,2,1,2,0}, 	// 22
			new List<int>{1,0,2,0,1}, 	// 23
			new List<int>{1,2,0,2,1},	// 24
			
			new List<int>{0,0,2,0,0}, 	// 25
			new List<int>{2,2,0,2,2}, 	// 26
			new List<int>{0,0,1,2,2}, 	// 27
			new List<int>{2,2,1,0,0}, 	// 28
			new List<int>{1,2,1,0,1}	// 29
		};

		protected override void FromDictionary (IDictionary<string, object> dictionary)
		{
			GameToLaunch = ConfigManager.Config.GetGameName ("SparklingNightlife", CommonConfig.CommonGameTypes.Slots);
			Common = DorveRo.Network.Models.Common.FromDictonary (dictionary.GetObjectDictionary ("Common"));
			// SlotsState parses the free-spin and balance offers into BOFA, which the check below
			// reads.
			SlotsState = new State (dictionary);
			BalanceState = new Garvetra.SparklingNightlifeBonusModels.State ("SparklingNightlife_BalanceOfFortunes", dictionary);

	        GameManager.GetInstance().SetMetaData(this);

			// The bonus activates if BalanceOfFortuneState is a non-empty list, or if the first
			// parsed offer has BScreen set; for example, one recovery entry in
			// BalanceOfFortuneState alone is enough.
			if ((dictionary.ContainsKey ("BalanceOfFortuneState") && dictionary.GetEnumerable ("BalanceOfFortuneState").ToArray ().Length > 0) || 
				(SlotsState.BOFA != null && SlotsState.BOFA.Length > 0 && SlotsState.BOFA [0].BScreen)) {
				BonusModelUpdater.ActivateAndInitBonus("BalanceOfFortune", null);
			}
		}

		public override void SetState(IGameModelsState newState)
		{
			// Only this game's State is kept; other state types are ignored.
			if (newState is State)
				SlotsState = (State)newState;
		}
		
		public override IGameModelsState GetState(string stateName)
		{
			// Only the name "SlotsState" is recognised; any other name returns null.
			switch (stateName) {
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
