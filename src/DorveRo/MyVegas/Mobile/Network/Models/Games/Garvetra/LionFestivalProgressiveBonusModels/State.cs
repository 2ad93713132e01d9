/*
 * Bonus-game state whose construction is handled entirely by the shared base State, which receives
 * the type name and dictionary unchanged.
 */
using System.Collections.Generic;
using DorveRo.Network;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.LionFestivalProgressiveBonusModels
{
    public sealed class State : Games.BonusModels.State
    {
        public State(string type, IDictionary<string, object> dictionary) : base(type, dictionary) { }

        public void Update(IDictionary<string, object> dictionary)
        {
            
        }
    }
}
