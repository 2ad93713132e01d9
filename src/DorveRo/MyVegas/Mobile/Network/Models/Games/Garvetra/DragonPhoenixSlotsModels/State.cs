/*
 * Dragon Phoenix slot state. It adds nothing to the base state except that Init runs before
 * parsing.
 */
using System.Collections;
using System.Collections.Generic;

using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.DragonPhoenixSlotsModels
{
    public class State : DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State
    {
        public State()
        {
            Init();
        }

        public State(IDictionary<string, object> dictionary) : base(dictionary)
        {
            Init();
            // Parsing after Init lets the server values overwrite any defaults Init sets.
            FromDictionary(dictionary);
        }

        public void Init()
        {
            
        }
    }
}
