/*
 * Extends the base slots state for this game. Both constructors add an instant free spins
 * component, the dictionary constructor before parsing, and callers can drop the current free spin
 * state by setting it to null.
 */
using System.Collections.Generic;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using DorveRo.Network;
using DorveRo.Network.Models;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SolsticeCelebrationSlotsModels
{
    public class State : SlotsModels.State
    {
        public State() 
        {
            Init();
        }

        public State(IDictionary<string, object> dictionary) : base(dictionary)
        {
            Init();
            FromDictionary(dictionary);
        }

        public void Init()
        {
            ModelComponents.Add(new InstantFreeSpinsState());
        }

        public void ClearFreeSpinState()
        {
            FreeSpinState = null;
        }
    }
}
