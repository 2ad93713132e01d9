/*
 * Bonus state for the Balance of Fortune screen; the constructor passes the type name and
 * dictionary unchanged to the shared base.
 */
using DorveRo.MyVegas.Mobile.Network.Models.Games.BonusModels;
using System.Collections.Generic;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.AdornedPeacockBonusModels
{
  //Adorned Peacock uses the standard bonus model construct.
  public sealed class State : BonusModels.State
  {
    public State(string type, IDictionary<string, object> dictionary)
      : base(type, dictionary)
    {
    }

    public void Update(IDictionary<string, object> dictionary)
    {
    }
  }
}
