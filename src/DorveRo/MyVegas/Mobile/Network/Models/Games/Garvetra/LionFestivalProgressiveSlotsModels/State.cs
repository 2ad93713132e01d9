/*
 * Slots state for this game that also carries the Balance of Fortune entries, taken from whichever
 * source the server dictionary provides. Both constructors call Init, which adds one
 * InstantFreeSpinsState to ModelComponents. MetaData reads BOFA to decide whether to launch the
 * bonus game.
 */
using DorveRo.MyVegas.Mobile.Network;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;
using DorveRo.Network;
using System.Collections.Generic;
using System.Linq;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.LionFestivalProgressiveSlotsModels
{
    public class State : DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State
    {
        public State() { Init(); }

        public State(IDictionary<string, object> dictionary) : base(dictionary)
        {
            Init();
            FromDictionary(dictionary);
        }

        public BalanceOfFortuneAvailable[] BOFA;

        public void Init()
        {
            ModelComponents.Add(new InstantFreeSpinsState());
        }

        /// <summary>
        /// If FreeSpinState has at least one entry, BOFA comes from the first entry's
        /// BalanceOfFortuneAvailable list, parsed as offers. Otherwise it comes from the top-level
        /// BalanceOfFortuneState list, parsed as recovery data. This class's parse runs before the
        /// base's.
        /// </summary>
        protected override void FromDictionary(IDictionary<string, object> dictionary)
        {
            var freeSpinState = dictionary.GetEnumerable("FreeSpinState").Select(x => x.AsObjectDictionary()).ToArray();
            if (freeSpinState != null && freeSpinState.Length > 0)
            {
                BOFA = freeSpinState[0].GetEnumerable("BalanceOfFortuneAvailable").
                Select(x => new BalanceOfFortuneAvailable(x.AsObjectDictionary(), false)).ToArray();
            }
            else
            {
				BOFA = dictionary.GetEnumerable("BalanceOfFortuneState").
				Select(x => new BalanceOfFortuneAvailable(x.AsObjectDictionary(), true)).ToArray();
            }

			base.FromDictionary(dictionary);
        }

        /// <summary>
        /// Drops the inherited FreeSpinState and leaves BOFA as it was parsed.
        /// </summary>
        public void ClearFreeSpinState()
        {
            FreeSpinState = null;
        }
    }    
}
