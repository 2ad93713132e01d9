/*
 * Holds one scatter-pay entry read from a server dictionary: its chip amount and a list of int
 * arrays. SpinResult builds these entries and adds the first entry's Chips to its payout.
 */
using System.Collections.Generic;
using System.Linq;
using DorveRo.Network;
using DorveRo.Network.Models;

namespace DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.MaskedBallNightsSlotsModels
{
    [System.Serializable]
	public class PossibleScatterPayWin
	{
        public PossibleScatterPayWin() { }
        
        public PossibleScatterPayWin(IDictionary<string, object> dictionary)
        {
            Chips = dictionary.GetLong("Chips");

            // Nested lists become a jagged array, so [[0,1],[2]] gives {{0,1},{2}}.
            ReelRowsContributing = dictionary.GetEnumerable("ReelRowsContributing").Select(x => x.AsEnumerable().Select(y => y.AsInt())
                                              .ToArray())
                .ToArray();
        }
        
        public long Chips { get; private set; }
        public int[][] ReelRowsContributing { get; protected set; }
    }
}
