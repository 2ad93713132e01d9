/*
 * Game metadata for the RichesWithDaikoku slot holds the shared Common data and this game's slot
 * State, resolves the launch name through Config, and serves a fixed payline table. It can be
 * built from a server dictionary or from a launch name. Either way it registers itself with the
 * GameManager singleton and then asks the slot state to check for a bonus game, passing
 * BonusModelUpdater.ActivateAndInitBonus as the callback. Other code reaches the slot state by
 * name through GetState, or replaces it through SetState.
 */
using System.Collections.Generic;
using static ConfigManager;
using DorveRo.MyVegas.Mobile.Network.Models.Games.GameModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.RichesWithDaikokuSlotsModels;
using DorveRo.Network;
using DorveRo.Network.Models;
using UnityEngine;
using Facebook.Unity;
using State = DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.RichesWithDaikokuSlotsModels.State;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.RichesWithDaikokuGameModels
{
    /// <summary>
    /// Data coming out of outsideInterface
    /// </summary>
    public class MetaData : Network.Models.Games.GameModels.MetaData
    {
        #region Private Data Members

        static Dictionary<string, int> reelAnimationCounts;

        #endregion

        #region Constructors
        /// <summary>
        /// Stores the given objects as they are, without registering with GameManager or running
        /// the bonus check.
        /// </summary>
        public MetaData(Common common, State slotsState)
        {
            this.Common = common;
            this.SlotsState = slotsState;
        }

        public MetaData(IDictionary<string, object> dictionary, Common common, State slotsState) : base(dictionary)
        {
            this.Common = common;
            this.SlotsState = slotsState;

        }

        /// <summary>
        /// The launch name passed to the base is overwritten below by the configured name, so this
        /// argument does not decide GameToLaunch. Registration comes before the bonus check, the
        /// same order FromDictionary uses.
        /// </summary>
        public MetaData(string gameToLaunch, Common common, State slotsState) : base(gameToLaunch)
        {
            this.Common = common;
            this.SlotsState = slotsState;
            this.GameToLaunch = Config.GetGameName("RichesWithDaikoku", CommonConfig.CommonGameTypes.Slots);
            GameManager.GetInstance().SetMetaData(this);

            SlotsState.CheckBonusGame(BonusModelUpdater.ActivateAndInitBonus);
        }

        /// <summary>
        /// Assigns neither Common nor SlotsState, and neither does the dictionary-only constructor
        /// below.
        /// </summary>
        public MetaData()
        {
        }

        public MetaData(IDictionary<string, object> dictionary) : base(dictionary)
        {
        }

        #endregion

        #region Public

        public Common Common { get; private set; }       
        public State SlotsState { get; private set; }

        #endregion

        #region Override
        protected override void FromDictionary(IDictionary<string, object> dictionary)
        {
            this.GameToLaunch = Config.GetGameName("RichesWithDaikoku", CommonConfig.CommonGameTypes.Slots);
            // Common is read from the nested "Common" entry, while the slot State on the next line
            // is built from the whole dictionary, not from a sub-entry.
            Common = Common.FromDictonary(dictionary.GetObjectDictionary("Common"));
            SlotsState = new State(dictionary);
            GameManager.GetInstance().SetMetaData(this);

            SlotsState.CheckBonusGame(BonusModelUpdater.ActivateAndInitBonus);
        }

        public override void SetState(IGameModelsState newState)
        {
            // Only this game's State is kept; any other state is ignored.
            if (newState is State)
            {
                this.SlotsState = (State)newState;
            }
        }

        /// <summary>
        /// The lookup is an exact, case-sensitive match on "SlotsState"; any other name, null
        /// included, falls to default and yields null.
        /// </summary>
        public override IGameModelsState GetState(string stateName)
        {
            switch (stateName)
            {
                case "SlotsState":
                    return this.SlotsState;
                default:
                    return null;
            }
        }

        public override IPaylineDisplayConfig GetPaylineDisplayConfig()
        {
            return paylinesConfig;
        }
        #endregion

        #region Payline

        /// <summary>
        /// One static config object is shared by all instances, and GetPaylineDisplayConfig hands
        /// out this same object each time.
        /// </summary>
        static Network.Models.Games.GameModels.PaylineDisplayConfig paylinesConfig = new Network.Models.Games.GameModels.PaylineDisplayConfig(3, 5, 30, 30);
        // [reel][row] - X,Y
        static List<List<int>> PAYLINES = new List<List<int>>
        {
            new List<int>{ 1,  1,  1,  1,  1 },
            new List<int>{ 0,  0,  0,  0,  0 },
            new List<int>{ 2,  2,  2,  2,  2 },
            new List<int>{ 0,  1,  2,  1,  0 },
            new List<int>{ 2,  1,  0,  1,  2 },
            new List<int>{ 1,  2,  2,  2,  1 },
            new List<int>{ 1,  0,  0,  0,  1 },
            new List<int>{ 2,  2,  1,  2,  2 },
            new List<int>{ 0,  0,  1,  0,  0 },
            new List<int>{ 1,  1,  2,  1,  1 },
            new List<int>{ 1,  1,  0,  1,  1 },
            new List<int>{ 0,  2,  0,  2,  0 },
            new List<int>{ 2,  0,  2,  0,  2 },
            new List<int>{ 0,  1,  0,  1,  0 },
            new List<int>{ 2,  1,  2,  1,  2 },
            new List<int>{ 1,  0,  1,  0,  1 },
            new List<int>{ 1,  2,  1,  2,  1 },
            new List<int>{ 0,  1,  1,  1,  0 },
            new List<int>{ 2,  1,  1,  1,  2 },
            new List<int>{ 0,  2,  2,  2,  0 },
            new List<int>{ 2,  0,  0,  0,  2 },
            new List<int>{ 2,  0,  1,  0,  2 },
            new List<int>{ 0,  2,  1,  2,  0 },
            new List<int>{ 1,  0,  2,  0,  1 },
            new List<int>{ 1,  2,  0,  2,  1 },
            new List<int>{ 0,  0,  2,  0,  0 },
            new List<int>{ 2,  2,  0,  2,  2 },
            new List<int>{ 0,  0,  1,  2,  2 },
            new List<int>{ 2,  2,  1,  0,  0 },
            new List<int>{ 1,  2,  1,  0,  1 }
        };

        /// <summary>
        /// Returns the static PAYLINES list itself, not a copy. It holds 30 lines of five values
        /// each, and every value is 0, 1 or 2, so a caller that edits the list changes the table
        /// for every instance.
        /// </summary>
        public override List<List<int>> GetSlotPaylines()
        {
            return PAYLINES;
        }

        #endregion
    }

}
