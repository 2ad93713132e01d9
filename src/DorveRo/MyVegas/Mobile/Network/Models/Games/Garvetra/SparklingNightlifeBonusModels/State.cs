/*
 * Bonus-state model that passes its type name and dictionary straight to the base State; Update
 * accepts a dictionary but changes nothing.
 */
using System.Collections.Generic;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SparklingNightlifeBonusModels
{
    public sealed class State : Models.Games.BonusModels.State
    {
        public State(string type, IDictionary<string, object> dictionary) : base(type, dictionary)
        {
        }

        public void Update(IDictionary<string, object> dictionary)
        {
        }
    }
}
