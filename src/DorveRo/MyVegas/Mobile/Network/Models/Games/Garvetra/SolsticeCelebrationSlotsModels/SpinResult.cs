/*
 * Parses a Solstice Celebration spin response on top of the base slots spin result, reading
 * optional keys for scatter pay wins, wild and sparkle nudges, symbol remaps and sparkle payline
 * wins. Each key is read only when present, so an absent key leaves its field null or at its
 * earlier value. Nudge lists are filled by serializing the whole dictionary to JSON and
 * deserializing it into the small CBRSE and CBRSE2 wrapper types. Both constructors add an instant
 * free spins component before any parsing.
 */
using System.Collections.Generic;
using System.Linq;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using DorveRo.Network;
using DorveRo.Network.Models;
using Newtonsoft.Json;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SolsticeCelebrationSlotsModels
{
    public class SpinResult : SlotsModels.SpinResult
    {
        public  List<PossibleWildNudge> PossibleNudge;
        public  List<PossibleSparkleNudge> PossibleSparkleNudge;
        public  IEnumerable<IEnumerable<int[]>> PossibleSparkleTransformSymbolRemaps;
        public int[] TransformSymbolRemaps;
        
        public long[] SparklePLW { get; protected set; }

        public PossibleScatterPayWin[] PossibleScatterPayWin { get; protected set; }

        public SpinResult()
        {
            Init();
        }

        public SpinResult(IDictionary<string, object> dictionary) : base(dictionary)
        {
            Init();
            FromDictionary(dictionary);
        }

        /// <summary>
        /// Each call appends another InstantFreeSpinsSpinResult, so calling it outside the
        /// constructors adds a duplicate component.
        /// </summary>
        public void Init()
        {
            BonusComponents.Add(new InstantFreeSpinsSpinResult());
        }

        public override void FromDictionary(IDictionary<string, object> dictionary)
        {
            base.FromDictionary(dictionary);
            
            if (dictionary.ContainsKey("PossibleScatterPayWin"))
            {
                this.PossibleScatterPayWin = dictionary.GetEnumerable("PossibleScatterPayWin")
                    .Select(x => new PossibleScatterPayWin(x.AsObjectDictionary())).ToArray();
                
                //For this game we need TotalPayout to represent everything gained which includes scatter pay wins.
                if (this.PossibleScatterPayWin.Length > 0)
                {
                    // Only the first scatter win counts: with TotalPayout at 500 and entries of
                    // 200 and 50 chips, TotalPayout becomes 700.
                    TotalPayout += this.PossibleScatterPayWin[0].Chips;
                }
            }

            if (dictionary.ContainsKey("PossibleWildNudge"))
            {
                // The round trip lets Newtonsoft map the nested arrays onto PossibleWildNudge
                // objects; by default, keys that the wrapper does not declare are ignored.
                var s = Newtonsoft.Json.JsonConvert.SerializeObject(dictionary);
                var s2 = Newtonsoft.Json.JsonConvert.DeserializeObject<CBRSE2>(s);
                this
                    .PossibleNudge = s2.PossibleWildNudge;
            }
            if (dictionary.ContainsKey("PossibleSparkleNudge"))
            {
                var s = Newtonsoft.Json.JsonConvert.SerializeObject(dictionary);
                var s2 = Newtonsoft.Json.JsonConvert.DeserializeObject<CBRSE>(s);
                this.PossibleSparkleNudge = s2.PossibleSparkleNudge;
            }

            if (dictionary.ContainsKey("TransformSymbolRemaps"))
            {
                TransformSymbolRemaps =
                    dictionary.GetEnumerable("TransformSymbolRemaps").Select(x => x.AsInt()).ToArray();
            }

            if (dictionary.ContainsKey("PossibleSparkleTransformSymbolRemaps"))
            {
                // The outer Select is never materialized, so each enumeration of this property
                // runs the conversion again over the original dictionary data.
                PossibleSparkleTransformSymbolRemaps = dictionary.GetEnumerable("PossibleSparkleTransformSymbolRemaps").Select(x => x.AsEnumerable().Select(a => a.AsEnumerable().Select(b => b.AsInt()).ToArray()));
            }
            
            if (dictionary.ContainsKey("SparklePLW"))
            {
                // Nested lists are flattened into one array: [[10, 20], [30]] becomes [10, 20,
                // 30].
                SparklePLW = dictionary.GetEnumerable("SparklePLW").SelectMany(x => x.AsEnumerable().Select(y => y.AsLong())).ToArray();
            }
            
            
        }
    }

    public class CBRSE
    {
        [JsonProperty]
        public List<PossibleSparkleNudge> PossibleSparkleNudge;
        
    }

    public class CBRSE2
    {
      [JsonProperty]
      public List<PossibleWildNudge> PossibleWildNudge;

    }

    public class PossibleScatterPayWin
    {
        public long Chips { get; private set; }

        public int[][] ReelRowsContributing { get; protected set; }
        
        public PossibleScatterPayWin()
        {
        }

        /// <summary>
        /// Turns each nested list under ReelRowsContributing into an int array and keeps the outer
        /// order.
        /// </summary>
        public PossibleScatterPayWin(IDictionary<string, object> dictionary)
        {
            Chips = dictionary.GetLong("Chips");
            this.ReelRowsContributing = dictionary.GetEnumerable("ReelRowsContributing").Select(x => x.AsEnumerable().Select(y => y.AsInt()).ToArray()).ToArray();
        }
    }
}
