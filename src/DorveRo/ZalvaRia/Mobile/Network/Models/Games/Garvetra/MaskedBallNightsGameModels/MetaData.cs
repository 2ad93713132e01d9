/*
 * Holds the Masked Ball Nights metadata: the shared Common block, the game's slots State and a
 * fixed table of 30 paylines with its display config. The gameToLaunch constructor and
 * FromDictionary take GameToLaunch from config and register the instance with GameManager. The
 * other constructors only store what they are given or pass it to the base class. GetState and
 * SetState give access to the slots state alone, and no bonus check runs here.
 */
using System.Collections.Generic;
using DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.MaskedBallNightsSlotsModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.GameModels;
using DorveRo.Network;
using DorveRo.Network.Models;
using State = DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.MaskedBallNightsSlotsModels.State;

namespace DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.MaskedBallNightsGameModels
{
    public class MetaData : DorveRo.MyVegas.Mobile.Network.Models.Games.GameModels.MetaData
    {
        // Default values for serialization/deserialization of paylines
        private static PaylineDisplayConfig paylinesConfig = new PaylineDisplayConfig(3, 5, 30, 30);
        
        /// <summary>
        /// Each entry is one payline: the row index (0 to 2) on each of the five reels, from left
        /// to right. Order matters, because the position is the payline number.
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
            new List<int> { 1, 2, 1, 0, 1 },
        };

        /// <summary>
        /// Replaced by SetState and by FromDictionary. It stays null after the parameterless
        /// constructors unless a parser fills it.
        /// </summary>
        public State SlotsState { get; private set; }

        /// <summary>
        /// Sets neither GameToLaunch nor the GameManager registration.
        /// </summary>
        public MetaData(Common common, State slotsState) 
        {
            Common = common;
            SlotsState = slotsState;
        }

        /// <summary>
        /// Common and slotsState are assigned after the base constructor has run, so they replace
        /// any values it set.
        /// </summary>
        public MetaData(IDictionary<string, object> dictionary, Common common, State slotsState) 
            : base(dictionary)
        {
            Common = common;
            SlotsState = slotsState;
        }
        
        public MetaData(string gameToLaunch, Common common, State slotsState) 
            : base(gameToLaunch)
        {
            Common = common;
            SlotsState = slotsState;
            // GameToLaunch is overwritten from config, so the gameToLaunch argument only reaches
            // the base constructor.
            GameToLaunch = ConfigManager.Config.GetGameName("Maskedballnights",CommonConfig.CommonGameTypes.Slots);
            // Every construction through this path or FromDictionary registers itself as the
            // game's current meta data.
            GameManager.GetInstance().SetMetaData(this);
        }
        
        /// <summary>
        /// Leaves Common, SlotsState and GameToLaunch unset.
        /// </summary>
        public MetaData(){}
        
        /// <summary>
        /// Passes the dictionary to the base constructor only. Nothing is read here directly.
        /// </summary>
        public MetaData(IDictionary<string, object> dictionary) 
            : base(dictionary)
        {
            
        }
        
        protected override void FromDictionary(IDictionary<string, object> dictionary)
        {
            GameToLaunch = ConfigManager.Config.GetGameName("Maskedballnights",CommonConfig.CommonGameTypes.Slots);
            // Common is read from the nested "Common" object, not from the top level.
            Common = Common.FromDictonary((dictionary.GetObjectDictionary("Common")));
            // The slots State is parsed from the whole dictionary. Its constructor attaches the
            // instant free spins component before it reads the data.
            SlotsState = new State(dictionary);
            // Registration comes last, so GameManager receives an instance whose fields are
            // already set.
            GameManager.GetInstance().SetMetaData(this);
        }
        
        public override void SetState(IGameModelsState newState)
        {
            // Only this game's State is accepted; any other state type is ignored silently.
            if(newState is State)
                SlotsState = (State) newState;
        }
        
        public override IGameModelsState GetState(string stateName)
        {
            switch(stateName)
            {
                // "SlotsState" is the only name recognised; every other name returns null.
                case "SlotsState":
                    return SlotsState;
                default:
                    return null;
            }
        }
        
        public override IPaylineDisplayConfig GetPaylineDisplayConfig()
        {
            // One static config is shared by every instance and every caller.
            return paylinesConfig;
        }

        public override List<List<int>> GetSlotPaylines()
        {
            // Every caller gets the same static list rather than a copy, so a change made through
            // it shows in every instance.
            return PAYLINES;
        }
    }
}
