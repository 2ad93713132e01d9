/*
 * Game-level model for a five-reel, three-row slot. It holds the slots State and the bonus
 * BalanceState, serves the fixed payline table and display config, and decides on load whether the
 * bonus game should launch. The dictionary load and the gameToLaunch constructor both set
 * GameToLaunch to the slots game and register this instance with GameManager before running the
 * bonus check. That order matters because BonusModelUpdater reads the registered MetaData and then
 * overwrites GameToLaunch.
 */
using Newtonsoft.Json;
using DorveRo.Network;
using DorveRo.Network.Models;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.LionFestivalProgressiveSlotsModels;
using System.Collections.Generic;
using System.Linq;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.LionFestivalProgressiveGameModels
{
    public class MetaData : DorveRo.MyVegas.Mobile.Network.Models.Games.GameModels.MetaData
    {
        /// <summary>
        /// Every payline row has COLUMNS entries, and each entry is a row index from 0 to ROWS - 1.
        /// </summary>
        public const int ROWS = 3;
        public const int COLUMNS = 5;
        public const int PAYLINE_PER_PAGE = 30;
        public const int TOTAL_PAYLINES = 30;

        /// <summary>
        /// Built once and shared by every instance; GetPaylineDisplayConfig returns this same
        /// object.
        /// </summary>
        private static DorveRo.MyVegas.Mobile.Network.Models.Games.GameModels.PaylineDisplayConfig paylinesConfig = new DorveRo.MyVegas.Mobile.Network.Models.Games.GameModels.PaylineDisplayConfig(ROWS, COLUMNS, PAYLINE_PER_PAGE, TOTAL_PAYLINES);

        /// <summary>
        /// Sets only Common and SlotsState. BalanceState stays null, GameToLaunch is not set, and
        /// nothing is registered with GameManager.
        /// </summary>
        public MetaData(Common common, State slotsState)
        {
            Common = common;
            SlotsState = slotsState;
        }

        /// <summary>
        /// Entry i gives, reel by reel from left to right, the row used by payline i; for example
        /// {0,1,2,1,0} uses rows 0, 1, 2, 1, 0. The list holds sixty entries, and the last thirty
        /// repeat the first thirty in the same order.
        /// </summary>
        private static List<List<int>> PAYLINES = new List<List<int>>()
        {
new List<int> {1,1,1,1,1},
new List<int> {0,0,0,0,0},
new List<int> {2,2,2,2,2},
new List<int> {0,1,2,1,0},
new List<int> {2,1,0,1,2},
new List<int> {1,2,2,2,1},
new List<int> {1,0,0,0,1},
new List<int> {2,2,1,2,2},
new List<int> {0,0,1,0,0},
new List<int> {1,1,2,1,1},
new List<int> {1,1,0,1,1},
new List<int> {0,2,0,2,0},
new List<int> {2,0,2,0,2},
new List<int> {0,1,0,1,0},
new List<int> {2,1,2,1,2},
new List<int> {1,0,1,0,1},
new List<int> {1,2,1,2,1},
new List<int> {0,1,1,1,0},
new List<int> {2,1,1,1,2},
new List<int> {0,2,2,2,0},
new List<int> {2,0,0,0,2},
new List<int> {2,0,1,0,2},
new List<int> {0,2,1,2,0},
new List<int> {1,0,2,0,1},
new List<int> {1,2,0,2,1},
new List<int> {0,0,2,0,0},
new List<int> {2,2,0,2,2},
new List<int> {0,0,1,2,2},
new List<int> {2,2,1,0,0},
new List<int> {1,2,1,0,1},
new List<int> {1,1,1,1,1},
new List<int> {0,0,0,0,0},
new List<int> {2,2,2,2,2},
new List<int> {0,1,2,1,0},
new List<int> {2,1,0,1,2},
new List<int> {1,2,2,2,1},
new List<int> {1,0,0,0,1},
new List<int> {2,2,1,2,2},
new List<int> {0,0,1,0,0},
new List<int> {1,1,2,1,1},
new List<int> {1,1,0,1,1},
new List<int> {0,2,0,2,0},
new List<int> {2,0,2,0,2},
new List<int> {0,1,0,1,0},
new List<int> {2,1,2,1,2},
new List<int> {1,0,1,0,1},
new List<int> {1,2,1,2,1},
new List<int> {0,1,1,1,0},
new List<int> {2,1,1,1,2},
new List<int> {0,2,2,2,0},
new List<int> {2,0,0,0,2},
new List<int> {2,0,1,0,2},
new List<int> {0,2,1,2,0},
new List<int> {1,0,2,0,1},
new List<int> {1,2,0,2,1},
new List<int> {0,0,2,0,0},
new List<int> {2,2,0,2,2},
new List<int> {0,0,1,2,2},
new List<int> {2,2,1,0,0},
new List<int> {1,2,1,0,1},
        };

        public State SlotsState { get; private set; }
        public LionFestivalProgressiveBonusModels.State BalanceState { get; private set; }

        /// <summary>
        /// Common and SlotsState are assigned after the base constructor has run, so these
        /// arguments replace anything the base set.
        /// </summary>
        public MetaData(IDictionary<string, object> dictionary, Common common, State slotsState) : base(dictionary)
        {
            Common = common;
            SlotsState = slotsState;
        }

        /// <summary>
        /// SlotsState must be assigned before CheckBonusGame runs. SetMetaData must come before it
        /// too, because the callback fetches this instance from GameManager. BalanceState starts
        /// from an empty dictionary.
        /// </summary>
        public MetaData(string gameToLaunch, Common common, State slotsState) : base(gameToLaunch)
        {
            Common = common;
            SlotsState = slotsState;

            // Replaces whatever base(gameToLaunch) set with the configured slots game name; a
            // bonus found just below may replace it again.
            GameToLaunch = ConfigManager.Config.GetGameName("LionFestivalProgressive", CommonConfig.CommonGameTypes.Slots);
            BalanceState = new LionFestivalProgressiveBonusModels.State("LionFestivalProgressive_BalanceOfFortunes", new Dictionary<string, object>());

            GameManager.GetInstance().SetMetaData(this);
            SlotsState.CheckBonusGame(BonusModelUpdater.ActivateAndInitBonus);
        }

        public MetaData()
        {
        }

        public MetaData(IDictionary<string, object> dictionary) : base(dictionary)
        {
        }

        /// <summary>
        /// Rebuilds everything from one server dictionary: Common comes from its "Common"
        /// sub-dictionary, and both states read the same top-level dictionary.
        /// </summary>
        protected override void FromDictionary(IDictionary<string, object> dictionary)
        {
            GameToLaunch = ConfigManager.Config.GetGameName("LionFestivalProgressive", CommonConfig.CommonGameTypes.Slots);
            Common = Common.FromDictonary(dictionary.GetObjectDictionary("Common"));

            SlotsState = new State(dictionary);
            BalanceState = new LionFestivalProgressiveBonusModels.State("LionFestivalProgressive_BalanceOfFortunes", dictionary);

            GameManager.GetInstance().SetMetaData(this);

            // Because && binds tighter than ||, the bonus launches if either BalanceOfFortuneState
            // is a non-empty list or the first BOFA entry has BScreen set. For example, an empty
            // BalanceOfFortuneState with BOFA[0].BScreen true still launches.
            if (dictionary.ContainsKey("BalanceOfFortuneState") && dictionary.GetEnumerable("BalanceOfFortuneState").ToArray().Length != 0  || 
                SlotsState.BOFA != null && SlotsState.BOFA.Length > 0 && SlotsState.BOFA[0].BScreen)
            {
                BonusModelUpdater.ActivateAndInitBonus("BalanceOfFortune", null);

            }
        }

        public override void SetState(IGameModelsState newState)
        {
            // Only this game's State is kept; any other state is ignored.
            if (newState is State)
            {
                SlotsState = (State)newState;
            }
        }

        /// <summary>
        /// Only "SlotsState" resolves; any other name, including one for the bonus state, returns
        /// null.
        /// </summary>
        public override IGameModelsState GetState(string stateName)
        {
            switch (stateName)
            {
                case "SlotsState":
                    return SlotsState;
                default: return null;
            }
        }

        public override IPaylineDisplayConfig GetPaylineDisplayConfig()
        {
            return paylinesConfig;
        }
        
        /// <summary>
        /// Returns the shared static list itself, so any change a caller makes affects every
        /// MetaData.
        /// </summary>
        public override List<List<int>> GetSlotPaylines()
        {
            return PAYLINES;
        }
    }
}
