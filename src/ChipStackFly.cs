/*
 * Flies a chip stack from where it spawns to the on-screen chip counter, shrinking it on the way,
 * then credits the chips and plays hit effects. Start fixes the target and a constant velocity,
 * and begins loading two effect prefabs. Update moves and scales the object each frame once its
 * delay has passed. When the flight time is over and both prefabs have loaded, it either refreshes
 * the chip display (Amount 0) or registers a claim for Amount. It then destroys itself and spawns
 * the effects, with the meter effect rate-limited across all instances.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChipStackFly : MonoBehaviour
{
    /// <summary>
    /// Start divides the full displacement by this, so moving at that velocity for FLY_TIME seconds
    /// reaches the destination.
    /// </summary>
    public const float FLY_TIME = 0.30f;
    /// <summary>
    /// Scale drops linearly with flight time: 1 - 2.5 * 0.1 = 0.75 after 0.1 s, and 0.25 at the 0.3
    /// s cap, where it stays.
    /// </summary>
    public const float SHRINK_FACTOR = 2.5f;

    public float delay;
    public int Amount
    {
        get;
        set;
    }

    private Vector3 destination;
    private float startTime;
    private Vector3 speed;

    private GameObject dooberHitPrefab = null;
    private GameObject meterEffectPrefab = null;

    float meterEffectCooldown = 5f;
    /// <summary>
    /// Static, so every stack shares one cooldown: at most one meter effect per five-second window,
    /// however many stacks land.
    /// </summary>
    static float lastMeterEffectTime = 0;

    void Start()
    {
        destination = ScreenUtils.GetResoPos(ResourceFlyOffManager.ResourceFlyOffType.Chip) + Vector3.back * 50;
        speed = (destination - transform.position) / FLY_TIME;
        startTime = Time.time;

        StartCoroutine(CoLoadPrefabs());
    }

    IEnumerator CoLoadPrefabs()
    {
        yield return AssetBundleManager.GetAssetFromBundle<GameObject>(
            "main",
            "prefabs/widgets/Doober_Hit_Single",
            (GameObject go) =>
            {
                dooberHitPrefab = go;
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
    }

    void Update()
    {
        // This is negative until delay has passed, so the stack waits unmoved and unscaled.
        float timeFlying = Time.time - startTime - delay;
        if (timeFlying > 0)
        {
            transform.localScale = Vector3.one * (1 - SHRINK_FACTOR * Mathf.Min(timeFlying, FLY_TIME));
            if (timeFlying < FLY_TIME)
            {
                transform.Translate(speed * Time.deltaTime);
            }
            else
            {
                transform.position = destination;
            }
        }

        // Arrival alone is not enough: both prefabs must have loaded, so the stack can sit shrunk
        // at the destination for a while.
        if (meterEffectPrefab != null && dooberHitPrefab != null && timeFlying > FLY_TIME)
        {
            if (Amount == 0)
            {
                EventManager.OnUpdateChipDisplay(true, true);
            }
            else
            {
                EventManager.OnClaimChips(ChipMeter.instance.AddClaim(Amount));
            }

            Destroy(gameObject);

            GameObject dooberHit = Instantiate(dooberHitPrefab) as GameObject;
            dooberHit.transform.position = ScreenUtils.GetResoPos(ResourceFlyOffManager.ResourceFlyOffType.Chip);
            ParticleEmitControllerScript emitScript = dooberHit.GetComponent<ParticleEmitControllerScript>();
            if (emitScript != null)
            {
                emitScript.EmitTime = 0.2f;
                emitScript.LifeTime = 2.0f;
            }
            EffectsManager.GetInstance().WinCelebrationEffectsCtrller.AddObjToClearList(dooberHit);

            //To limit the aggressive behavior of spawning of the meter effect - limit it while many flies 
            //are triggering this effect over and again.
            if (Time.time - lastMeterEffectTime > meterEffectCooldown)
            {
                GameObject meterEffect = Instantiate(meterEffectPrefab) as GameObject;
                meterEffect.transform.position = ScreenUtils.GetResoPos(ResourceFlyOffManager.ResourceFlyOffType.Chip);
                EffectsManager.GetInstance().WinCelebrationEffectsCtrller.AddObjToClearList(meterEffect);
                lastMeterEffectTime = Time.time;
            }
        }
    }
}
