/*
 * Turns a Dragon Phoenix spin response into typed slot data. The base class reads the dictionary
 * first. FromDictionary then reads the reel spin events again by passing the whole dictionary
 * through JSON into DPRSE, and it decodes the first respin's flat PLW array into PayDefinition
 * entries with mirrored indices. DeserializePLW decodes the main spin's PLW the same way but does
 * not mirror. Both paths add up the decoded wins into a TotalPayout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.DragonPhoenixSlotsModels
{
    public class SpinResult : SlotsModels.SpinResult
    {
        public List<PayDefinition> payDefinitions;
        /// <summary>
        /// Stays null when the dictionary has no ReelSpinEvents key.
        /// </summary>
        public List<DPRSEData> ReelSpinEvents;

        public SpinResult() {
            Init();
        }

        public SpinResult(IDictionary<string, object> dictionary) : base(dictionary) {
            Init();
            FromDictionary(dictionary);
        }

        /// <summary>
        /// Reads a flat array of records, each laid out as win amount, index count, then that many
        /// indices: for example, [50, 2, 1, 3, 20, 0] yields (50, [1, 3]) and (20, []), so
        /// TotalPayout is 70. PLW is emptied instead of keeping the raw array. Empty input gives no
        /// definitions and a zero payout. A count that runs past the end of the array throws
        /// IndexOutOfRangeException.
        /// </summary>
        public override void DeserializePLW(long[] plwObject) {
            PLW = new long[] {};
            payDefinitions = new List<PayDefinition>();

            int i = 0;
            while (i < plwObject.Length) {
                long winAmount = plwObject[i];
                i++;
                long columnIndicesCount = plwObject[i];
                i++;
                List<int> columnIndices = new List<int>();
                for (int j = 0; j < columnIndicesCount; j++) {
                    columnIndices.Add(((int) plwObject[i]));
                    i++;
                }
                payDefinitions.Add(new PayDefinition(winAmount, columnIndices.ToArray()));
            }
            TotalPayout = payDefinitions.Sum(x => x.winAmount);
        }

        public override void FromDictionary(IDictionary<string, object> dictionary) {
            base.FromDictionary(dictionary);

            if (dictionary.ContainsKey("ReelSpinEvents")) {
                // Json.NET builds the nested event and respin objects from the re-serialized
                // dictionary and ignores all other keys by default.
                string s = JsonConvert.SerializeObject(dictionary);
                var r = JsonConvert.DeserializeObject<DPRSE>(s);
                ReelSpinEvents = r.ReelSpinEvents;
                // Only the first event's respin is decoded here, and later events stay as
                // deserialized.
                if (ReelSpinEvents.Count > 0) {
                    ReelSpinEvents.First().Respin.payDefinitions = new List<PayDefinition>();
                    var ppw = ReelSpinEvents.First().Respin.PLW;
                    int i = 0;
                    while (i < ppw.Length) {
                        long winAmount = ppw[i];
                        i++;
                        long columnIndicesCount = ppw[i];
                        i++;
                        List<int> columnIndices = new List<int>();
                        for (int j = 0; j < columnIndicesCount; j++) {
                            columnIndices.Add(((int) ppw[i]));
                            i++;
                        }
                        int[] vs = columnIndices.ToArray();
                        // Positions 1 to 3 of each index list are mirrored within 0..3 (0↔3, 1↔2).
                        // Position 0, positions from 4 on, and values outside 0..3 are left as
                        // they are, so [0, 0, 1, 2, 4] becomes [0, 3, 2, 1, 4].
                        for (int jj = 0; jj < vs.Count(); jj++) {
                            if (jj>0 && jj < 4) {
                                if (vs[jj] == 0) vs[jj] = 3;
                                else if (vs[jj] == 1) vs[jj] = 2;
                                else if (vs[jj] == 2) vs[jj] = 1;
                                else if (vs[jj] == 3) vs[jj] = 0;
                            }
                        }
                        columnIndices = vs.ToList();
                        ReelSpinEvents.First().Respin.payDefinitions.Add(new PayDefinition(winAmount, columnIndices.ToArray()));
                    }
                    // Reversing puts the last PLW record first, and the sum below is the same
                    // either way.
                    ReelSpinEvents.First().Respin.payDefinitions.Reverse();
                    ReelSpinEvents.First().Respin.TotalPayout = ReelSpinEvents.First().Respin.payDefinitions.Sum(x => x.winAmount);
                }
            }
        }

        public void Init() {
            
        }
    }


    public class DPRSE
    {
        [JsonProperty]
        public List<DPRSEData> ReelSpinEvents;

        public DPRSE()
        {
        }
    }

    public class DPRSEData
    {

        [JsonProperty] 
        public RespinData Respin;

        public DPRSEData()
        {

        }
    }

    /// <summary>
    /// For the first event, SpinResult.FromDictionary overwrites payDefinitions and TotalPayout
    /// using values decoded from PLW.
    /// </summary>
    public class RespinData
    {
        [JsonProperty]
        public long[] PLW { get; set; }

        [JsonProperty]
        public int[][] ReelsBySymbolIndex { get; set; }

        [JsonProperty]
        public string[] WinThresholds { get; set; }

        public List<PayDefinition> payDefinitions;
        public long TotalPayout;
    }

    /// <summary>
    /// One decoded pay line: a win amount and the indices that came with it in its PLW record.
    /// </summary>
    public struct PayDefinition
    {
        
        public long winAmount;

        public int[] columnIndices;

        public PayDefinition(long winAmount, int[] columnIndices) {
            this.winAmount = winAmount;
            this.columnIndices = columnIndices;
        }

        /// <summary>
        /// Formats, for example, as "w: 50, cI: 1, 3".
        /// </summary>
        public override string ToString() {
            return string.Format("w: {0}, cI: {1}", winAmount, string.Join(", ", columnIndices.Select(x => x.ToString()).ToArray()));
        }
    }
}
