using System.Collections.Generic;
using System.Linq;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;
using DorveRo.Network;
using UnityEngine;

namespace DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.BullMysterySlotsModels
{
    /// <summary>
    /// Extends the slots state with the BOFA entries, read from the first FreeSpinState record
    /// before the base parses the rest. Both constructors call Init, so an InstantFreeSpinsState
    /// model component is always registered.
    /// </summary>
    public class State : DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State
    {
        public BalanceOfFortuneAvailable[] BOFA;

        public State() { Init(); }

        public State(IDictionary<string, object> dictionary) : base(dictionary)
        {
            Init();
            FromDictionary(dictionary);
        }

        public void Init()
        {
            ModelComponents.Add(new InstantFreeSpinsState());
        }

        protected override void FromDictionary(IDictionary<string, object> dictionary)
        {
            // Only the first FreeSpinState entry is read. If that list is empty, BOFA stays null,
            // which MetaData checks for before indexing.
            var state = dictionary.GetEnumerable("FreeSpinState").Select(x => x.AsObjectDictionary()).ToArray();
            if (state != null && state.Length > 0)
            {
                BOFA = state[0].GetEnumerable("BalanceOfFortuneAvailable").Select(x => new BalanceOfFortuneAvailable(x.AsObjectDictionary())).ToArray();
            }
            // BOFA is read first, and the base then parses the same dictionary.
            base.FromDictionary(dictionary);
        }

        public void ClearFreeSpinState()
        {
            // Clears only the inherited FreeSpinState. BOFA keeps its last value.
            FreeSpinState = null;
        }
    }
}
