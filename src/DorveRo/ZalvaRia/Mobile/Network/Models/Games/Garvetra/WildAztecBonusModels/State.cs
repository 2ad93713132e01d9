/*
 * Specializes the shared bonus State for this game. The type and dictionary go straight to the
 * base constructor, and Update leaves the object unchanged.
 */
using System.Collections.Generic;
using DorveRo.Network;
using DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.WildAztecGameModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.BonusModels;

namespace DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.WildAztecBonusModels
{
    public sealed class State : DorveRo.MyVegas.Mobile.Network.Models.Games.BonusModels.State
    {
        public State(string type, IDictionary<string, object> dictionary) : base(type, dictionary)
        {             
        }

        public void Update(IDictionary<string, object> dictionary)
        {
        }
    }
}
