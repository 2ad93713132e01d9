/*
 * Slot state for this game, adding an InstantFreeSpinsState component and the Balance of Fortune
 * offers in BOFA. Offers come from the first FreeSpinState entry in normal mode when one exists;
 * otherwise they come from the top-level BalanceOfFortuneState in recovery mode. MetaData reads
 * BOFA to decide whether to open the bonus screen.
 */
using DorveRo.Network;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using System.Collections.Generic;
using System.Linq;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.AdornedPeacockSlotsModels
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

    public BalanceOfFortuneAvailable[] BOFA;

    protected override void FromDictionary(IDictionary<string, object> dictionary)
    {        		   
      // If the cast yields null or the list is empty, the recovery branch below is used.
      var FreeSpinsState = dictionary.GetEnumerable("FreeSpinState")
                .Select(x => x.AsObjectDictionary()).ToArray() as IDictionary<string, object>[];

     
      if(FreeSpinsState != null && FreeSpinsState.Length > 0)
      {
        // Only the first free-spin entry is read.
        BOFA = FreeSpinsState[0].GetEnumerable("BalanceOfFortuneAvailable")
                .Select(x => new BalanceOfFortuneAvailable(x.AsObjectDictionary(), false)).ToArray();
      }
      else
      {
        BOFA = dictionary.GetEnumerable("BalanceOfFortuneState")
                .Select(x => new BalanceOfFortuneAvailable(x.AsObjectDictionary(), true)).ToArray();
      }
      
      // BOFA is filled before the base fields are parsed.
      base.FromDictionary(dictionary);
    }

    public void ClearFreeSpinState()
    {
      // Clears the inherited FreeSpinState.
      FreeSpinState = null;
    }

  }
}
