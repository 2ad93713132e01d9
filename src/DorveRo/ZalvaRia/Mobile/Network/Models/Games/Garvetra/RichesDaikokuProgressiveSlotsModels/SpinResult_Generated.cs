/*
 * Parses this game's spin result on top of the shared slots result. Init adds an
 * InstantFreeSpinsSpinResult bonus component. FromDictionary then reads only the optional keys
 * that are present. A scatter pay win adds to TotalPayout. The nudge lists are read by converting
 * the dictionary back to JSON and deserializing it into CBRSE or CBRSE2.
 */
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;
using DorveRo.Network;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Object = System.Object;

namespace DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.RichesDaikokuProgressiveSlotsModels
{
    public class CBRSE
    {
        [JsonProperty]
        public List<PossibleSparkleNudge> PossibleSparkleNudge;
    }

	public class SpinResult : DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.SpinResult
	{
		public SpinResult()
		{
			this.Init();
		}

		/// <summary>
		/// Init runs before this class's FromDictionary, so the bonus component already exists when
		/// parsing starts.
		/// </summary>
		public SpinResult(IDictionary<string,object> dictionary) : base(dictionary)
		{
			this.Init();
			this.FromDictionary(dictionary);
		}

		public PossibleScatterPayWin [] PossibleScatterPayWin { get; protected set; }

		public List<PossibleWildNudge> PossibleNudge;
		public List<PossibleSparkleNudge> PossibleSparkleNudge;

	    public long[] SparklePLW { get; protected set; }

		public IEnumerable<IEnumerable<int[]>> PossibleSparkleTransformSymbolRemaps;

		public int[] TransformSymbolRemaps;

		public void Init() {
			BonusComponents.Add( new InstantFreeSpinsSpinResult());
		}

		public override void FromDictionary(IDictionary<string, object> dictionary)
		{
			base.FromDictionary(dictionary);
			if(dictionary.ContainsKey("PossibleScatterPayWin")) {
				PossibleScatterPayWin = dictionary.GetEnumerable("PossibleScatterPayWin").Select(x=>new PossibleScatterPayWin(x.AsObjectDictionary())).ToArray();
				if (PossibleScatterPayWin.Length > 0)
				{
					// Only the first entry's Chips is added. For example, TotalPayout 500 with
					// entries of 200 and 300 gives 700. An empty array leaves TotalPayout
					// unchanged.
					TotalPayout = TotalPayout + PossibleScatterPayWin[0].Chips;
				}
			}

			if (dictionary.ContainsKey("PossibleWildNudge")) {
				// Serializes the whole dictionary to text so Json.NET can map the
				// "PossibleWildNudge" key onto CBRSE2 and its nested arrays.
				var text = JsonConvert.SerializeObject(dictionary);
				CBRSE2 o = JsonConvert.DeserializeObject<CBRSE2>(text);
				PossibleNudge = o.PossibleWildNudge;
			}

			if (dictionary.ContainsKey("PossibleSparkleNudge"))
			{
				var text = JsonConvert.SerializeObject(dictionary);
				CBRSE o = JsonConvert.DeserializeObject<CBRSE>(text);
				this.PossibleSparkleNudge = o.PossibleSparkleNudge;
			}

			if (dictionary.ContainsKey("TransformSymbolRemaps")) {
				TransformSymbolRemaps = dictionary.GetEnumerable("TransformSymbolRemaps").Select(x => x.AsInt()).ToArray();
			}
			if (dictionary.ContainsKey("PossibleSparkleTransformSymbolRemaps")) {
				// The outer two levels are deferred Select queries with no ToArray, so they are
				// re-evaluated each time the property is enumerated. Only the innermost level
				// becomes arrays.
				PossibleSparkleTransformSymbolRemaps = dictionary.GetEnumerable("PossibleSparkleTransformSymbolRemaps").Select(x => x.AsEnumerable().Select(a => a.AsEnumerable().Select(b => b.AsInt()).ToArray()));
			}
			if (dictionary.ContainsKey("SparklePLW")) {
				// SelectMany flattens the nested lists into one array. For example [[1,2],[3]]
				// becomes [1,2,3].
				SparklePLW = dictionary.GetEnumerable("SparklePLW").SelectMany(x=>x.AsEnumerable().Select(y=>y.AsLong())).ToArray();
			}
		}
	}
}
