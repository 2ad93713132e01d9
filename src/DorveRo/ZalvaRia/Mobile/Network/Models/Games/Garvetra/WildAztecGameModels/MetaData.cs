/*
 * Holds this game's metadata: a Common block, a slots State and a fixed payline layout for a 3-row
 * by 5-reel grid. The constructors that take a game name, as well as FromDictionary, register the
 * instance with GameManager. Other code, such as the five-of-a-kind celebration, then reads the
 * paylines through GameManager.GetInstance().GetMetaData(). GetState exposes SlotsState under its
 * name, and SetState accepts only this game's State.
 */
using System.Collections.Generic;
using DorveRo.Network;
using DorveRo.Network.Models;
using DorveRo.ZalvaRia.Mobile.Network.Models;
using DorveRo.MyVegas.Mobile.Network.Models.Games.GameModels;
using DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.WildAztecSlotsModels;
using State = DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.WildAztecSlotsModels.State;

namespace DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.WildAztecGameModels
{
	public class MetaData : DorveRo.MyVegas.Mobile.Network.Models.Games.GameModels.MetaData
	{
		/// <summary>
		/// 3 rows by 5 reels, 30 paylines per page, 30 paylines in total.
		/// </summary>
		private static PaylineDisplayConfig paylinesConfig = new PaylineDisplayConfig(3, 5, 30, 30);
		/// <summary>
		/// Each inner list gives the row index (0 to 2) on reels 0 through 4, and the list position
		/// is the payline number. For example, entry 3, {0,1,2,1,0}, uses row 0 on reels 0 and 4,
		/// row 1 on reels 1 and 3, and row 2 on reel 2. Reordering the entries changes which line a
		/// payline number refers to.
		/// </summary>
		private static List<List<int>> PAYLINES = new List<List<int>>
		{
			new List<int> {1, 1, 1, 1, 1, },
			new List<int> {0, 0, 0, 0, 0, },
			new List<int> {2, 2, 2, 2, 2, },
			new List<int> {0, 1, 2, 1, 0, },
			new List<int> {2, 1, 0, 1, 2, },
			new List<int> {1, 2, 2, 2, 1, },
			new List<int> {1, 0, 0, 0, 1, },
			new List<int> {2, 2, 1, 2, 2, },
			new List<int> {0, 0, 1, 0, 0, },
			new List<int> {1, 1, 2, 1, 1, },
			new List<int> {1, 1, 0, 1, 1, },
			new List<int> {0, 2, 0, 2, 0, },
			new List<int> {2, 0, 2, 0, 2, },
			new List<int> {0, 1, 0, 1, 0, },
			new List<int> {2, 1, 2, 1, 2, },
			new List<int> {1, 0, 1, 0, 1, },
			new List<int> {1, 2, 1, 2, 1, },
			new List<int> {0, 1, 1, 1, 0, },
			new List<int> {2, 1, 1, 1, 2, },
			new List<int> {0, 2, 2, 2, 0, },
			new List<int> {2, 0, 0, 0, 2, },
			new List<int> {2, 0, 1, 0, 2, },
			new List<int> {0, 2, 1, 2, 0, },
			new List<int> {1, 0, 2, 0, 1, },
			new List<int> {1, 2, 0, 2, 1, },
			new List<int> {0, 0, 2, 0, 0, },
			new List<int> {2, 2, 0, 2, 2, },
			new List<int> {0, 0, 1, 2, 2, },
			new List<int> {2, 2, 1, 0, 0, },
			new List<int> {1, 2, 1, 0, 1, },
		};

        public Common Common { get; private set; }

        public State SlotsState { get; private set; }

		public MetaData(Common common, State slotsState)
		{
			Common = common;
			SlotsState = slotsState;
		}

		/// <summary>
		/// These assignments run after the base constructor, so the passed arguments are what the
		/// properties hold afterward.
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
			// This overwrites the gameToLaunch value the base received with the configured game
			// name.
			GameToLaunch = ConfigManager.Config.GetGameName("WildAztec", CommonConfig.CommonGameTypes.Slots);
			GameManager.GetInstance().SetMetaData(this);
			// The call dereferences SlotsState, so slotsState must not be null. Any bonus type
			// passed to this callback is logged as an error by BonusModelUpdater.
			SlotsState.CheckBonusGame(BonusModelUpdater.ActivateAndInitBonus);
		}

		/// <summary>
		/// Common and SlotsState stay null until they are set.
		/// </summary>
		public MetaData()
		{
		}

		public MetaData(IDictionary<string, object> dictionary) : base(dictionary)
        {
        }

        protected override void FromDictionary(IDictionary<string, object> dictionary)
        {
			GameToLaunch = ConfigManager.Config.GetGameName("WildAztec", CommonConfig.CommonGameTypes.Slots);
            // Only the "Common" sub-dictionary is read here, while the State below is built from
            // the whole dictionary.
            Common = Common.FromDictonary(JsonParsingExtensions.GetObjectDictionary(dictionary, "Common"));
            SlotsState = new State(dictionary);
			GameManager.GetInstance().SetMetaData(this); 
        }

		public override void SetState(IGameModelsState newState)
		{
			// Only this game's State is kept; any other state is ignored.
			if(newState is State)
			{
				SlotsState = (State)newState;
			}
		}

		public override IGameModelsState GetState(string stateName)
		{
			// The match is exact and case-sensitive. Any other name returns null, which callers
			// such as the spin controller check for.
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
			// The shared static list is returned directly, so a caller that mutates it changes the
			// paylines for every instance.
			return PAYLINES;
		}
	}
}
