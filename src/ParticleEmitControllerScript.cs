using UnityEngine;
using System.Collections;

/// <summary>
/// Drives the particle emitters of an effect object (coin showers, fireworks, doober hits): waits
/// TimeDelay seconds, emits for EmitTime seconds, and destroys the object LifeTime seconds after it
/// started. Rate, size and energy apply to every emitter under the object.
/// </summary>
public class ParticleEmitControllerScript : MonoBehaviour
{
	public float TimeDelay = 0f;
	public float EmitTime = 2f;
	public float LifeTime = 6f;

	private float emissionRate = -1f;

	public void SetEmissionRate(float rate)
	{
		emissionRate = rate;
		foreach (ParticleEmitter emitter in GetComponentsInChildren<ParticleEmitter>(true))
		{
			emitter.minEmission = rate;
			emitter.maxEmission = rate;
		}
	}

	public void SetSize(float particleSize)
	{
		foreach (ParticleEmitter emitter in GetComponentsInChildren<ParticleEmitter>(true))
		{
			emitter.minSize = particleSize;
			emitter.maxSize = particleSize;
		}
	}

	// Energy is how long each particle lives, so it sets how far the particles travel.
	public void SetEnergy(float particleEnergy)
	{
		foreach (ParticleEmitter emitter in GetComponentsInChildren<ParticleEmitter>(true))
		{
			emitter.minEnergy = particleEnergy;
			emitter.maxEnergy = particleEnergy;
		}
	}

	/// <summary>
	/// How many particles the emission gives in all: the rate times the emitting time.
	/// </summary>
	public float GetTotalNumberOfCoins()
	{
		float rate = emissionRate;
		if (rate < 0f)
		{
			rate = 0f;
			foreach (ParticleEmitter emitter in GetComponentsInChildren<ParticleEmitter>(true))
			{
				rate += emitter.maxEmission;
			}
		}
		return rate * EmitTime;
	}

	private IEnumerator Start()
	{
		SetEmitting(false);
		if (TimeDelay > 0f)
		{
			yield return new WaitForSeconds(TimeDelay);
		}

		SetEmitting(true);
		yield return new WaitForSeconds(EmitTime);
		SetEmitting(false);

		float remaining = LifeTime - TimeDelay - EmitTime;
		if (remaining > 0f)
		{
			yield return new WaitForSeconds(remaining);
		}
		Destroy(gameObject);
	}

	private void SetEmitting(bool emitting)
	{
		foreach (ParticleEmitter emitter in GetComponentsInChildren<ParticleEmitter>(true))
		{
			emitter.emit = emitting;
		}
	}
}
