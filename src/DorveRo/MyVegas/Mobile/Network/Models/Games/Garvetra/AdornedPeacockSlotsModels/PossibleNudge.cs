/*
 * Parses the server's nudge options into two jagged int arrays: one inner array per entry of
 * ReelsBySymbolIndexAbove or ReelsBySymbolIndexBelow, each a list of ints.
 */
using System.Collections.Generic;
using System.Linq;
using DorveRo.Network;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.AdornedPeacockSlotsModels
{
  public class PossibleNudge
  {
    public int[][] ReelsBySymbolIndexAbove {get; private set; }
    public int[][] ReelsBySymbolIndexBelow {get; private set; }

    public PossibleNudge(IDictionary<string,object> dictionary)
    {
     ReelsBySymbolIndexAbove = dictionary.GetEnumerable("ReelsBySymbolIndexAbove")
            .Select(x => x.AsEnumerable().Select(y => y.AsInt()).ToArray()).ToArray();
    
     ReelsBySymbolIndexBelow = dictionary.GetEnumerable("ReelsBySymbolIndexBelow")
            .Select(x => x.AsEnumerable().Select(y => y.AsInt()).ToArray()).ToArray();

    }
  }
}
