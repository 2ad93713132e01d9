using UnityEngine;

//
// Helper class for effects
//
public class EffectsUtils
{
	//Had to disable emissions on effects for them to go away and not repeat every gameobject toggle.
	public static void DisableEmissionOnAllChildEffects(GameObject obj)
	{
		// Includes the root and active children only; inactive children are skipped.
		ParticleSystem[] particles = obj.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem anim in particles)
		{
			// EmissionModule is a struct wrapper; setting enabled on the copy still writes through
			// to the particle system.
			ParticleSystem.EmissionModule e = anim.emission;
			e.enabled = false;
		}
	}

	//Enables the emissions
	public static void EnableEmissionOnAllChildEffects(GameObject obj)
	{
		ParticleSystem[] particles = obj.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem anim in particles)
		{
			ParticleSystem.EmissionModule e = anim.emission;
			e.enabled = true;
		}
	}
}
