/*
 * Builds a free spin award from a parsed JSON dictionary, reading each optional key only when
 * present and deriving a spin total and a wager total from paired arrays.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using DorveRo.Network;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels
{
	public class FreeSpinPackage
    {

        public FreeSpinPackage(IDictionary<string, object> dictionary)
        {
            if (dictionary.ContainsKey("NumFreeSpins"))
            {
                NumFreeSpins = dictionary.GetInt("NumFreeSpins");
            }

            if (dictionary.ContainsKey("RowIndices"))
            {
                RowIndices = dictionary.GetEnumerable("RowIndices").Select(x => x.AsInt()).ToArray();
            }

            // When both keys exist, FreeSpins overwrites the NumFreeSpins value read above.
            if (dictionary.ContainsKey("FreeSpins"))
            {
                NumFreeSpins = dictionary.GetInt("FreeSpins");
            }

            if (dictionary.ContainsKey("PaylineIndexToNumFreeSpins"))
            {
                PayLineIndexToNumFreeSpins =
                    dictionary.GetEnumerable("PaylineIndexToNumFreeSpins")
                        .Select(x => x.AsEnumerable().Select(y => y.AsInt()).ToArray())
                        .ToArray();

                // Each inner array is read as a pair whose second element is added to the count,
                // so it needs at least two elements; with 5 spins already set and [[0,3],[2,4]]
                // the total becomes 12.
                foreach (int[] PIToNFS in PayLineIndexToNumFreeSpins)
                {
                    NumFreeSpins += PIToNFS[1];
                }
            }

            // Unlike the keys above, this one is tested by a null result rather than ContainsKey;
            // when skipped, the array stays null and parsedWagers stays 0.
            if (dictionary.GetEnumerable("SampleCompliantFreeSpinWagers") != null)
            {
                SampleCompliantFreeSpinWagers = dictionary.GetEnumerable("SampleCompliantFreeSpinWagers").Select(x => x.AsInt()).ToArray();
                // The property setter has just stored the sum of every element; this reset keeps
                // only the odd slots, so [1,10,2,20] ends as 30.
                parsedWagers = 0;
                for (int i = 1; i < SampleCompliantFreeSpinWagers.Length; i += 2)
                {
                    parsedWagers += SampleCompliantFreeSpinWagers[i];
                }
            }

            RequiredWager = dictionary.GetLong("RequiredWager");
        }

        [JsonProperty]
        public int NumFreeSpins { get; private set; }

        [JsonProperty]
        public int[] RowIndices { get; private set; }

        [JsonProperty]
        public int[][] PayLineIndexToNumFreeSpins { get; private set; }

        [JsonProperty]
        public long RequiredWager { get; private set; }

        int[] _SampleCompliantFreeSpinWagers;
        [JsonProperty]
        public int[] SampleCompliantFreeSpinWagers
        {
            get
            {
                return _SampleCompliantFreeSpinWagers;
            }
            private set
            {
                _SampleCompliantFreeSpinWagers = value;
                parsedWagers = _SampleCompliantFreeSpinWagers.Sum();
            }
        }

        [JsonProperty]
        public int parsedWagers { get; private set; }
    }
}
