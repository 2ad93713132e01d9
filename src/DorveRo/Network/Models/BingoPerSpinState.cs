/*
 * Holds the per-spin bingo state. It is filled either by Newtonsoft through the JsonProperty
 * setters or by hand from a parsed dictionary via FromJson or FromDictionary.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace DorveRo.Network.Models
{
	public class BingoPerSpinState : IJsonParser, IBingoPerSpinState
	{
		public BingoPerSpinState(Dictionary<string, object> dictionary)
		{
			FromDictionary(dictionary);
		}

		public BingoPerSpinState()
		{
		}

		[JsonProperty]
		public decimal EstimatedPremiumAward { get; private set; }

		[JsonProperty]
		public List<int> HopperContent { get; private set; }

		public void FromJson(object parsedJson)
		{
			// The cast throws if the parsed value is not a string-keyed dictionary of objects.
			FromDictionary((Dictionary<string, object>)parsedJson);
		}

		public void FromDictionary(IDictionary<string, object> dictionary)
		{
			EstimatedPremiumAward = dictionary.GetDecimal("EstimatedPremiumAward");

			// When GetEnumerable returns null, HopperContent keeps its previous value, which is
			// null on a new object.
			if (dictionary.GetEnumerable("HopperContent") != null)
			{
				HopperContent = new List<int>(dictionary.GetEnumerable("HopperContent").Select(x => x.AsInt()));
			}
		}
	}
}
