/*
 * Data bound by Newtonsoft.Json through private setters, describing a granted batch of super free
 * spins. Setting SampleCompliantFreeSpinWagers also recomputes parsedWagers as its sum, so the two
 * stay in step whenever the array is assigned.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels
{
    public class SuperFreeSpinPackage
    {
        private int[] _SampleCompliantFreeSpinWagers;

        /// <summary>
        /// record how many super free spins remaining to fast forward and highlight the behavior states of superspins
        /// </summary>
        [JsonProperty]
        public int NumRemainingFreeSpins { get; private set; }

        [JsonProperty]
        public int NumFreeSpins { get; private set; }

        [JsonProperty]
        public int[][] PayLineIndexToNumFreeSpins { get; private set; }

        [JsonProperty]
        public long RequiredWager { get; private set; }

        [JsonProperty]
        public int[] SampleCompliantFreeSpinWagers
        {
            get => _SampleCompliantFreeSpinWagers;
            private set
            {
                _SampleCompliantFreeSpinWagers = value;
                // Example: [10, 20, 30] gives 60; a null array makes Sum throw
                // ArgumentNullException.
                parsedWagers = _SampleCompliantFreeSpinWagers.Sum();  
            }
        }

        [JsonProperty]
        public int parsedWagers { get; private set; }
    }
}
