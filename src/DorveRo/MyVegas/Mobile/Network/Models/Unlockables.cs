/*
 * Holds the client-side unlock schedule for autospin counts and line bets, built either by copying
 * the network model or from parsed JSON. Each Unlockable pairs LevelsUnlocked with Values by
 * index, so the value for a level sits at the same position as that level. IsAnyUnlockAtLevel asks
 * both schedules whether anything unlocks at exactly the given level.
 */
using System.Linq;
using DorveRo.Network;

namespace DorveRo.MyVegas.Mobile.Network.Models
{
	using System.Collections.Generic;

	using Newtonsoft.Json;

	public class Unlockables : IUnlockables, IJsonParser
	{

		/// <summary>
		/// Copies list references from the network model, not their contents, and carries over
		/// neither Games nor SuperLuckyMachineLevelUnlocked.
		/// </summary>
		public Unlockables(DorveRo.Network.Models.Unlockables unlockables)
		{
			Autospins = new Unlockable<int>(unlockables.Autospins);
			LineBets = new Unlockable<long>(unlockables.LineBets);
		}

		[JsonProperty]
		public Unlockable<int> Autospins { get; set; }

		[JsonProperty]
		public Unlockable<long> LineBets { get; set; }

		public bool IsAnyUnlockAtLevel(int level)
		{
			// Both schedules and their LevelsUnlocked lists must be set before this is called.
			return Autospins.IsUnlockAtLevel(level) || LineBets.IsUnlockAtLevel(level);
		}

		public void FromJson(object parsedJson)
		{
			var parsed = (IDictionary<string, object>)parsedJson;
			Autospins = parsed.GetObject<Unlockable<int>>("Autospins");
			LineBets = parsed.GetObject<Unlockable<long>>("LineBets");
		}

		public class Unlockable<TValue> : IJsonParser, IUnlockablesUnlockable<TValue>
		{
			public Unlockable()
			{

			}
			public Unlockable(DorveRo.Network.Models.Unlockables.Unlockable<TValue> items)
			{
				Values = items.Values;
				LevelsUnlocked = items.LevelsUnlocked;
			}

			[JsonProperty]
			public List<int> LevelsUnlocked { get; private set; }

			[JsonProperty]
			public List<TValue> Values { get; private set; }

			public bool IsUnlockAtLevel(int level)
			{
				return LevelsUnlocked.Contains(level);
			}

			/// <summary>
			/// Treats the first entry as the earliest unlock level. With LevelsUnlocked [5, 10],
			/// level 7 gives true and level 3 gives false. An empty list throws
			/// ArgumentOutOfRangeException.
			/// </summary>
			public bool IsUnlockBelowOrAtLevel(int level)
			{
				var unlockLevel = LevelsUnlocked[0];
				return level >= unlockLevel;
			}

			/// <summary>
			/// With LevelsUnlocked [5, 10] and Values [25, 50], level 10 finds index 1 and returns
			/// 50. Level 7 logs the warning and returns default(TValue), which is 0 for int or
			/// long.
			/// </summary>
			public TValue GetUnlockValueAtLevel(int level)
			{
				if (IsUnlockAtLevel(level))
				{
					return Values[LevelsUnlocked.IndexOf(level)];
				}

				PSLog.LogWarning("Check IsUnlockAtLevel() before calling GetUnlockValueAtLevel()!  There isn't an unlock " +
					                   "of this value for passed in level: " + level);
				return default(TValue);
			}

			public void FromJson(object parsedJson)
			{
				var parsed = (IDictionary<string, object>)parsedJson;
				LevelsUnlocked = parsed.GetEnumerable("LevelsUnlocked").Select(x => x.AsInt()).ToList();
				// Convert.ChangeType turns each raw JSON value into TValue, so every element must
				// be convertible to that type.
				Values = parsed.GetEnumerable("Values").Select(value => (TValue)System.Convert.ChangeType(value, typeof(TValue))).ToList();
			}
		}
	}
}
