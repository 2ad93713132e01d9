/*
 * Describes one Balance of Fortune offer, read in one of two modes. In normal mode it reads
 * BScreen, MinChips and MaxChips. In recovery mode it reads BasisFreeSpinCount and MoneyLeft.
 * Properties the chosen mode does not read keep their defaults of 0 or false.
 */
using System.Collections.Generic;
using DorveRo.Network;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.AdornedPeacockSlotsModels
{  
  public class BalanceOfFortuneAvailable
  {
    public BalanceOfFortuneAvailable()
    {
    }

    public BalanceOfFortuneAvailable(IDictionary<string,object> dictionary, bool recovery)
    {
      if(!recovery)
      {
        this.BScreen = dictionary.GetBool("BScreen");
        this.MinChips = dictionary.GetLong("MinChips");
        this.MaxChips = dictionary.GetLong("MaxChips");        
      }
      else
      {
        this.BasisFreeSpinCount = dictionary.GetInt("BasisFreeSpinCount");
        this.MoneyLeft = dictionary.GetDecimal("MoneyLeft");
      }
    }

    public long MinChips { get; private set; }
    public long MaxChips { get; private set; }
    public bool BScreen { get; private set; }
    public int BasisFreeSpinCount { get; private set;}
    public decimal MoneyLeft { get; private set; }
  }
}
