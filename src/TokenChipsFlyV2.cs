/*
 * Plays a token reward animation with separately spawned token objects instead of particles. Start
 * builds a six-point curve toward the token meter and runs CoUpdate. CoUpdate loads the explosion,
 * the optional win text and the hit prefabs, waits a quarter second of real time, starts
 * coSpawnTicket, and restarts its clock. Each frame it moves every spawned token along the curve
 * by the time since that token was stamped, fires the claim and hit effects once, and destroys the
 * object after lifeTime. All timing uses unscaled time, so Time.timeScale does not slow it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TokenChipsFlyV2 : MonoBehaviour
{
	private float lifeTime = 10f;

	private float flyTime = 1.25f;

	private bool hasCreatedHitEffect;

	private float startTime;

	/// <summary>
	/// Template cloned for each token; CoUpdate reads the TokenFlyObject on each clone.
	/// </summary>
	public GameObject TicketPrefab;

	public float SpawnTotalTime = 1.5f;

	/// <summary>
	/// Number of tokens created 0.3 real seconds apart; with 5, spawns occur at about 0, 0.3, 0.6,
	/// 0.9 and 1.2 s after spawning begins.
	/// </summary>
	public int TotalTokenSpawns = 5;

	private int claimId = int.MinValue;

	private int layer = 24;

	public Vector3 Destination;

	private List<Vector3> cp;

	private GameObject tokenDooberPrefab;

	private GameObject meterEffectPrefab;

	private long totalWin;

	private bool hasClaimedTokens;

	/// <summary>
	/// Tokens in spawn order; CoUpdate walks this list while coSpawnTicket is still adding to it.
	/// </summary>
	private List<TokenFlyObject> TokenList = new List<TokenFlyObject>();

	private void Start()
	{
		// This value is replaced once loading and the quarter-second wait finish.
		this.startTime = Time.unscaledTime;
		this.InitParams();
	}

	private void OnDestroy()
	{
		this.Claim();
	}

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
		// The destination is pushed 150 units along +z; tokens reach this depth only when snapped
		// there after their flight.
		this.Destination = ScreenUtils.GetResoPos(ResourceFlyOffManager.ResourceFlyOffType.Token) + Vector3.forward * 150f;
		// Depth is raised by 2 from the object's current z, not set to a fixed value.
		float z = base.transform.position.z + 2f;
		base.transform.position = new Vector3(base.transform.position.x, base.transform.position.y, z);
		Vector3 horizontalOffset = Vector3.right * (this.Destination - base.transform.position).x;
		Vector3 verticalOffset = Vector3.up * (this.Destination - base.transform.position).y;
		this.cp = new List<Vector3>();
		for (int i = 0; i < 6; i++)
		{
			this.cp.Add(base.transform.position);
		}
		// When the destination lies to the left, the points are fractions of the offsets;
		// otherwise they swing by fixed x distances into a wide loop. In both cases the curve ends
		// on the destination's x and y.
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

	private IEnumerator coSpawnTicket()
	{
		// Waiting one frame lets CoUpdate enter its loop before the first token exists.
		yield return null;
		int Counter = 0;
		while (Counter < this.TotalTokenSpawns)
		{
			// Each token is parented here at local origin with unit scale, so it sits on this
			// object until its progress passes 0.1. The layer is applied only to the token's root
			// object.
			GameObject tokenSpawn = UnityEngine.Object.Instantiate<GameObject>(this.TicketPrefab);
			tokenSpawn.transform.SetParent(base.transform);
			tokenSpawn.transform.localPosition = Vector3.zero;
			tokenSpawn.transform.localScale = Vector3.one;
			tokenSpawn.gameObject.SetActive(true);
			tokenSpawn.layer = this.layer;
			this.TokenList.Add(tokenSpawn.GetComponent<TokenFlyObject>());
			float spawnRate = 0.3f;
			yield return TimeManager.GetInstance().WaitForSecondsRealTime(spawnRate);
			Counter = Counter + 1;
		}
		yield break;
	}

	private IEnumerator CoUpdate()
	{
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>("main", "prefabs/widgets/HourlyBonusTokenExplosion", delegate(GameObject go)
		{
			GameObject explosion = UnityEngine.Object.Instantiate<GameObject>(go);
			explosion.transform.position = base.transform.position;
			explosion.transform.parent = ScreenUtils.GetSubview();
			this.ChangeValueInAllChildren(explosion, delegate(GameObject x)
			{
				x.layer = this.layer;
			});
			UnityEngine.Object.Destroy(explosion, 5f);
		}, false, false, false, true);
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
			// When timeScale is zero the text is scheduled with a 0.1 s delay instead of 2 s.
			if (Time.timeScale != 0f)
			{
				UnityEngine.Object.Destroy(text, 2f);
			}
			else
			{
				UnityEngine.Object.Destroy(text, 0.1f);
			}
		}
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>("main", "prefabs/widgets/TokenDooberHit", delegate(GameObject go)
		{
			this.tokenDooberPrefab = go;
		}, false, false, false, true);
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>("main", "prefabs/widgets/TokenMeterEffect", delegate(GameObject go)
		{
			this.meterEffectPrefab = go;
		}, false, false, false, true);
		// The clock is reset right after the spawner starts, so lifeTime and the hit time count
		// from the first spawn rather than from Start.
		yield return TimeManager.GetInstance().WaitForSecondsRealTime(0.25f);
		base.StartCoroutine(this.coSpawnTicket());
		this.startTime = Time.unscaledTime;
		float timeDiff = Time.unscaledTime - this.startTime;
		while (timeDiff < this.lifeTime)
		{
			for (int i = 0; i < this.TokenList.Count; i++)
			{
				// Progress is measured from the token's own Awake stamp. A token 0.625 s old has
				// progress 0.5 and eased time ≈ 0.435. Tokens at progress 0.1 or below stay at
				// this object, and past 1 they snap to Destination.
				float progress = (Time.unscaledTime - this.TokenList[i].startTime) / this.flyTime;
				float time = (float)Math.Pow(progress, 1.2000000476837158);
				if (progress > 0.1f)
				{
					if (progress <= 1f && this.cp.Count >= 6)
					{
						this.TokenList[i].transform.position = BezierCurve.Bezier6(this.cp[0], this.cp[1], this.cp[2], this.cp[3], this.cp[4], this.cp[5], time);
					}
					else
					{
						this.TokenList[i].transform.position = this.Destination;
					}
				}
			}
			// Runs once, 1.45 s after spawning began, while later tokens are still flying: it
			// claims, then places hit and meter effects that are each removed after 5 s.
			if (Time.unscaledTime - this.startTime > this.flyTime + 0.2f && !this.hasCreatedHitEffect)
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
			yield return null;
			// Recomputed after the yield, so the loop ends on the first frame past lifeTime.
			timeDiff = Time.unscaledTime - this.startTime;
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
