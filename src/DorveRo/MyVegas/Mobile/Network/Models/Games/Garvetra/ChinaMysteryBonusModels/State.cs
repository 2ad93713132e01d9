/*
 * Balance of Fortune bonus state that passes its type and dictionary to the base bonus State;
 * Update ignores its dictionary.
 */
namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaMysteryBonusModels
{
  using DorveRo.MyVegas.Mobile.Network.Models.Games.BonusModels;
  using System.Collections.Generic;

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
