/*
 * Tracks the running state of super free spins on the client. It is built either from a newly
 * granted SuperFreeSpinPackage, starting from zeroed counters, or restored from a saved
 * dictionary. applySuperFreeSpinPackage merges each further package and records its spin count at
 * the front of OriginalTotalFreeSpins. applyFreeSpinDelta only ever lowers the remaining count.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using DorveRo.Network;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels
{
    public class SuperFreeSpinState
    {
        [JsonProperty]
        public int[] OriginalTotalFreeSpins { get; private set; }
        [JsonProperty]
        public int NumRemainingSuperSpins { get; set; }
        [JsonProperty]
        public int NumRemainingFreeSpins { get; set; }
        [JsonProperty]
        public long RequiredWager { get; private set; }
        [JsonProperty]
        public int[] SampleCompliantFreeSpinWagers { get; private set; }
        [JsonProperty]
        public long AmountWonInBatchSoFar { get; private set; }
        [JsonProperty]
        public string Selection { get; private set; }

        [JsonProperty]
        public int parsedWagers { get; private set; }

        /// <summary>
        /// Counters start at zero, so the first package applied sets them outright.
        /// </summary>
        public SuperFreeSpinState(SuperFreeSpinPackage fsp)
        {
            OriginalTotalFreeSpins = new int[0];
            NumRemainingFreeSpins = 0;
            NumRemainingSuperSpins = 0;
            AmountWonInBatchSoFar = 0L;
            
            //NOTE that there is NO VerifyStateMachineValid called here, as there can be a duplicate message that comes in
            // when waking up the game after it's asleep
            applySuperFreeSpinPackage(fsp);
        }

        /// <summary>
        /// Every key except Selection is read unconditionally; Selection stays null when absent.
        /// </summary>
        public SuperFreeSpinState(IDictionary<string, object> dictionary)
        {
            OriginalTotalFreeSpins = dictionary.GetEnumerable("OriginalTotalFreeSpins").Select(x => x.AsInt()).ToArray();
            NumRemainingSuperSpins = dictionary.GetInt("NumRemainingSuperSpins");
            NumRemainingFreeSpins = dictionary.GetInt("NumRemainingFreeSpins");
            RequiredWager = dictionary.GetLong("RequiredWager");
            SampleCompliantFreeSpinWagers = dictionary.GetEnumerable("SampleCompliantFreeSpinWagers").Select(x => x.AsInt()).ToArray();
            AmountWonInBatchSoFar = dictionary.GetLong("AmountWonInBatchSoFar");
            if (dictionary.ContainsKey("Selection"))
            {
                Selection = dictionary.GetString("Selection");
            }
            parsedWagers = 0;
            // Sums every entry, as SuperFreeSpinPackage does.
            // Example: [10,2,20,3] gives 35.
            for (int i = 0; i < SampleCompliantFreeSpinWagers.Length; i++)
            {
                parsedWagers += SampleCompliantFreeSpinWagers[i];
            }
        }

        /// <summary>
        /// Positive and zero deltas are ignored, so this can spend spins but never add them; spins
        /// are added only through applySuperFreeSpinPackage.
        /// </summary>
        public void applyFreeSpinDelta(int freeSpinDelta)
        {
            if (freeSpinDelta < 0)
            {
                NumRemainingFreeSpins += freeSpinDelta;
            }
        }

        public void applySuperFreeSpinPackage(SuperFreeSpinPackage fsp)
        {
            // adding new values at the beginning of array instead of the end
            List<int> oLTFS = new List<int>(OriginalTotalFreeSpins);
            // Example: with OriginalTotalFreeSpins [5], NumRemainingFreeSpins 3 and a package of
            // 8, the result is [8, 5] with 11 remaining.
            oLTFS.Insert(0, fsp.NumFreeSpins);
            OriginalTotalFreeSpins = oLTFS.ToArray();
            NumRemainingFreeSpins += fsp.NumFreeSpins;
            // RequiredWager and the wager array are replaced, not merged, so the latest package's
            // values win.
            RequiredWager = fsp.RequiredWager;
            SampleCompliantFreeSpinWagers = fsp.SampleCompliantFreeSpinWagers;
        }
    }
}
