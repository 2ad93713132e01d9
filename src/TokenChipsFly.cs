/*
 * Plays a token reward animation using a legacy ParticleEmitter. On Start it builds a six-point
 * curve from this object to the token meter position and starts one coroutine. The coroutine loads
 * its prefabs in order: the explosion, the optional win text, then the hit and meter effects. Each
 * frame it then steers every particle along the curve by the particle's age, fires the claim and
 * hit effects once, stops emission after EmitTime, and destroys the object after lifeTime. A flag
 * in Claim means the claim is sent at most once, whether the hit time or OnDestroy comes first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TokenChipsFly : MonoBehaviour
{
	/// <summary>
	/// Seconds after Start, measured with Time.time, at which the coroutine destroys this object.
	/// </summary>
	private float lifeTime = 10f;

	/// <summary>
	/// Seconds a particle takes to cover the whole curve; adding 0.2 to it gives the time after
	/// Start when the claim and hit effects fire.
	/// </summary>
	private float flyTime = 1.25f;

	private bool hasStartedEmitting;

	private bool hasCreatedHitEffect;

	private float startTime;

	/// <summary>
	/// int.MinValue means no claim id was set, so Claim requests a token display refresh instead of
	/// claiming by id.
	/// </summary>
	private int claimId = int.MinValue;

	private int layer = 24;

	public Vector3 Destination;

	/// <summary>
	/// Six control points built once in InitParams; index 0 is the start, and index 5 has the
	/// destination's x and y at the start's depth.
	/// </summary>
	private List<Vector3> cp;

	private Particle[] particles;

	/// <summary>
	/// Seconds after Start after which the emitter stops creating particles; particles already
	/// alive keep being steered.
	/// </summary>
	public float EmitTime = 1.5f;

	private GameObject tokenDooberPrefab;

	private GameObject meterEffectPrefab;

	private long totalWin;

	private bool hasClaimedTokens;

	private void Start()
	{
		this.startTime = Time.time;
		this.InitParams();
	}

	private void OnDestroy()
	{
		// If the object is destroyed before the hit time, the claim is still delivered here.
		this.Claim();
	}

	/// <summary>
	/// These setters store values that are read later, by the coroutine or by Claim.
	/// </summary>
	public void setClaimId(int claimId)
	{
		this.claimId = claimId;
	}

	public void setWinTotal(long winTotal)
	{
		this.totalWin = winTotal;
	}

	public void SetLayer(int layer)
	{
		this.layer = layer;
	}

	private void InitParams()
	{
		// The destination is pushed 100 units along +z. The curve end keeps the start's depth, so
		// a particle takes this depth only when it snaps to Destination after its flight.
		this.Destination = ScreenUtils.GetResoPos(ResourceFlyOffManager.ResourceFlyOffType.Token) + Vector3.forward * 100f;
		float z = 2f;
		base.transform.position = new Vector3(base.transform.position.x, base.transform.position.y, z);
		Vector3 horizontalOffset = Vector3.right * (this.Destination - base.transform.position).x;
		Vector3 verticalOffset = Vector3.up * (this.Destination - base.transform.position).y;
		this.cp = new List<Vector3>();
		for (int i = 0; i < 6; i++)
		{
			this.cp.Add(base.transform.position);
		}
		// When the destination lies to the left, every point is a fraction of the x and y offsets,
		// with cp[4] overshooting x at 1.4125. Otherwise the points swing by fixed x distances of
		// 900, 900, -1000 and -700, making a wide loop before ending on the destination.
		if ((this.Destination - base.transform.position).x < 0f)
		{
			this.cp[1] += horizontalOffset * 0.21875f + verticalOffset * 0.7625f;
			this.cp[2] += horizontalOffset * 0.5f + verticalOffset * 0.55f;
			this.cp[3] += horizontalOffset * 0.78125f + verticalOffset * 0.1625f;
			this.cp[4] += horizontalOffset * 1.4125f + verticalOffset * 0.3125f;
			this.cp[5] += horizontalOffset + verticalOffset;
		}
		else
		{
			this.cp[1] += Vector3.right * 900f + verticalOffset * 0.1625f;
			this.cp[2] += Vector3.right * 900f + verticalOffset * 0.3125f;
			this.cp[3] += Vector3.right * -1000f + verticalOffset * 0.55f;
			this.cp[4] += Vector3.right * -700f + verticalOffset * 0.7625f;
			this.cp[5] += horizontalOffset + verticalOffset;
		}
		base.StartCoroutine(this.CoUpdate());
	}

	public void ChangeValueInAllChildren(GameObject go, Action<GameObject> action)
	{
		action(go);
		foreach (Transform transform in go.transform)
		{
			action(transform.gameObject);
			this.ChangeValueInAllChildren(transform.gameObject, action);
		}
	}

	private IEnumerator CoUpdate()
	{
		// The callback switches on emission and sets hasStartedEmitting, so particle steering
		// waits until this asset has arrived. The explosion copy takes this object's layer and is
		// removed after 5 seconds.
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>("main", "prefabs/widgets/HourlyBonusTokenExplosion", delegate(GameObject go)
		{
			base.GetComponent<ParticleEmitter>().emit = true;
			this.hasStartedEmitting = true;
			GameObject explosion = UnityEngine.Object.Instantiate<GameObject>(go);
			explosion.transform.position = base.transform.position;
			explosion.transform.parent = ScreenUtils.GetSubview();
			this.ChangeValueInAllChildren(explosion, delegate(GameObject x)
			{
				x.layer = this.layer;
			});
			UnityEngine.Object.Destroy(explosion, 5f);
		}, false, false, false, true);
		// Win text appears only for a positive total, anchored at middle center, and is removed
		// after 2 seconds.
		if (this.totalWin > 0L)
		{
			GameObject text = null;
			yield return AssetBundleManager.GetAssetFromBundle<GameObject>("main", "prefabs/widgets/HourlyBonusTokenWin", delegate(GameObject win)
			{
				text = win;
			}, false, false, false, true);
			text = ViewManager.GetInstance().GetViewController().GetSubview().InstantiateAndAnchorPrefab(text, NinePointAnchor.Location.MiddleCenter, new Vector3(0f, 0f, -399f));
			text.layer = this.layer;
			tk2dTextMeshUtils.SetText(text.GetComponent<tk2dTextMesh>(), Util.formatNumber(this.totalWin));
			UnityEngine.Object.Destroy(text, 2f);
		}
		// The hit and meter prefabs are loaded before the loop because the loop instantiates them
		// at hit time.
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>("main", "prefabs/widgets/TokenDooberHit", delegate(GameObject go)
		{
			this.tokenDooberPrefab = go;
		}, false, false, false, true);
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>("main", "prefabs/widgets/TokenMeterEffect", delegate(GameObject go)
		{
			this.meterEffectPrefab = go;
		}, false, false, false, true);
		// The clock starts at Start, so asset loading time counts toward lifeTime.
		while (Time.time - this.startTime < this.lifeTime)
		{
			if (this.hasStartedEmitting && base.GetComponent<ParticleEmitter>() != null)
			{
				// The particle array is edited and then assigned back after the loop; only that
				// assignment applies the new positions.
				this.particles = base.GetComponent<ParticleEmitter>().particles;
				for (int i = 0; i < this.particles.Length; i++)
				{
					// Age is startEnergy minus energy, eased by the power 1.2. For example, an age
					// of 0.625 gives progress 0.5 and time ≈ 0.435, so particles start slowly. Up
					// to progress 0.1 (the first 0.125 s) a particle is left alone. Past 1 it is
					// snapped to Destination.
					float progress = (this.particles[i].startEnergy - this.particles[i].energy) / this.flyTime;
					float time = (float)Math.Pow(progress, 1.2000000476837158);
					if (progress > 0.1f)
					{
						if (progress <= 1f && this.cp.Count >= 6)
						{
							this.particles[i].position = BezierCurve.Bezier6(this.cp[0], this.cp[1], this.cp[2], this.cp[3], this.cp[4], this.cp[5], time);
						}
						else
						{
							this.particles[i].position = this.Destination;
						}
					}
				}
				base.GetComponent<ParticleEmitter>().particles = this.particles;
				// Runs once, 1.45 s after Start: it claims, then places hit and meter effects at
				// the meter position, each removed after 5 s.
				if (Time.time - this.startTime > this.flyTime + 0.2f && !this.hasCreatedHitEffect)
				{
					this.Claim();
					GameObject dooberHit = UnityEngine.Object.Instantiate<GameObject>(this.tokenDooberPrefab);
					dooberHit.transform.position = ScreenUtils.GetResoPos(ResourceFlyOffManager.ResourceFlyOffType.Token);
					dooberHit.transform.parent = ScreenUtils.GetSubview();
					UnityEngine.Object.Destroy(dooberHit, 5f);
					GameObject meterEffect = UnityEngine.Object.Instantiate<GameObject>(this.meterEffectPrefab);
					meterEffect.transform.position = ScreenUtils.GetResoPos(ResourceFlyOffManager.ResourceFlyOffType.Token);
					meterEffect.transform.parent = ScreenUtils.GetSubview();
					UnityEngine.Object.Destroy(meterEffect, 5f);
					this.hasCreatedHitEffect = true;
				}
				if (Time.time - this.startTime > this.EmitTime)
				{
					base.GetComponent<ParticleEmitter>().emit = false;
				}
			}
			yield return null;
		}
		UnityEngine.Object.Destroy(base.gameObject);
		yield break;
	}

	/// <summary>
	/// Later calls return at once; the sentinel id chooses between a display refresh and a claim by
	/// id.
	/// </summary>
	private void Claim()
	{
		if (this.hasClaimedTokens)
		{
			return;
		}
		if (this.claimId == int.MinValue)
		{
			EventManager.OnUpdateTokenDisplay(true, true);
		}
		else
		{
			EventManager.OnClaimToken(this.claimId);
		}
		this.hasClaimedTokens = true;
	}
}
