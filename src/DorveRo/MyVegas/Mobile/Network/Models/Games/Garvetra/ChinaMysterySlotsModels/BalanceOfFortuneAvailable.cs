/*
 * Holds Balance of Fortune data parsed from a server dictionary in one of two shapes. A normal
 * entry fills BScreen, MinChips and MaxChips. A recovery entry fills only BasisFreeSpinCount and
 * MoneyLeft, so the other properties keep their defaults of false or zero.
 */
using DorveRo.Network;
using System.Collections.Generic;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaMysterySlotsModels
{
  public class BalanceOfFortuneAvailable
  {
    // Constructors
    public BalanceOfFortuneAvailable()
    {
    }

    public BalanceOfFortuneAvailable(IDictionary<string, object> dictionary, bool recovery)
    {
      if (!recovery)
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

    // Properties
    public long MinChips { get; private set; }
    public long MaxChips { get; private set; }
    public bool BScreen { get; private set; }
    public int BasisFreeSpinCount { get; private set; }
    public decimal MoneyLeft { get; private set; }
  }
}
