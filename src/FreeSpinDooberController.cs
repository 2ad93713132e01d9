/*
 * For each symbol object, spawns a doober prefab instance at the symbol plus the offset and pushes
 * it 20 units along local Z. When the instance has a DooberFlyScript and a burst prefab is given,
 * it is sent flying toward a point just in front of the accumulator. Every instance is registered
 * with the base class's clear list.
 */
using System.Collections.Generic;
using UnityEngine;

public class FreeSpinDooberController : EffectsControllerBase {

	public void CreateFreeSpinDooberEffect(GameObject accumulator, List<GameObject> symbols, Vector3 offset,
							GameObject dooberPrefab, GameObject roundelBurstPrefab = null, string gameName = null, Popsicle popsicle = null)
	{
		// Nothing is spawned for a null or empty symbol list or a null accumulator.
		if (symbols == null || symbols.Count == 0 || accumulator == null)
		{
			return;
		}

        foreach(GameObject next in symbols)
        {
            GameObject instance = GameObjectUtils.AddAndPosition(dooberPrefab, next, offset);
            instance.transform.Translate(new Vector3(0, 0, -20));

            DooberFlyScript dooberFly = instance.GetComponent<DooberFlyScript>();
            if (dooberFly != null && roundelBurstPrefab != null)
            {
                // The target is the accumulator's position plus (0, 0, -10), and the third
                // argument is (-60, 0, 0).
                dooberFly.InitParams(instance.transform.position, accumulator.transform.position + Vector3.back * 10, 
                                    Vector3.left * 60 , roundelBurstPrefab, popsicle);
            }
            // This happens even when the flight was not started.
            AddObjToClearList(instance);
        }
    }
}
