/*
 * Server-facing models for the RichesWithDaikoku slot: a State and a SpinResult that extend the
 * shared slots models with an instant-free-spins component, plus the nested types those results
 * parse. SpinResult.FromDictionary runs the base parse first, then reads each optional game key
 * only when it is present, so absent keys leave their fields untouched. Nudge lists go through a
 * Newtonsoft round trip into small holder classes, while the other keys are read with the
 * dictionary helpers. SpinRequest adds an SW value to the base request and writes all four fields
 * with MiniJSON.
 */
using System;using System.Collections.Generic;using System.Linq;using Newtonsoft.Json;
using DorveRo.Network;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.RichesWithDaikokuSlotsModels
{
    public class State : Network.Models.Games.SlotsModels.State
    {
        #region Constructors

        public State()
        {
            this.Init();
        }

        /// <summary>
        /// Base construction runs first, then Init adds the component, then FromDictionary is
        /// called explicitly on the same dictionary.
        /// </summary>
        public State(IDictionary<string, object> dictionary) : base(dictionary)
        {
            this.Init();
            this.FromDictionary(dictionary);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Adds one InstantFreeSpinsState to ModelComponents on each call; each constructor calls
        /// it once.
        /// </summary>
        public void Init()
        {
           ModelComponents.Add( new InstantFreeSpinsState() );
        }

        /// <summary>
        /// Drops the free-spin state by nulling the reference; nothing else in this class is reset.
        /// </summary>
        public void ClearFreeSpinState()
        {
            this.FreeSpinState = null;
        }

        #endregion
    }

    public class SpinResult : Network.Models.Games.SlotsModels.SpinResult
    {
        #region Public Members
        public List<PossibleWildNudge> PossibleNudge;
        public List<PossibleSparkleNudge> PossibleSparkleNudge;
        public PossibleScatterPayWin[] PossibleScatterPayWin { get; protected set; }
        public long[] SparklePLW { get; protected set; }
        public IEnumerable<IEnumerable<int[]>> PossibleSparkleTransformSymbolRemaps;
        public int[] TransformSymbolRemaps;
        #endregion

        #region Constructors

        public SpinResult()
        {
            this.Init();
        }

        /// <summary>
        /// Same order as State: base construction, then Init, then an explicit FromDictionary call.
        /// </summary>
        public SpinResult(IDictionary<string, object> dictionary) : base(dictionary)
        {
            this.Init();
            this.FromDictionary(dictionary);
        }

        #endregion

        #region Public Methods

        public void Init()
        {
            // Each call appends one more InstantFreeSpinsSpinResult to BonusComponents.
            BonusComponents.Add( new InstantFreeSpinsSpinResult());   
        }

        public override void FromDictionary(IDictionary<string, object> dictionary)
        {
            base.FromDictionary(dictionary);


            // Only the first scatter win adds to TotalPayout. With TotalPayout at 500 and entries
            // paying 200 and 80, the total becomes 700. An empty list leaves TotalPayout
            // unchanged.
            if (dictionary.ContainsKey("PossibleScatterPayWin"))
            {
                this.PossibleScatterPayWin = dictionary.GetEnumerable("PossibleScatterPayWin").Select(x => new PossibleScatterPayWin(x.AsObjectDictionary())).ToArray();
                if (PossibleScatterPayWin.Length > 0)
                {
                    TotalPayout += PossibleScatterPayWin[0].Chips;
                }

            }

            if (dictionary.ContainsKey("PossibleWildNudge"))
            {
                // The whole dictionary is serialized back to JSON and read into CBRSE2, which
                // keeps only the PossibleWildNudge list; under Newtonsoft's default settings the
                // other keys are ignored.
                var r = Newtonsoft.Json.JsonConvert.SerializeObject(dictionary);
                CBRSE2 d = Newtonsoft.Json.JsonConvert.DeserializeObject<CBRSE2>(r);
                PossibleNudge = d.PossibleWildNudge;
            }

            if (dictionary.ContainsKey("PossibleSparkleNudge"))
            {
                // Same round trip as above, except that CBRSE picks out only PossibleSparkleNudge.
                var r = Newtonsoft.Json.JsonConvert.SerializeObject(dictionary);
                CBRSE d = Newtonsoft.Json.JsonConvert.DeserializeObject<CBRSE>(r);
                this.PossibleSparkleNudge = d.PossibleSparkleNudge;
            }

            if (dictionary.ContainsKey("TransformSymbolRemaps"))
            {
                TransformSymbolRemaps = dictionary.GetEnumerable("TransformSymbolRemaps").Select(x => x.AsInt()).ToArray();
            }

            if (dictionary.ContainsKey("PossibleSparkleTransformSymbolRemaps"))
            {
                // The outer and middle levels stay deferred LINQ queries, so each enumeration
                // rebuilds the inner int arrays from the source entries.
                PossibleSparkleTransformSymbolRemaps = dictionary.GetEnumerable("PossibleSparkleTransformSymbolRemaps").Select(x => x.AsEnumerable().Select(a => a.AsEnumerable().Select(b => b.AsInt()).ToArray()));
            }

            if (dictionary.ContainsKey("SparklePLW"))
            {
                // Nested lists are flattened into one array in order, so [[1, 2], [3]] becomes [1,
                // 2, 3].
                SparklePLW = dictionary.GetEnumerable("SparklePLW").SelectMany(x => x.AsEnumerable().Select(y => y.AsLong())).ToArray();

            }
        }


        #endregion
    }

    /// <summary>
    /// Newtonsoft target for the sparkle nudge list in SpinResult.FromDictionary; CBRSE2 below does
    /// the same for wild nudges.
    /// </summary>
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
        #region Public Members

        public long Chips { get; private set; }

        public int[][] ReelRowsContributing { get; protected set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Leaves Chips at 0 and ReelRowsContributing null.
        /// </summary>
        public PossibleScatterPayWin()
        {
        }

        /// <summary>
        /// Both keys are read without a presence check. ReelRowsContributing becomes a jagged
        /// array, so [[0, 1], [2, 0]] gives two int arrays of two elements each.
        /// </summary>
        public PossibleScatterPayWin(IDictionary<string, object> dictionary)
        {
            this.Chips = dictionary.GetLong("Chips");
            this.ReelRowsContributing = dictionary.GetEnumerable("ReelRowsContributing")
                                                        .Select(x => x.AsEnumerable().Select(y => y.AsInt()).ToArray()).ToArray();
        }

        #endregion
    }

    public class SpinRequest : Network.Models.Games.SlotsModels.SpinRequest
    {
        #region Constructors

        public SpinRequest(int[] suppressedOutcomes, long[] clp, int[]fsrt, long sw) : base(suppressedOutcomes, clp, fsrt)
        {
            this.SW = sw;
        }

        #endregion

        #region Public Members

        public long SW { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Keys are fixed short names: SO, CLP and FSRT come from the base request, and SW comes
        /// from this class.
        /// </summary>
        public override string ToJson()
        {
            Dictionary<string, object> root = new Dictionary<string, object>()
            {
                {"SO", SO},
                {"CLP", CLP},
                {"FSRT", FSRT},
                {"SW", SW},
            };

            var json = DorveRo.Network.JSONWrapper.Serialize(root, DorveRo.Network.JSONWrapper.JSONLibrary.MiniJSON);

            return json;
        }

        #endregion
    }
    /// <summary>
    /// [JsonProperty] lets Newtonsoft fill these private-setter arrays during the round trip in
    /// SpinResult.FromDictionary; PossibleWildNudge below has the same shape.
    /// </summary>
    public class PossibleSparkleNudge
    {
        public PossibleSparkleNudge()
        {
        }

        [JsonProperty]
        public int[][] ReelsBySymbolIndexAbove { get; private set; }

        [JsonProperty]
        public int[][] ReelsBySymbolIndexBelow { get; private set; }
    }
    public class PossibleWildNudge
    {
        public PossibleWildNudge()
        {
        }

        [JsonProperty]
        public int[][] ReelsBySymbolIndexAbove { get; private set; }

        [JsonProperty]
        public int[][] ReelsBySymbolIndexBelow { get; private set; }
    }
}
