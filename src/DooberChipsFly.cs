/*
 * Moves the particles of a legacy ParticleEmitter along a six-point Bezier path from this object
 * to the chip counter, then credits the chips. InitParams builds the control points and starts
 * CoUpdate, which loads three prefabs; the first load enables emission and spawns a start burst.
 * Each frame CoUpdate repositions particles by age, spawns the hit effects once and stops emission
 * after EmitTime. Claim runs at the hit and again from OnDestroy, but acts only once per claim id.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public class DooberChipsFly : MonoBehaviour {

	private float lifeTime = 4.5f;
	private bool hasStartedEmitting = false;
	private bool hasCreatedHitEffect = false;
	private float startTime;
	private float flyTime = 1.65f;
	public float EmitTime = 1.5f;
	public Vector3 Destination;
	private List<Vector3> cp;
	private Particle[] particles;
	private GameObject chipDooberPrefab = null;
	private GameObject meterEffectPrefab = null;

	private bool hasClaimedChips = false;
	/// <summary>
	/// int.MinValue means no claim was assigned; Claim then only refreshes the chip display.
	/// </summary>
	private int claimId = int.MinValue;

	void Start () {
		startTime = Time.time;

		InitParams();
	}

	void OnDestroy()
	{
		Claim();
	}

	public void setClaimId(int claimId)
	{
		this.claimId = claimId;
		// Resets the flag so that a newly assigned id is claimed even if an earlier one was.
		hasClaimedChips = false;
	}
	
	private void InitParams() {
		
		Destination = ScreenUtils.GetResoPos(ResourceFlyOffManager.ResourceFlyOffType.Chip) + Vector3.forward * 100;

		var z = 2f;
		transform.position = new Vector3(transform.position.x, transform.position.y, z);
		
		var cpX = Vector3.right * (Destination - transform.position).x;
		var cpY = Vector3.up * (Destination - transform.position).y;
		
		cp = new List<Vector3>();

		// All six points start at the current position. cp[0] stays there, and cp[5] gets the full
		// displacement, so it lands on Destination.
		for (int i = 0; i < 6; i++)
		{
			cp.Add(transform.position);
		}
		


		// When the destination is more than 150 units to the left, the middle points follow
		// fractions of the displacement.
		if ((Destination - transform.position).x < -150) 
		{
			cp [1] += cpX * 0.21875f + cpY * 0.7625f;
			cp [2] += cpX * 0.5f + cpY * 0.55f ;
			cp [3] += cpX * 0.78125f + cpY * 0.1625f ;
			cp [4] += cpX * 1.0f * 1.4125f + cpY * 0.3125f;
			cp [5] += cpX * 1.0f + cpY * 1.0f;

			// cpX has only an x component, which is negative in this branch, so both tests pass:
			// the first two middle points shift 400 right and the next two 400 left.
			if(cpX.x<150&&cpX.y>-150)
			{
				cp [1] += new Vector3(400,0);
				cp [2] += new Vector3(400,0);
				cp [3] += new Vector3(-400,0);
				cp [4] += new Vector3(-400,0);
			}
		} 
		else 
		{
			// Otherwise, fixed horizontal swings (900 right, then 1000 and 700 left) with rising
			// fractions of the vertical distance send the chips out and back before they arrive.
			cp [1] += Vector3.right *900 + cpY * 0.1625f ;
			cp [2] += Vector3.right *900 + cpY * 0.3125f ;
			cp [3] += Vector3.right *-1000 + cpY * 0.55f ;
			cp [4] += Vector3.right *-700 + cpY * 0.7625f ;

			cp [5] += cpX * 1.0f + cpY * 1.0f;
		}

		string[] cpValues = cp.Select(c => " [ " + c.ToString() + " ] ,").ToArray();
		string strCpValues = string.Join(" , ", cpValues);

		PSLog.LogWarning("InitParams: " + strCpValues);
		PSLog.LogWarning("InitParams Time.timeScale: " + Time.timeScale + " , startTime: " + startTime + " , EmitTime: " + EmitTime);

		StartCoroutine(CoUpdate());
	}

	IEnumerator CoUpdate()
	{
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(
			"main",
			"prefabs/widgets/Doober_Starting_Burst",
			(GameObject go) => 
			{
				GetComponent<ParticleEmitter>().emit = true;
				hasStartedEmitting = true;
				GameObject startingBurst = Instantiate(go) as GameObject;
				startingBurst.transform.position = this.transform.position;
				startingBurst.transform.parent = ScreenUtils.GetSubview();
				Destroy(startingBurst, 5.0f);
			},
			false,
			false,
			false,
			true
		);

		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(
			"main",
			"prefabs/widgets/Doober_Hit",
			(GameObject go) => 
			{
				chipDooberPrefab = go;
			},
			false,
			false,
			false,
			true
		);

		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(
			"main",
			"prefabs/widgets/ChipsMeterEffect",
			(GameObject go) => 
			{
				meterEffectPrefab = go;
			},
			false,
			false,
			false,
			true
		);

		// Time counts from Start and includes asset loading, so slow loads shorten the animated
		// part of lifeTime.
		while (Time.time-startTime<lifeTime)
		{
			if(hasStartedEmitting
				   && GetComponent<ParticleEmitter>() != null)
            {
                particles = GetComponent<ParticleEmitter>().particles;

                for (int i = 0; i < particles.Length; i++)
                {
                    // Particle age as a fraction of flyTime; the power of 1.2 slows the early
                    // part, so 0.5 maps to about 0.435.
                    float controlTime = (particles[i].startEnergy - particles[i].energy) / flyTime;
                    float bezierTime = (float)Math.Pow(controlTime, 1.2);

                    // Below 0.1, particles keep their emitter motion; from 0.1 to 1 they follow
                    // the curve; older ones are pinned to Destination.
                    if (controlTime > 0.1f)
                    {
                        if (controlTime <= 1f && cp.Count >= 6)
                        {
                            particles[i].position = BezierCurve.Bezier6(cp[0], cp[1], cp[2], cp[3], cp[4], cp[5], bezierTime);
                        }
                        else {
                            particles[i].position = Destination;
                        }
                    }

                }


                GetComponent<ParticleEmitter>().particles = particles;

                // Once only, 1.85 s after Start (flyTime + 0.2), chips are credited and the hit
                // and meter effects spawn at the counter.
                if (Time.time - startTime > flyTime + 0.2f && !hasCreatedHitEffect) {
                    Claim();
                    GameObject chipDooberHit = Instantiate(chipDooberPrefab) as GameObject;
                    chipDooberHit.transform.position = ScreenUtils.GetResoPos(ResourceFlyOffManager.ResourceFlyOffType.Chip);
                    chipDooberHit.transform.parent = ScreenUtils.GetSubview();
                    Destroy(chipDooberHit, 5.0f);
                    
                    GameObject meterEffect = Instantiate(meterEffectPrefab) as GameObject;
                    meterEffect.transform.position = ScreenUtils.GetResoPos(ResourceFlyOffManager.ResourceFlyOffType.Chip);
                    meterEffect.transform.parent = ScreenUtils.GetSubview();
                    Destroy(meterEffect, 5.0f);


                    hasCreatedHitEffect = true;
                }

                // Emission stops 1.5 s after Start; the rest of lifeTime lets the last particles
                // finish their flight.
                if (Time.time - startTime > EmitTime) {
                    GetComponent<ParticleEmitter>().emit = false;
                }
            }
            yield return null;
		}

		Destroy (gameObject);
	}

	/// <summary>
	/// The hasClaimedChips guard keeps the hit and OnDestroy from crediting the same claim twice.
	/// </summary>
	void Claim()
	{
		if(hasClaimedChips)
		{
			return;
		}

		if(claimId == int.MinValue)
		{
			EventManager.OnUpdateChipDisplay(true, true);	
		}
		else
		{
			EventManager.OnClaimChips(claimId);	
		}

		hasClaimedChips = true;
	}
}
