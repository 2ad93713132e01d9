/*
 * Defines this game's MetaData, which carries the common data, the slots state and the Balance of
 * Fortune state. It also supplies the fixed 3×5 grid and payline tables. When built from a server
 * dictionary or from a launch name, the instance registers itself with GameManager. It then
 * decides whether Balance of Fortune should launch. BonusModelUpdater does that switch by reading
 * the registered metadata back from GameManager. For this reason, registration has to come before
 * any call into it.
 */
using DorveRo.Network;
using DorveRo.Network.Models;
using DorveRo.MyVegas.Mobile.Network.Models.Games.GameModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.LionFestivalBonusModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.LionFestivalSlotsModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.LionFestivalGameModels
{
    static class BonusModelUpdater
    {
        /// <summary>
        /// The metadata is fetched from GameManager and cast to this game's MetaData. The cast
        /// throws if another game's metadata is registered at that point. Only "BalanceOfFortune"
        /// is handled; any other type is logged, and GameToLaunch stays unchanged.
        /// </summary>
        public static void ActivateAndInitBonus(string bonusGameType, IDictionary<string, object> bonusGameData)
        {
            MetaData md = (MetaData)GameManager.GetInstance().GetMetaData();
            switch (bonusGameType)
            {
                case "BalanceOfFortune":
                    // This points the launcher at the bonus state's type, which is
                    // "LionFestival_BalanceOfFortunes" for the states these constructors create.
                    md.GameToLaunch = md.BalanceState.Type;
                    break;
                default:
                    PSLog.LogError("Unable to update bonus game state of unknown type[" + bonusGameType + "]");
                    break;
            }
        }
    }

    public class MetaData : DorveRo.MyVegas.Mobile.Network.Models.Games.GameModels.MetaData
    {
        /// <summary>
        /// Grid and payline sizes used to build the shared paylinesConfig.
        /// </summary>
        public const int ROWS = 3;
        public const int COLUMNS = 5;
        public const int PAYLINE_PER_PAGE = 30;
        public const int TOTAL_PAYLINES = 30;

        public MetaData(Common common, LionFestivalSlotsModels.State slotsState)
        {
            Common = common;
            SlotsState = slotsState;
        }

        public MetaData(IDictionary<string, object> dictionary, Common common, LionFestivalSlotsModels.State slotsState)
            : base(dictionary)
        {
            Common = common;
            SlotsState = slotsState;
        }

        public MetaData(string gameToLaunch, Common common, LionFestivalSlotsModels.State slotsState)
            : base(gameToLaunch)
        {
            Common = common;
            SlotsState = slotsState;
            // The launch name passed to base is replaced here by the configured slots name.
            // CheckBonusGame can then swap it for the bonus type.
            GameToLaunch = ConfigManager.Config.GetGameName("LionFestival", CommonConfig.CommonGameTypes.Slots);
            BalanceState = new LionFestivalBonusModels.State("LionFestival_BalanceOfFortunes", new Dictionary<string, object>());
            // Registration must come before CheckBonusGame. Its callback reads metadata from
            // GameManager, and registering first ensures it updates this instance.
            GameManager.GetInstance().SetMetaData(this);
            SlotsState.CheckBonusGame(new Action<string, IDictionary<string, object>>(BonusModelUpdater.ActivateAndInitBonus));
        }

        public MetaData() { }

        public MetaData(IDictionary<string, object> dictionary)
            : base(dictionary) { }

        /// <summary>
        /// Static, so every MetaData instance returns this same config object.
        /// </summary>
        static PaylineDisplayConfig paylinesConfig = new PaylineDisplayConfig(ROWS, COLUMNS, PAYLINE_PER_PAGE, TOTAL_PAYLINES);
        /// <summary>
        /// Each row gives one row index (0 = top, 2 = bottom) per reel for one payline; {0, 1, 2,
        /// 1, 0} is a V from top to bottom and back. Rows 30 to 59 repeat rows 0 to 29 in the same
        /// order, so index n and n + 30 give the same line.
        /// </summary>
        static List<List<int>> PAYLINES = new List<List<int>>
        {
             // From Garvetra Spec
            new List<int>{1, 1, 1, 1, 1}
            ,new List<int>{0, 0, 0, 0, 0}
            ,new List<int>{2, 2, 2, 2, 2}
            ,new List<int>{0, 1, 2, 1, 0}
            ,new List<int>{2, 1, 0, 1, 2}
            ,new List<int>{1, 2, 2, 2, 1}
            ,new List<int>{1, 0, 0, 0, 1}
            ,new List<int>{2, 2, 1, 2, 2}
            ,new List<int>{0, 0, 1, 0, 0}
            ,new List<int>{1, 1, 2, 1, 1}
            ,new List<int>{1, 1, 0, 1, 1}
            ,new List<int>{0, 2, 0, 2, 0}
            ,new List<int>{2, 0, 2, 0, 2}
            ,new List<int>{0, 1, 0, 1, 0}
            ,new List<int>{2, 1, 2, 1, 2}
            ,new List<int>{1, 0, 1, 0, 1}
            ,new List<int>{1, 2, 1, 2, 1}
            ,new List<int>{0, 1, 1, 1, 0}
            ,new List<int>{2, 1, 1, 1, 2}
            ,new List<int>{0, 2, 2, 2, 0}
            ,new List<int>{2, 0, 0, 0, 2}
            ,new List<int>{2, 0, 1, 0, 2}
            ,new List<int>{0, 2, 1, 2, 0}
            ,new List<int>{1, 0, 2, 0, 1}
            ,new List<int>{1, 2, 0, 2, 1}
            ,new List<int>{0, 0, 2, 0, 0}
            ,new List<int>{2, 2, 0, 2, 2}
            ,new List<int>{0, 0, 1, 2, 2}
            ,new List<int>{2, 2, 1, 0, 0}
            ,new List<int>{1, 2, 1, 0, 1}

        	,new List<int>{1, 1, 1, 1, 1}
			,new List<int>{0, 0, 0, 0, 0}
			,new List<int>{2, 2, 2, 2, 2}
			,new List<int>{0, 1, 2, 1, 0}
            ,new List<int>{2, 1, 0, 1, 2}
            ,new List<int>{1, 2, 2, 2, 1}
            ,new List<int>{1, 0, 0, 0, 1}
            ,new List<int>{2, 2, 1, 2, 2}
            ,new List<int>{0, 0, 1, 0, 0}
            ,new List<int>{1, 1, 2, 1, 1}
            ,new List<int>{1, 1, 0, 1, 1}
            ,new List<int>{0, 2, 0, 2, 0}
            ,new List<int>{2, 0, 2, 0, 2}
            ,new List<int>{0, 1, 0, 1, 0}
            ,new List<int>{2, 1, 2, 1, 2}
            ,new List<int>{1, 0, 1, 0, 1}
            ,new List<int>{1, 2, 1, 2, 1}
            ,new List<int>{0, 1, 1, 1, 0}
            ,new List<int>{2, 1, 1, 1, 2}
            ,new List<int>{0, 2, 2, 2, 0}
            ,new List<int>{2, 0, 0, 0, 2}
            ,new List<int>{2, 0, 1, 0, 2}
            ,new List<int>{0, 2, 1, 2, 0}
            ,new List<int>{1, 0, 2, 0, 1}
            ,new List<int>{1, 2, 0, 2, 1}
            ,new List<int>{0, 0, 2, 0, 0}
            ,new List<int>{2, 2, 0, 2, 2}
            ,new List<int>{0, 0, 1, 2, 2}
            ,new List<int>{2, 2, 1, 0, 0}
            ,new List<int>{1, 2, 1, 0, 1}
        };

        public LionFestivalSlotsModels.State SlotsState { get; private set; }
        public LionFestivalBonusModels.State BalanceState { get; private set; }
        protected override void FromDictionary(IDictionary<string, object> dictionary)
        {
            // The slots game name is the default launch target. The check at the end replaces it
            // when a Balance of Fortune state is found.
            GameToLaunch = ConfigManager.Config.GetGameName("LionFestival", CommonConfig.CommonGameTypes.Slots);

            Common = Common.FromDictonary(dictionary.GetObjectDictionary("Common"));
            SlotsState = new LionFestivalSlotsModels.State(dictionary);
            BalanceState = new LionFestivalBonusModels.State("LionFestival_BalanceOfFortunes", dictionary);

            // Registered before the check below, because ActivateAndInitBonus reads the metadata
            // from GameManager.
            GameManager.GetInstance().SetMetaData(this);

            // Two sources can trigger the bonus. BOFA entries parsed from BalanceOfFortuneState
            // are read in recovery mode and never set BScreen. That is why the raw key is tested
            // separately from the BScreen flag.
            if ((dictionary.ContainsKey("BalanceOfFortuneState")//Check for state when meta pulled from our server, restoring game
                 && ((System.Collections.Generic.IEnumerable<object>)dictionary.GetEnumerable("BalanceOfFortuneState")).ToArray().Length != 0)//Check for state when meta pulled from Garvetra Slot Game, and not restoring game.
                || (SlotsState.BOFA != null && SlotsState.BOFA.Length > 0 && SlotsState.BOFA[0].BScreen))//Check for state when meta pulled from our server and not restoring game - executed when starting a fresh session after login.
            {
                BonusModelUpdater.ActivateAndInitBonus("BalanceOfFortune", null);
            }
        }

        public override void SetState(IGameModelsState newState)
        {
            // Only this game's state is kept; any other state is ignored.
            if (newState is LionFestivalSlotsModels.State)
            {
                SlotsState = (LionFestivalSlotsModels.State)newState;
            }
        }

        public override IGameModelsState GetState(string stateName)
        {
            // Only "SlotsState" resolves. Any other name, including one for the balance state,
            // returns null.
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
            // Returns the shared static list itself. Callers index it directly by payline number,
            // and changes to it would affect every instance.
            return PAYLINES;
        }
    }
}
