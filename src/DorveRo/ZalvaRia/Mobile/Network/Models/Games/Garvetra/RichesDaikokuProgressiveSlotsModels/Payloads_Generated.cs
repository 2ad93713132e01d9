/*
 * Network models for this game's spins. PossibleScatterPayWin is read from a parsed dictionary.
 * SpinRequest writes its fields to JSON under short keys. The nudge classes have no constructors
 * and are filled by Json.NET through JsonProperty on private setters. CBRSE2 is a wrapper that
 * lets a whole result object be deserialized just to pull out its PossibleWildNudge list.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json;
using DorveRo.Network;

using Object = System.Object;


namespace DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.RichesDaikokuProgressiveSlotsModels {
	public class PossibleScatterPayWin {

		public PossibleScatterPayWin ()
		{
		}

		public PossibleScatterPayWin (IDictionary<string,object> dictionary)
		{
			
			this.Chips = dictionary.GetLong("Chips");
			// Each element must itself be a sequence of ints, giving one inner array per entry.
			// For example [[0,1],[2]] becomes two arrays.
			this.ReelRowsContributing = dictionary.GetEnumerable("ReelRowsContributing").Select(x=>x.AsEnumerable().Select(y=>y.AsInt()).ToArray()).ToArray();
		}
		public Int64 Chips { get; private set; }
		public Int32 [][]ReelRowsContributing { get; protected set; }
	}


	public class SpinRequest : DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.SpinRequest
	{
		/// <summary>
		/// The first three values go to the base request; only SW is held here.
		/// </summary>
		public SpinRequest (Int32[] suppressedOutcomes, Int64[] clp, Int32[] fsrt, Int64 sw) : base(suppressedOutcomes, clp, fsrt) {
			SW = sw;
		}

		public Int64 SW { get; private set; }

		/// <summary>
		/// SO, CLP and FSRT come from base-class properties, so the key names must stay as the
		/// server expects them.
		/// </summary>
		public override string ToJson()
		{
			var payload = new Dictionary<string, object>();

			payload.Add("SO", SO);
			payload.Add("CLP", CLP);
			payload.Add("FSRT", FSRT);
			payload.Add("SW", SW);

			return DorveRo.Network.JSONWrapper.Serialize(payload);
		}
	}

	public class PossibleSparkleNudge
	{
	    /// <summary>
	    /// JsonProperty lets Json.NET set these private setters when deserializing.
	    /// </summary>
	    [JsonProperty]
	    public int[][] ReelsBySymbolIndexAbove { get; private set; }

	    [JsonProperty]
	    public int[][] ReelsBySymbolIndexBelow { get; private set; }
	}

	/// <summary>
	/// The field name must equal the JSON key "PossibleWildNudge" for Json.NET to fill it.
	/// </summary>
	public class CBRSE2
	{
	    [JsonProperty]
	    public List<PossibleWildNudge> PossibleWildNudge;
	}


	public class PossibleWildNudge
	{
	    [JsonProperty]
	    public int[][] ReelsBySymbolIndexAbove { get; private set; }

	    [JsonProperty]
	    public int[][] ReelsBySymbolIndexBelow { get; private set; }
	}
}
