/*
 * Unlocked game names, a per-game check, and a MegaLuckyMachine flag.
 */
using System.Collections.Generic;

public interface IUnlocks
{
	List<string> Games { get; }

	bool IsUnlocked(string gameName);

	bool MegaLuckyMachine { get; }
}
