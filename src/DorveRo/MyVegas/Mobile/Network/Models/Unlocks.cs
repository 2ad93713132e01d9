/*
 * Holds the lists of unlocked games, autospin counts and line bets. They are filled from a parsed
 * JSON dictionary or copied from the network Unlocks model, and IsUnlocked checks a game name
 * against Games.
 */
using System.Collections.Generic;
using System.Linq;
using DorveRo.Network;

namespace DorveRo.MyVegas.Mobile.Network.Models
{
	using Newtonsoft.Json;

	public class Unlocks : IUnlocks, IJsonParser
	{
		public Unlocks() { }

		public Unlocks(DorveRo.Network.Models.Unlocks unlocks)
		{
			Games = unlocks.Games;
			Autospins = unlocks.Autospins;
			LineBets = unlocks.LineBets;
		}

		public Unlocks(IDictionary<string, object> dictionary)
		{
			FromDictionary(dictionary);
		}

		[JsonProperty]
		public List<string> Games { get; private set; }

		[JsonProperty]
		public List<int> Autospins { get; private set; }

		[JsonProperty]
		public List<decimal> LineBets { get; private set; }

		[JsonProperty]
		public bool MegaLuckyMachine { get; private set; }

		public void FromJson(object parsedJson)
		{
			FromDictionary((Dictionary<string, object>)parsedJson);
		}

		/// <summary>
		/// Each key becomes a new list, with elements converted by AsInt, AsString or AsDecimal.
		/// </summary>
		public void FromDictionary(IDictionary<string, object> dictionary)
		{
			Autospins = dictionary.GetEnumerable("Autospins")
				.Select(x => x.AsInt())
				.ToList();

			Games = dictionary.GetEnumerable("Games")
				.Select(x => x.AsString())
				.ToList();

			LineBets = dictionary.GetEnumerable("LineBets")
				.Select(x => x.AsDecimal())
				.ToList();
		}

		public bool IsUnlocked(string gameName)
		{
			// Uses List.Contains with default string equality, so matching is exact and
			// case-sensitive.
			return Games.Contains(gameName);
		}
	}
}
