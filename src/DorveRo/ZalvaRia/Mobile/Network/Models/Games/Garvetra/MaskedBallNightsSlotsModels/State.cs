/*
 * Slot state for this game. Both constructors add an instant free-spins component to
 * ModelComponents, and the dictionary constructor does so before parsing. FromDictionary adds
 * nothing to the base parsing, and ClearFreeSpinState drops the current free-spin state.
 */
using System.Collections.Generic;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;

namespace DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.MaskedBallNightsSlotsModels
{
    public class State : DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State
    {
        public State() {
            Init();
        }

        public State(IDictionary<string, object> dictionary) : base(dictionary) {
            Init();
            FromDictionary(dictionary);
        }


        public void Init()
        {
            ModelComponents.Add(new InstantFreeSpinsState());
            
        }
        
        protected override void FromDictionary(IDictionary<string, object> dictionary) {
            base.FromDictionary(dictionary);
        }
        
        public void ClearFreeSpinState()
        {
            FreeSpinState = null;
        }
    }
}
