/*
 * Extends the slots state with Balance of Fortune data and an InstantFreeSpinsState component
 * added by each constructor. FromDictionary reads BOFA from one of two places before the base
 * parsing runs, and ClearFreeSpinState sets the inherited FreeSpinState to null.
 */
using System.Linq;
using DorveRo.Network;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;
using System.Collections.Generic;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaMysterySlotsModels
{
  public class State : DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State
  {
    public BalanceOfFortuneAvailable[] BOFA;

    // Constructors
    public State()
    {
      this.Init();
    }

    public State(IDictionary<string, object> dictionary) : base(dictionary)
    {
      this.Init();
      this.FromDictionary(dictionary);
    }

    // Methods
    public void Init()
    {
      this.ModelComponents.Add(new InstantFreeSpinsState());
    }

    protected override void FromDictionary(IDictionary<string, object> dictionary)
    {
      IDictionary<string, object>[] array = dictionary.GetEnumerable("FreeSpinState").Select<object, IDictionary<string, object>>(x => x.AsObjectDictionary()).ToArray<IDictionary<string, object>>();
      // When the FreeSpinState list has at least one entry, BOFA comes from that first entry's
      // BalanceOfFortuneAvailable list as normal entries. Otherwise it comes from the top-level
      // BalanceOfFortuneState list parsed as recovery entries, the same list MetaData checks to
      // launch the bonus.
      if (array != null && array.Length > 0)
      {
        this.BOFA = array[0].GetEnumerable("BalanceOfFortuneAvailable").Select<object, BalanceOfFortuneAvailable>(x => new BalanceOfFortuneAvailable(x.AsObjectDictionary(), false)).ToArray<BalanceOfFortuneAvailable>();
      }
      else
      {
        this.BOFA = dictionary.GetEnumerable("BalanceOfFortuneState").Select<object, BalanceOfFortuneAvailable>(x => new BalanceOfFortuneAvailable(x.AsObjectDictionary(), true)).ToArray<BalanceOfFortuneAvailable>();
      }
      base.FromDictionary(dictionary);
    }

    public void ClearFreeSpinState()
    {
      this.FreeSpinState = null;
    }
  }
}
