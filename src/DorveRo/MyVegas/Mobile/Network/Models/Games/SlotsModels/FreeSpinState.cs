/*
 * Tracks a run of free spins: it can be built from serializer JSON through the marked constructor,
 * from a parsed dictionary, or from a first FreeSpinPackage, and later packages and spent spins
 * are folded in through applyFreeSpinPackage and applyFreeSpinDelta. OriginalTotalFreeSpins keeps
 * one entry per package, newest first, while NumRemainingFreeSpins is the running balance.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using DorveRo.Network;
using DorveRo.Network.Models;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels
{
    public sealed class FreeSpinState
    {
        /// <summary>
        /// Used by the serializer; the wager array must not be null, since Sum throws on null, and
        /// unlike the dictionary constructor every element is summed, so [1,10,2,20] gives 33.
        /// </summary>
        [JsonConstructor]
        public FreeSpinState(long amountWonInBatchSoFar, int numRemainingFreeSpins, int[] originalTotalFreeSpins, long requiredWager, int[] sampleCompliantFreeSpinWagers, [JsonConverter(typeof(SelectionConverter))] IEnumerable<string> selection)
        {
            OriginalTotalFreeSpins = originalTotalFreeSpins;
            NumRemainingFreeSpins = numRemainingFreeSpins;
            RequiredWager = requiredWager;
            // Only the last selection is kept. An empty or null sequence gives null.
            Selection = selection == null ? null : selection.LastOrDefault();
            SampleCompliantFreeSpinWagers = sampleCompliantFreeSpinWagers;
            AmountWonInBatchSoFar = amountWonInBatchSoFar;

            parsedWagers = sampleCompliantFreeSpinWagers.Sum();
        }

        /// <summary>
        /// Starts from an empty history and zero counts, then lets applyFreeSpinPackage add the
        /// first award, so a 7-spin package gives OriginalTotalFreeSpins [7] and 7 remaining.
        /// </summary>
        public FreeSpinState(FreeSpinPackage fsp)
        {
            OriginalTotalFreeSpins = new int[0];
            NumRemainingFreeSpins = 0;
            AmountWonInBatchSoFar = 0L;
            applyFreeSpinPackage(fsp);
        }

        public FreeSpinState(IDictionary<string, object> dictionary)
        {
            OriginalTotalFreeSpins = dictionary.GetEnumerable("OriginalTotalFreeSpins").Select(x => x.AsInt()).ToArray();
            NumRemainingFreeSpins = dictionary.GetInt("NumRemainingFreeSpins");
            RequiredWager = dictionary.GetLong("RequiredWager");
            SampleCompliantFreeSpinWagers = dictionary.GetEnumerable("SampleCompliantFreeSpinWagers").Select(x => x.AsInt()).ToArray();
            AmountWonInBatchSoFar = dictionary.GetLong("AmountWonInBatchSoFar");

            // Selection is optional here and stays null when the key is absent.
            if (dictionary.ContainsKey("Selection"))
            {
                Selection = dictionary.GetString("Selection");
            }

            // Elements are read as pairs and only the odd slots are summed, as FreeSpinPackage does,
            // so [1,10,2,20] gives 30.
            parsedWagers = 0;
            for (int i = 1; i < SampleCompliantFreeSpinWagers.Length; i += 2)
            {
                parsedWagers += SampleCompliantFreeSpinWagers[i];
            }
        }

        [JsonProperty]
        public long AmountWonInBatchSoFar { get; private set; }
        [JsonProperty]
        public int NumRemainingFreeSpins { get; set; }
        [JsonProperty]
        public int[] OriginalTotalFreeSpins { get; private set; }
        [JsonProperty]
        public long RequiredWager { get; private set; }
        [JsonProperty]
        public int[] SampleCompliantFreeSpinWagers { get; private set; }
        [JsonProperty]
        public string Selection { get; private set; }
        [JsonProperty]
        public int[] RowIndicies { get; private set; }

        /// <summary>
        /// Only negative deltas change the balance: with 5 remaining, -1 leaves 4, while +3 or 0
        /// leaves 5.
        /// </summary>
        public void applyFreeSpinDelta(int freeSpinDelta)
        {
            if (freeSpinDelta < 0)
            {
                NumRemainingFreeSpins += freeSpinDelta;
            }
        }

        public void applyFreeSpinPackage(FreeSpinPackage fsp)
        {
            // The new award goes in front of the history: with [10] and 3 remaining, a 5-spin
            // package gives [5,10] and 8 remaining, and its wager values replace the old ones.
            var originalFs = new List<int>(OriginalTotalFreeSpins);
            originalFs.Insert(0,fsp.NumFreeSpins);
            OriginalTotalFreeSpins = originalFs.ToArray(); ;
            NumRemainingFreeSpins += fsp.NumFreeSpins;
            RequiredWager = fsp.RequiredWager;
            SampleCompliantFreeSpinWagers = fsp.SampleCompliantFreeSpinWagers;
        }

        [JsonProperty]
        public int parsedWagers { get; private set; }

        /// <summary>
        /// Lets the selection arrive as JSON null, a single string or a string array; a lone string
        /// becomes a one-element array, so the single string that Selection writes out reads back
        /// in.
        /// </summary>
        private sealed class SelectionConverter : JsonConverter
        {
            public override bool CanConvert(System.Type objectType)
            {
                return true;
            }

            public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null)
                {
                    return null;
                }
                if (reader.TokenType == JsonToken.String)
                {
                    return new[] { (string)reader.Value };
                }
                return serializer.Deserialize<List<string>>(reader);
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                serializer.Serialize(writer, value);
            }
        }
    }
}
