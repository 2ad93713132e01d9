/*
 * Two read-only models are built from a parsed JSON dictionary. One holds a scatter pay amount and
 * the reel rows that contributed to it. The other names a source reel and the reels it is copied
 * to. Both read all their fields in the constructor.
 */
using DorveRo.Network;
using System.Collections.Generic;
using System.Linq;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.WildAztecSlotsModels
{
    public class PossibleScatterPayWin
    {
        public PossibleScatterPayWin()
        {
        }

        public PossibleScatterPayWin(IDictionary<string, object> dictionary)
        {
            this.Chips = dictionary.GetLong("Chips");
            // Each outer element is read as a list of ints, so a payload of [[0,1],[2]] gives two
            // rows of lengths 2 and 1.
            this.ReelRowsContributing = dictionary.GetEnumerable("ReelRowsContributing").Select(x => x.AsEnumerable().Select(y => y.AsInt()).ToArray()).ToArray();
        }

        public long Chips { get; private set; }

        public int[][] ReelRowsContributing { get; protected set; }
    }

    public class PossibleCopyPasteFeature
    {
        public PossibleCopyPasteFeature(IDictionary<string, object> dictionary)
        {
            // Destination indices are converted to ints and then reversed, so a payload of [4,3]
            // is stored as [3,4].
            this.SourceReelIndex = dictionary.GetInt("SourceReelIndex");
            // Server sends them reversed
            this.DestinationReelIndices = dictionary.GetEnumerable("DestinationReelIndices").Select(x => x.AsInt()).Reverse().ToArray();
        }

        public int SourceReelIndex { get; private set; }

        public int[] DestinationReelIndices { get; private set; }
    }
}
