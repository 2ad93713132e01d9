/*
 * Drives a legacy ParticleEmitter so that each chip particle first rises along a sideways-swinging
 * tornado path from the object's position, then accelerates in a straight line onto the chip
 * display, resizing as it ages. Start records the real start time and begins loading the hit and
 * meter effect prefabs. LateUpdate runs InitParams on its first call, then each frame rewrites
 * every particle's position and size from its own age. Once the start wait plus one particle
 * lifetime has passed, it spawns the hit effect, updates or claims chips, and may add a meter
 * effect. After LifeTime it destroys itself and those effects, while dooberCompleteFired keeps the
 * completion event to a single firing across every path that raises it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class DooberFlyAnimationScript : DooberFlyAnimationScriptBase
{
	#region data members

	/// <summary>
	/// Age in seconds at which a particle reaches Destination; the tornado takes the first
	/// TournadoTime, leaving 1.39 - 1.1 = 0.29 s for the straight flight.
	/// </summary>
	private float TotalLifeTimeForSingleParticle = 1.39f;
	private float TournadoTime = 1.1f;

	//procedures for each particle:
	//		v				v					v
	//----|---------------|-------------------|--------fly to dest
	//start path(tournado) second path start --> end point
	//T					T+Tournado			T+started
	//|------------------->|
	//    TotalLifeTimeForSingleParticle

	private float flyToDestinationTime = 0.19f;

	/// <summary>
	/// Base-class fractions times the screen's world size, possibly rescaled in InitParams.
	/// </summary>
	private float tournadoWidthInWorld;
	private float tournadoHeightInWorld;
	Vector3 startPos;
	/// <summary>
	/// Tornado formula evaluated at its last moment; the second phase starts from here so the two
	/// phases join.
	/// </summary>
	Vector3 tournadoEndPos;
	/// <summary>
	/// Chosen so a particle starting at rest at tornadoEndPos covers exactly Destination -
	/// tornadoEndPos in flyToDestinationTime, from d = a t² / 2.
	/// </summary>
	Vector3 secondPartFlyAcceleration;

	/// <summary>
	/// Fraction of a full sine cycle swept during the tornado, shared by the particle update and
	/// tornadoEndPos.
	/// </summary>
	float angle;

	Particle[] particles;

	bool hasInit = false;
	bool hasStartedEmitting = false;
	bool hasCreatedHitEffect = false;
	float startTime;
	/// <summary>
	/// Zero means not yet captured; the first particle size seen becomes the base for every
	/// particle's size.
	/// </summary>
	float sizeOrigin = 0;

	float meterEffectCooldown = 5f;

	/// <summary>
	/// int.MinValue means no claim, so the hit refreshes the chip display instead of raising a
	/// claim.
	/// </summary>
	private int claimId = int.MinValue;

	private GameObject dooberHit;
	private GameObject meterEffect;
	private GameObject dooberHitPrefab;
	private GameObject meterEffectPrefab;

#endregion

	void Start()
	{
		// Real time rather than Time.time, so the timing keeps running while Time.timeScale is 0.
		startTime = TimeManager.GetInstance().RealTime;
		StartCoroutine(CoLoadPrefabs());
	}

	/// <summary>
	/// Until each callback runs its prefab field stays null, and LateUpdate skips that effect.
	/// </summary>
	IEnumerator CoLoadPrefabs()
	{
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>("main", "prefabs/widgets/Doober_Hit", (GameObject go) =>
		{
			dooberHitPrefab = go;
		});

		yield return AssetBundleManager.GetAssetFromBundle<GameObject>("main", "prefabs/widgets/ChipsMeterEffect", (GameObject go) =>
		{
			meterEffectPrefab = go;
		});
	}

	public override void setClaimId(int id)
	{
		claimId = id;
	}

	void InitParams()
	{
		// Chip display position offset 50 units along negative z.
		Destination = ScreenUtils.GetResoPos(ResourceFlyOffManager.ResourceFlyOffType.Chip) + Vector3.back * 50f;
	
		tournadoWidthInWorld = ScreenUtils.WorldWidth * TournadoWidth;
		tournadoHeightInWorld = ScreenUtils.WorldHeight * TournadoHeight;

		startPos = transform.position;

		// Starting high on screen cuts the rise to 35% of the configured height.
		if (startPos.y > 300)
		{
			tournadoHeightInWorld *= 0.35f;
		}

		// End-of-tornado drift pulls toward screen centre with a 2.2x overshoot plus a bias of 10%
		// of the width; starting 100 right of centre with width 200 gives -220 - 20 = -240.
		xOffsetOnTournadoEnd = -2.2f * (startPos.x - ScreenUtils.ScreenCenterPosition.x) - tournadoWidthInWorld * 0.1f;
		// A positive drift, from a start left of centre, widens the swing 2.5 times.
		if (xOffsetOnTournadoEnd > 0)
		{
			tournadoWidthInWorld *= 2.5f;
		}
		// For very large leftward drift the drift is halved, sizes are fixed at 100 and
		// ShrinkFactor 1.2 makes particles grow 20% instead of shrink.
		if (xOffsetOnTournadoEnd < -1500)
		{
			xOffsetOnTournadoEnd *= 0.5f;
			ShrinkFactor = 1.2f;
			transform.GetComponent<ParticleEmitter>().maxSize = 100f;
			transform.GetComponent<ParticleEmitter>().minSize = 100f;
		}
		// 0.9 at centre, shifting by 0.35 per world width of offset; a start a quarter width right
		// gives 0.9875.
		angle = 0.9f + (startPos.x - ScreenUtils.ScreenCenterPosition.x) / ScreenUtils.WorldWidth * 0.35f;
		tournadoEndPos = startPos + Vector3.right * tournadoWidthInWorld * 0.5f * (float)Math.Sin(angle * Math.PI * 2) + Vector3.up * tournadoHeightInWorld + Vector3.right * xOffsetOnTournadoEnd;
	
		// Kept positive so the acceleration below never divides by zero.
		flyToDestinationTime = TotalLifeTimeForSingleParticle - TournadoTime;
		if (flyToDestinationTime < 0)
		{
			flyToDestinationTime = 0.01f;
		}

		secondPartFlyAcceleration = ((Destination - tournadoEndPos) * 2) / (flyToDestinationTime * flyToDestinationTime);

		hasInit = true;
	}

	/// <summary>
	/// maxEmission is particles per second, so 30 particles at 20 per second gives 1.5 s of
	/// emission.
	/// </summary>
	public override void SetNumberOfParticles(float number)
	{
		EmitTime = number / transform.GetComponent<ParticleEmitter>().maxEmission;
	}

	void OnDestroy()
	{
		// Ensures listeners still get the completion event when the object is destroyed before it
		// fired.
		if (!dooberCompleteFired)
		{
			dooberCompleteFired = true;
			EventManager.OnDooberFlyComplete();
		}
	}

	//		v				v					v
	//----|---------------|-------------------|--------fly to dest
	//start path(tournado) second path start --> end point
	//T					T+Tournado			T+started
	//|------------------->|
	//    TotalLifeTimeForSingleParticle
	void LateUpdate()
	{
		if (!hasInit)
		{
			// Runs on the first LateUpdate, using the position and base fields as they are then.
			InitParams();
		}

		// When paused, the emitter is advanced by hand with TimeManager's delta.
		if (Time.timeScale == 0)
		{
			transform.GetComponent<ParticleEmitter>().Simulate(TimeManager.GetInstance().DeltaTime);
		}

		if (TimeManager.GetInstance().RealTime - startTime > TimeWaitOnStart && !hasStartedEmitting)
		{
			transform.GetComponent<ParticleEmitter>().emit = true;
			hasStartedEmitting = true;
		}

		//update particles
		if (!hasStartedEmitting || transform.GetComponent<ParticleEmitter>() == null)
		{
			return;
		}

		int numHasArrived = 0;
		// Edits only take effect once the array is assigned back after the loop.
		particles = transform.GetComponent<ParticleEmitter>().particles;
		for (int i = 0; i < particles.Length; i++)
		{
			// Age in seconds from the particle's spent energy.
			float currTime = (particles[i].startEnergy - particles[i].energy);

			if (currTime < TournadoTime)//first part, tournado
			{
				float x = (float)Math.Sin(currTime / TournadoTime * (angle) * Math.PI * 2) * tournadoWidthInWorld * 0.5f;
				float normTime = currTime / TournadoTime;
				// -n² + 2n eases the drift from 0 to 1 with zero slope at the end; at n = 0.5 it
				// adds 75% of the drift.
				x += (-normTime * normTime + 2 * normTime) * xOffsetOnTournadoEnd;
				float y = (currTime / TournadoTime) * tournadoHeightInWorld;
				particles[i].position = startPos + Vector3.right * x + Vector3.up * y;
			}
			else if (currTime < TotalLifeTimeForSingleParticle)//second part, from end of tournado to destination
			{
				float secondPartTime = currTime - TournadoTime;
				// Starts from rest at tornadoEndPos and lands on Destination at
				// TotalLifeTimeForSingleParticle.
				particles[i].position = tournadoEndPos + 0.5f * secondPartFlyAcceleration * secondPartTime * secondPartTime;
			}
			else//particle destroy, and do the next thing
			{
				// Particles past their flight are pinned at Destination and counted as arrived.
				numHasArrived++;
				particles[i].position = Destination;
			}

			if (sizeOrigin == 0)
			{
				sizeOrigin = particles[i].size;
			}

			//shrink the particle
			particles[i].size = sizeOrigin * (1 - (1 - ShrinkFactor) * currTime / TotalLifeTimeForSingleParticle);
		}
		transform.GetComponent<ParticleEmitter>().particles = particles;

		// numHasArrived > 0 stops an empty particle array from counting as complete.
		if (numHasArrived == particles.Length && numHasArrived > 0 && !dooberCompleteFired)
		{
			EventManager.OnDooberFlyComplete();
			dooberCompleteFired = true;
		}

		// Timed for when the first emitted particles arrive; hasCreatedHitEffect limits it to
		// once.
		if (TimeManager.GetInstance().RealTime - startTime > TimeWaitOnStart + TotalLifeTimeForSingleParticle && !hasCreatedHitEffect)
		{
			hasCreatedHitEffect = true;
			if (dooberHitPrefab != null)
			{
				dooberHit = (GameObject)Instantiate(dooberHitPrefab);
				dooberHit.transform.position = ScreenUtils.GetResoPos(ResourceFlyOffManager.ResourceFlyOffType.Chip);
				EffectsManager.GetInstance().WinCelebrationEffectsCtrller.AddObjToClearList(dooberHit);
			}

			if (claimId == int.MinValue)
			{
				EventManager.OnUpdateChipDisplay(true, true);
			}
			else
			{
				EventManager.OnClaimChips(claimId);
			}

			// lastMeterEffectTime is static, so across all instances the meter effect appears at
			// most once per 5 s.
			if (TimeManager.GetInstance().RealTime - lastMeterEffectTime > meterEffectCooldown && meterEffectPrefab != null)
			{
				meterEffect = (GameObject)Instantiate(meterEffectPrefab);
				meterEffect.transform.position = ScreenUtils.GetResoPos(ResourceFlyOffManager.ResourceFlyOffType.Chip) + Vector3.back * 30f;
				EffectsManager.GetInstance().WinCelebrationEffectsCtrller.AddObjToClearList(meterEffect);
				lastMeterEffectTime = TimeManager.GetInstance().RealTime;
			}
		}

		// Emission stops EmitTime seconds after it began.
		if (TimeManager.GetInstance().RealTime - startTime > TimeWaitOnStart + EmitTime)
		{
			transform.GetComponent<ParticleEmitter>().emit = false;
		}

		// LifeTime is real seconds from Start, waiting time included.
		if (TimeManager.GetInstance().RealTime - startTime > LifeTime)
		{
			if (!dooberCompleteFired)
			{
				dooberCompleteFired = true;
				EventManager.OnDooberFlyComplete();
			}

			Destroy(dooberHit);
			Destroy(meterEffect);
			Destroy(gameObject);
		}
	}

	private float xOffsetOnTournadoEnd;

	private bool dooberCompleteFired = false;

	private static float lastMeterEffectTime = 0;
}
