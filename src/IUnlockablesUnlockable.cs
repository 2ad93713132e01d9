/*
 * Unlockable holding level and value lists, queried for unlocks at, or at-or-below, a given level.
 */
using System.Collections.Generic;

public interface IUnlockablesUnlockable<TValue>
{
	List<int> LevelsUnlocked { get; }

	List<TValue> Values { get; }

	bool IsUnlockAtLevel(int level);

	bool IsUnlockBelowOrAtLevel(int level);

	TValue GetUnlockValueAtLevel(int level);
}
