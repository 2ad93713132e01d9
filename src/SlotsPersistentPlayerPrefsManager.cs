/*
 * Slots-specific persistent prefs manager whose static GetInstance hides the base one and asks
 * Manager.GetInstance for this type through the shared instance field.
 */
using UnityEngine;

public class SlotsPersistentPlayerPrefsManager : PersistentPlayerPrefsManager
{
	new public static SlotsPersistentPlayerPrefsManager GetInstance()
	{
		return Manager.GetInstance<SlotsPersistentPlayerPrefsManager, PersistentPlayerPrefsManager>(ref instance);
	}
}
