/*
 * Flies XP particles from this object to the XP meter, plays the related effects and then destroys
 * the object. Start moves the object to z 2, builds six Bezier control points toward the meter
 * position and starts CoUpdate. CoUpdate loads an explosion prefab whose callback turns on
 * emission. It shows totalWin in a text prefab for 2 seconds, loads the hit and meter prefabs and
 * raises the VIP display event. It then steers the particles each frame until lifeTime runs out.
 * setWinTotal must be called before the text is filled in for the amount to appear.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class XpIconsFly : MonoBehaviour
{
	private float lifeTime = 4.5f;
	private float flyTime = 1.25f;
	public float EmitTime = 1.5f;

	private bool hasStartedEmitting = false;
	private bool hasCreatedHitEffect = false;
	private float startTime;

	public Vector3 Destination;
	private List<Vector3> cp;
	private Particle[] particles;

	private GameObject xpDooberPrefab = null;
	private GameObject meterEffectPrefab = null;
	private long totalWin = 0;


	void Start()
	{
		startTime = Time.time;
		InitParams();
	}

	public void setWinTotal(long winTotal)	{
		totalWin = winTotal;
	}
	private void InitParams()
	{
		Destination = ScreenUtils.GetResoPos(ResourceFlyOffManager.ResourceFlyOffType.Xp) + Vector3.forward * 100;
		float z = 2;
		transform.position = new Vector3(transform.position.x, transform.position.y, z);

		Vector3 vectorX, vectorY;
		vectorX = Vector3.right * (Destination - transform.position).x;
		vectorY = Vector3.up * (Destination - transform.position).y;
		// cp[0] stays at the start. cp[5] ends at the destination's x and y but keeps z 2, because
		// vectorX and vectorY carry only x and y.
		cp = new List<Vector3>();
		for(int i = 0; i < 6; ++i)	{
			cp.Add(transform.position);
		}

		if((Destination - transform.position).x < 0)
		{
			cp[1] += (vectorX * 3.5f/16f + vectorY * 12.2f/16);
			cp[2] += (vectorX * 8/16 + vectorY * 8.8f/16);
			cp[3] += (vectorX * 12.5f/16 + vectorY * 2.6f/16);
			cp[4] += (vectorX * (22.6f/16) + vectorY * 5f/16);
			cp[5] += (vectorX + vectorY);
		}
		else
		{
			// When the meter is to the right, points 1 to 4 swing out by fixed x offsets instead
			// of fractions of the distance, while y climbs in steps toward the target.
			cp[1] += Vector3.right * 900 + vectorY * 2.6f/16;
			cp[2] += Vector3.right * 900 + vectorY * 5f/16;
			cp[3] += Vector3.right * -1000  + vectorY * 8.8f/16;
			cp[4] += Vector3.right * -700 + vectorY * 12.2f/16;
			cp[5] += vectorX + vectorY;
		}
		StartCoroutine(CoUpdate());
	}

	private IEnumerator CoUpdate()
	{
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>("main", "prefabs/widgets/ExpExplosion",
			delegate(GameObject go)
			{
				GetComponent<ParticleEmitter>().emit = true;
				// The steering loop leaves particles alone until this callback has run.
				hasStartedEmitting = true;
				GameObject explosion =  (GameObject)Object.Instantiate(go);
				explosion.transform.position = transform.position;
				explosion.transform.parent = ScreenUtils.GetSubview();
				Object.Destroy(explosion, 5f);
			});

		GameObject text = null;
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>("main", "prefabs/widgets/ChipWinMedium",
			delegate(GameObject win)
			{
				text = win;
			});
		text = ViewManager.GetInstance().GetViewController().GetSubview().InstantiateAndAnchorPrefab((GameObject)text, NinePointAnchor.Location.MiddleCenter, new Vector3(0, 0, -399));
		tk2dTextMesh tm = text.GetComponent<tk2dTextMesh>();
		tk2dTextMeshUtils.SetText(tm, Util.formatNumber(totalWin));
		Object.Destroy(text, 2f);

		yield return AssetBundleManager.GetAssetFromBundle<GameObject>("main", "prefabs/widgets/ExpDooberHit",
			delegate(GameObject go)
			{
				xpDooberPrefab = go;
			});
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>("main", "prefabs/widgets/ExpMeterEffect",
			delegate(GameObject go)
			{
				meterEffectPrefab = go;
			});

		EventManager.OnUpdateVipDisplay();


		while(Time.time - startTime < lifeTime)
		{
			if (hasStartedEmitting && GetComponent<ParticleEmitter>() != null)
			{

				particles = GetComponent<ParticleEmitter>().particles;
				for(int i=0;i < particles.Length;i++){
					// Progress is the particle's age divided by flyTime. At an age of 0.625 s,
					// controlTime is 0.5 and bezierTime is 0.5^1.2 ≈ 0.435, so the motion eases
					// in. Below 0.1 the emitter moves the particle itself, and past 1 the particle
					// is pinned to Destination.
					float controlTime = (particles[i].startEnergy - particles[i].energy) / flyTime;
					float bezierTime = (float)System.Math.Pow(controlTime, 1.2f);
					if (controlTime > 0.1f)	{
						if (controlTime <=1 &&	cp.Count >= 6)	{
							particles[i].position = BezierCurve.Bezier6(cp[0], cp[1], cp[2], cp[3], cp[4], cp[5], bezierTime);
						}	else	{
							particles[i].position = Destination;
						}
					}
				}

				// The edited array must be assigned back for the new positions to take effect.
				GetComponent<ParticleEmitter>().particles = particles;
				// Runs once, at 1.45 s with the default flyTime, and uses the prefabs stored by
				// the earlier callbacks.
				if(Time.time - startTime > flyTime + 0.2f && hasCreatedHitEffect == false)
				{
					GameObject xpUiObject = (GameObject)GameObject.Instantiate(xpDooberPrefab);
					xpUiObject.transform.position = ScreenUtils.GetResoPos(ResourceFlyOffManager.ResourceFlyOffType.Xp);
					xpUiObject.transform.parent = ScreenUtils.GetSubview();
					Object.Destroy(xpUiObject, 5f);

					GameObject effectObject = (GameObject)GameObject.Instantiate(meterEffectPrefab);
					effectObject.transform.position = ScreenUtils.GetResoPos(ResourceFlyOffManager.ResourceFlyOffType.Xp);
					effectObject.transform.parent = ScreenUtils.GetSubview();
					Object.Destroy(effectObject, 5f);

					hasCreatedHitEffect = true;
				}
				// With the defaults, emission stops at 1.5 s, but particles keep flying until
				// lifeTime ends at 4.5 s.
				if (Time.time - startTime > EmitTime)
				{
					GetComponent<ParticleEmitter>().emit = false;
				}
			}
			yield return null;
		}
		Object.Destroy(gameObject);
	}
}
