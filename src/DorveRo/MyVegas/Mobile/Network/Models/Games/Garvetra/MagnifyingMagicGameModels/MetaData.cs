/*
 * Holds the model for this slot game: the shared Common data, the slots State, and a fixed
 * 100-line payline table on a five-row, five-reel grid. Building from a game name or from a
 * dictionary follows one order: take the configured game name, set Common and the state, register
 * the instance with GameManager, then run the state's bonus check with the local
 * ActivateAndInitBonus as callback. The other constructors only store the Common and state they
 * are given. GetState and SetState let callers read or replace the slots state, and the payline
 * getters hand out the static table and its display config.
 */
using System.Collections.Generic;
using DorveRo.Network;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.MagnifyingMagicSlotsModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.MagnifyingMagicGameModels
{	
    /// <summary>
    /// Because this class is declared inside this namespace, the unqualified BonusModelUpdater used
    /// by MetaData below binds here ahead of any same-named type from an enclosing namespace or a
    /// using directive.
    /// </summary>
    internal static class BonusModelUpdater
    {
        public static void ActivateAndInitBonus(string bonusGameType, IDictionary<string, object> bonusGameData)
        {
        }
    }

    public class MetaData : GameModels.MetaData
    {
        public State SlotsState { get; private set; }

        /// <summary>
        /// Paylines are 100 lines across 5 reels, each entry a row index per reel.
        /// </summary>
        static GameModels.PaylineDisplayConfig paylinesConfig                  = new GameModels.PaylineDisplayConfig(5, 5, 30, 100);

        /// <summary>
        /// Each row lists one symbol row per reel, from 0 to 4; the payline view reverses them so
        /// that 0 is the bottom.
        /// </summary>
        static List<List<int>> PAYLINES                                        = new List<List<int>> { 
            new List<int>{1, 1, 1, 1, 1},new List<int> {0, 0, 0, 0, 0},new List<int> {2, 2, 2, 2, 2}, new List<int> {3, 3, 3, 3, 3},new List<int> {3, 0, 0, 0, 3},
            new List<int>{0, 4, 4, 4, 0}, new List<int> {0, 3, 3, 3, 0}, new List<int> {1, 4, 4, 4, 1}, new List<int> {2, 4, 4, 4, 2}, new List<int> {3, 1, 1, 1, 3},
            new List<int>{1, 3, 3, 3, 1}, new List<int> {2, 1, 1, 1, 2}, new List<int> {1, 2, 2, 2, 1}, new List<int> {2, 0, 0, 0, 2}, new List<int> {0, 2, 2, 2, 0},
            new List<int>{0, 1, 1, 1, 0}, new List<int> {2, 3, 3, 3, 2}, new List<int> {3, 4, 4, 4, 3}, new List<int> {1, 1, 0, 1, 1}, new List<int> {0, 0, 1, 0, 0},
            new List<int>{3, 3, 2, 3, 3}, new List<int> {2, 2, 3, 2, 2}, new List<int> {1, 1, 2, 1, 1}, new List<int> {2, 2, 0, 2, 2}, new List<int> {0, 0, 2, 0, 0},
            new List<int>{3, 3, 1, 3, 3}, new List<int> {1, 1, 3, 1, 1}, new List<int> {2, 2, 4, 2, 2}, new List<int> {3, 3, 0, 3, 3}, new List<int> {0, 0, 3, 0, 0},
            new List<int>{1, 1, 4, 1, 1}, new List<int> {0, 1, 0, 1, 0}, new List<int> {1, 2, 1, 2, 1}, new List<int> {3, 2, 3, 2, 3}, new List<int> {3, 4, 3, 4, 3},
            new List<int>{0, 2, 0, 2, 0}, new List<int> {2, 0, 2, 0, 2}, new List<int> {2, 4, 2, 4, 2}, new List<int> {1, 3, 1, 3, 1}, new List<int> {1, 3, 4, 3, 1},
            new List<int>{2, 4, 3, 4, 2}, new List<int> {2, 3, 4, 3, 2}, new List<int> {3, 2, 1, 2, 3}, new List<int> {0, 1, 2, 1, 0}, new List<int> {3, 0, 2, 0, 3},
            new List<int>{1, 4, 1, 4, 1}, new List<int> {0, 4, 0, 4, 0}, new List<int> {3, 0, 4, 0, 3}, new List<int> {1, 4, 0, 4, 1}, new List<int> {2, 0, 4, 0, 2},
            new List<int>{1, 0, 0, 0, 1}, new List<int> {3, 2, 2, 2, 3}, new List<int> {2, 2, 1, 2, 2}, new List<int> {0, 0, 4, 0, 0}, new List<int> {3, 3, 4, 3, 3},
            new List<int>{1, 0, 1, 0, 1}, new List<int> {2, 1, 2, 1, 2}, new List<int> {2, 3, 2, 3, 2}, new List<int> {3, 1, 2, 1, 3}, new List<int> {0, 2, 1, 2, 0},
            new List<int>{2, 0, 1, 0, 2}, new List<int> {1, 3, 2, 3, 1}, new List<int> {2, 3, 1, 3, 2}, new List<int> {2, 1, 3, 1, 2}, new List<int> {3, 4, 2, 4, 3},
            new List<int>{1, 0, 2, 0, 1}, new List<int> {3, 2, 4, 2, 3}, new List<int> {3, 1, 0, 1, 3}, new List<int> {0, 4, 3, 4, 0}, new List<int> {3, 2, 0, 2, 3},
            new List<int>{1, 2, 4, 2, 1}, new List<int> {2, 1, 0, 1, 2}, new List<int> {1, 2, 3, 2, 1}, new List<int> {0, 2, 3, 2, 0}, new List<int> {3, 4, 1, 4, 3},
            new List<int>{0, 1, 4, 1, 0}, new List<int> {2, 3, 0, 3, 2}, new List<int> {1, 0, 3, 0, 1}, new List<int> {3, 0, 1, 0, 3}, new List<int> {0, 3, 4, 3, 0},
            new List<int>{3, 4, 0, 4, 3}, new List<int> {0, 2, 4, 2, 0}, new List<int> {1, 4, 3, 4, 1}, new List<int> {0, 3, 2, 3, 0}, new List<int> {0, 4, 2, 4, 0},
            new List<int>{1, 0, 4, 0, 1}, new List<int> {2, 4, 0, 4, 2}, new List<int> {0, 4, 1, 4, 0}, new List<int> {3, 1, 4, 1, 3}, new List<int> {1, 4, 2, 4, 1},
            new List<int>{0, 1, 3, 1, 0}, new List<int> {2, 4, 1, 4, 2}, new List<int> {2, 1, 4, 1, 2}, new List<int> {0, 3, 1, 3, 0}, new List<int> {3, 1, 3, 1, 3},
            new List<int>{1, 2, 0, 2, 1}, new List<int> {1, 3, 0, 3, 1}, new List<int> {2, 0, 3, 0, 2}, new List<int> {0, 3, 0, 3, 0}, new List<int> {3, 0, 3, 0, 3}
        };
			
        /// <summary>
        /// Stores the given objects as they are, with no registration and no bonus check.
        /// </summary>
        public MetaData(DorveRo.Network.Models.Common common, State slotsState)
        {
            this.Common = common;
            this.SlotsState = slotsState;
        }

        /// <summary>
        /// These assignments run after the base constructor has returned, so they replace any
        /// Common or SlotsState the base set from the dictionary.
        /// </summary>
        public MetaData(IDictionary<string, object> dictionary, DorveRo.Network.Models.Common common, State slotsState)
            : base(dictionary)
        {
            this.Common = common;
            this.SlotsState = slotsState;
        }

        /// <summary>
        /// Common and SlotsState come from the arguments, not from parsed data, and slotsState must
        /// not be null because CheckBonusGame is called on it.
        /// </summary>
        public MetaData(string gameToLaunch, DorveRo.Network.Models.Common common, State slotsState)
            : base(gameToLaunch)
        {
            this.Common = common;
            this.SlotsState = slotsState;

            // Overrides the name passed in with the configured name for this game.
            GameToLaunch = ConfigManager.Config.GetGameName("MagnifyingMagic", CommonConfig.CommonGameTypes.Slots);

            // Registers this instance globally before the bonus check so that any bonus activation
            // sees the current metadata.
            GameManager.GetInstance().SetMetaData(this);

            // The callback does nothing, so this call only runs the base bonus check.
            SlotsState.CheckBonusGame(BonusModelUpdater.ActivateAndInitBonus);
        }

        /// <summary>
        /// SlotsState stays null unless the base sets it through an override, so
        /// GetState(State.KEY) then returns null.
        /// </summary>
        public MetaData()
        { }

        public MetaData(IDictionary<string, object> dictionary) : base(dictionary) { }

        /// <summary>
        /// Builds fresh Common and SlotsState objects each time it runs, so any earlier values are
        /// dropped.
        /// </summary>
        protected override void FromDictionary(IDictionary<string, object> dictionary)
        {
            GameToLaunch = ConfigManager.Config.GetGameName("MagnifyingMagic", CommonConfig.CommonGameTypes.Slots);

            // Written with global:: so that Common names the type rather than the inherited
            // property of the same name.
            Common = global::DorveRo.Network.Models.Common.FromDictonary(dictionary.GetObjectDictionary("Common"));

            // Rebuilds state from the full dictionary, since the state reads its own keys from it.
            SlotsState = new State(dictionary);

            GameManager.GetInstance().SetMetaData(this);

            // Runs on every parse, so each new dictionary checks the freshly built state for a
            // bonus.
            SlotsState.CheckBonusGame(BonusModelUpdater.ActivateAndInitBonus);
        }

        /// <summary>
        /// The caller's object is stored by reference, so later changes to it show through
        /// SlotsState.
        /// </summary>
        public override void SetState(IGameModelsState newState)
        {
            // Any other state type is ignored and the current one is kept.
            if (newState is State)
                SlotsState = (State)newState;
        }

        public override IGameModelsState GetState(string stateName)
        {
            switch (stateName)
            {
                // Uses the State.KEY constant instead of a literal, so callers must pass exactly
                // that string.
                case State.KEY:
                    return SlotsState;
                default:
                    // Only State.KEY resolves; every other name gives null, which callers must
                    // check for.
                    return null;
            }
        }

        public override IPaylineDisplayConfig GetPaylineDisplayConfig()
        {
            // Returns the single static config shared by all instances, so changing it affects
            // every game model.
            return paylinesConfig;
        }

        public override List<List<int>> GetSlotPaylines()
        {
            // Returns the one static list itself rather than a copy, so a caller that edits it
            // changes the paylines for every instance.
            return PAYLINES;
        }
    }
}
