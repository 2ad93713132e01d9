/*
 * Flies the particles of a legacy ParticleEmitter from this object's position to the loyalty
 * resource's screen position along a six-point Bezier path, then plays hit effects and raises
 * loyalty events. Start records a start time and builds the control points, then starts the
 * coroutine. The coroutine loads three prefabs in order and, each frame until lifeTime has passed,
 * repositions the particles. Once, after flyTime, it spawns the hit effects and raises the events;
 * after EmitTime it stops emission. All timing uses TimeManager real time, and the object destroys
 * itself at the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoyaltyChipsFly : MonoBehaviour
{
    private bool hasStartedEmitting = false;
    private bool hasCreatedHitEffect = false;

    private float lifeTime = 4.5f;
    private float flyTime = 1.65f;
    private float startTime = 0f;
    public float EmitTime = 1.5f;

    public Vector3 Destination;
    private List<Vector3> cp;
    private Particle[] particles;

    private GameObject loyaltyDooberPrefab;
    private GameObject meterEffectPrefab;

    /// <summary>
    /// int.MinValue means no claim id was set; at the hit moment it chooses between only refreshing
    /// the loyalty display and raising the claim event.
    /// </summary>
    private int claimId = int.MinValue;

    void Start ()
    {
        startTime = TimeManager.GetInstance().RealTime;
        InitParams();
    }

    /// <summary>
    /// Only takes effect if called before the hit moment, 1.85 s after Start.
    /// </summary>
    public void setClaimId(int claimId)
    {
        this.claimId = claimId;
    }

    void InitParams()
    {
        Destination = ScreenUtils.GetResoPos(ResourceFlyOffManager.ResourceFlyOffType.Loyalty) + Vector3.forward * 100f;
        // Places the emitter one unit beyond the target's depth.
        float z = ScreenUtils.GetResoPos(ResourceFlyOffManager.ResourceFlyOffType.Loyalty).z + 1;
        transform.position = new Vector3(transform.position.x, transform.position.y, z);
        // Only the x and y parts of the offset are kept, so every control point stays at the
        // start's z.
        Vector3 dx = Vector3.right * (Destination.x - transform.position.x);
        Vector3 dy = Vector3.up * (Destination.y - transform.position.y);
        // cp[0] stays at the start position; the others are offset below.
        cp = new List<Vector3>();
        for (int i = 0; i < 6; ++i)
        {
            cp.Add(transform.position);
        }
        // Example: a target 500 units to the right takes this branch, and cp[1] moves 109.375
        // right plus 76.25% of dy; cp[4] overshoots to 141.25% of dx.
        if (dx.x > 200)
        {
            cp[1] += dx * 0.21875f + dy * 0.7625f;
            cp[2] += dx * 0.50000f + dy * 0.5500f;
            cp[3] += dx * 0.78125f + dy * 0.1625f;
            cp[4] += dx * 1.41250f + dy * 0.3125f;
            cp[5] += dx + dy;
        }
        else
        {
            // Near or leftward targets get fixed sideways swings of 900 right and then 1000 left,
            // with control points climbing toward dy.
            cp[1] += Vector3.right * 900 + dy * 0.1625f;
            cp[2] += Vector3.right * 900 + dy * 0.3125f;
            cp[3] += Vector3.right * -1000 + dy * 0.5500f;
            cp[4] += Vector3.right * -700 + dy * 0.7625f;
            cp[5] += dx + dy;
        }

        StartCoroutine(CoUpdate());
    }

    private IEnumerator CoUpdate()
    {
        // Emission begins only in this load callback, so the loop below does nothing until the
        // burst prefab arrives.
        yield return AssetBundleManager.GetAssetFromBundle<GameObject>("main",
                "prefabs/widgets/Loyalty_Doober_Starting_Burst",
                (go) =>
                {
                    GetComponent<ParticleEmitter>().emit = true;
                    hasStartedEmitting = true;

                    GameObject par = (GameObject)UnityEngine.GameObject.Instantiate(go);
                    par.transform.position = transform.position;
                    par.transform.parent = ScreenUtils.GetSubview();
                    Destroy(par, 5.0f);
                });

        yield return AssetBundleManager.GetAssetFromBundle<GameObject>("main",
                "prefabs/widgets/Loyalty_Doober_Hit",
                (go) =>
                {
                    loyaltyDooberPrefab = go;
                });
        yield return AssetBundleManager.GetAssetFromBundle<GameObject>("main",
                "prefabs/widgets/LoyaltyMeterEffect",
                (go) =>
                {
                    meterEffectPrefab = go;
                });

        while (TimeManager.GetInstance().RealTime - startTime < lifeTime)
        {
            if (hasStartedEmitting && GetComponent<ParticleEmitter>() != null)
            {
                particles = GetComponent<ParticleEmitter>().particles;

                for (int i=0;i<particles.Length;i++)
                {
                    // Example: a particle aged 0.825 s gives 0.825 / 1.65 = 0.5, and 0.5^1.2 ≈
                    // 0.435. The exponent above 1 slows early motion.
                    float controlTime = (particles[i].startEnergy - particles[i].energy) / flyTime;
                    float bezierTime = (float)System.Math.Pow(controlTime, 1.2f);
                    // Particles younger than 0.165 s keep their own motion; those older than
                    // flyTime are pinned at Destination.
                    if (controlTime > 0.1f)
                    {
                        if (controlTime <= 1f && cp.Count >= 6)
                        {
                            particles[i].position = BezierCurve.Bezier6(cp[0], cp[1], cp[2], cp[3], cp[4], cp[5], bezierTime);
                        }
                        else
                        {
                            particles[i].position = Destination;
                        }
                    }
                }
                // Changes to the array take effect only when it is assigned back.
                GetComponent<ParticleEmitter>().particles = particles;

                if (TimeManager.GetInstance().RealTime - startTime > flyTime + 0.2f && !hasCreatedHitEffect)
                {
                    if (claimId == int.MinValue)
                    {
                        EventManager.OnUpdateLoyaltyDisplay();
                    }
                    else
                    {
                        EventManager.OnClaimLoyalty(claimId);
                    }
                    GameObject prefab = UnityEngine.GameObject.Instantiate(loyaltyDooberPrefab) as GameObject;
                    prefab.transform.position = ScreenUtils.GetResoPos(ResourceFlyOffManager.ResourceFlyOffType.Loyalty);
                    prefab.transform.parent = ScreenUtils.GetSubview();
                    Destroy(prefab, 5.0f);
                    
                    GameObject meterEffect = UnityEngine.GameObject.Instantiate(meterEffectPrefab) as GameObject;
                    meterEffect.transform.position = ScreenUtils.GetResoPos(ResourceFlyOffManager.ResourceFlyOffType.Loyalty);
                    meterEffect.transform.parent = ScreenUtils.GetSubview();
                    Destroy(meterEffect, 5.0f);

                    hasCreatedHitEffect = true;
                    // Raised again after the effects, so with no claim id the display is updated
                    // twice.
                    EventManager.OnUpdateLoyaltyDisplay();
                }

                // While the game is paused, the emitter is stepped by hand with TimeManager's
                // delta.
                if (Time.timeScale == 0.0f)
                {
                    GetComponent<ParticleEmitter>().Simulate(TimeManager.GetInstance().DeltaTime);
                }

                // Stops new particles after 1.5 s; existing ones keep flying until the loop ends.
                if (TimeManager.GetInstance().RealTime - startTime > EmitTime)
                {
                    GetComponent<ParticleEmitter>().emit = false;
                }
            }
            yield return null;
        }

        Destroy(gameObject);
    }
}
