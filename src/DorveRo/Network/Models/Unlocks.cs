/*
 * Server-side lists of unlocked games, autospins and line bets. IsUnlocked needs Games set and
 * matches names exactly.
 */
using System.Collections.Generic;
using System.Linq;

namespace DorveRo.Network.Models
{
	public class Unlocks
	{
		public Unlocks() { }

		public List<string> Games { get; set; }

		public List<int> Autospins { get; set; }

		public List<decimal> LineBets { get; set; }

		public bool IsUnlocked(string gameName)
		{
			return Games.Contains(gameName);
		}
	}
}
