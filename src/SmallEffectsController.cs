/*
 * Plays short UI effects as coroutines or one-off calls. Most load a prefab from the "main" asset
 * bundle, instantiate it under ScreenUtils.GetSubview, configure its fly component, then wait a
 * fixed span of real time before invoking an optional completion callback. The VIP meter routine
 * chains timed steps: a pause, a badge spin, a player level update and a temporary level-up
 * effect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class SmallEffectsController : EffectsControllerBase 
{

	public SmallEffectsController ()
	{
	}


	#region Doobers
	/// <summary>
	/// The completion callback fires after a fixed 3.25 seconds of real time, not when the fly
	/// animation reports it is finished.
	/// </summary>
	public IEnumerator coCreateLoyaltyChips(Vector3 pos, System.Action loyaltyDooberComplete = null, int claimId = Int32.MinValue)
	{
		// The start time is taken before the bundle load, so loading time counts toward the 3.25
		// second wait.
		float startTime = TimeManager.GetInstance().RealTime;

		yield return AssetBundleManager.GetAssetFromBundle<GameObject>("main", "prefabs/widgets/Loyalty_Return", (prefab) =>
		{
			GameObject loyaltyChipsFlyComponent = GameObject.Instantiate(prefab) as GameObject;
			loyaltyChipsFlyComponent.GetComponent<LoyaltyChipsFly>().setClaimId(claimId);
			loyaltyChipsFlyComponent.transform.parent = ScreenUtils.GetSubview();
			// Spawns 2 units left of and 18 units above the given position.
			loyaltyChipsFlyComponent.transform.position = pos + Vector3.left * 2 + Vector3.up * 18;
		});

		// wait until loyaltyChipsFly finishes
		while((TimeManager.GetInstance().RealTime - startTime) < 3.25f)
		{
			yield return null;
		}

		if(loyaltyDooberComplete != null)
		{
			loyaltyDooberComplete();
		}
	}

	/// <summary>
	/// Plays the chip sound, spawns the token fly prefab on the given layer and passes it the claim
	/// id and win total, then calls back after 3.25 seconds of real time.
	/// </summary>
	public IEnumerator coCreateTokenChips(Vector3 pos, System.Action tokenDooberComplete = null, int claimId = Int32.MinValue, long totalWin = 0, int layer = 24)
	{
		float startTime = TimeManager.GetInstance().RealTime;
		
		// play SFX
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_xcal_chipwin_med, 0.75F);

		yield return AssetBundleManager.GetAssetFromBundle<GameObject>("main", "prefabs/widgets/Token_Return", (prefab) => 
		{
			GameObject tokenChipsFlyComponent = GameObject.Instantiate(prefab) as GameObject;
			CameraUtils.SetLayerRecursively(tokenChipsFlyComponent, layer);
			tokenChipsFlyComponent.GetComponent<TokenChipsFly>().SetLayer(layer);
			tokenChipsFlyComponent.GetComponent<TokenChipsFly>().setClaimId(claimId);
			tokenChipsFlyComponent.GetComponent<TokenChipsFly>().setWinTotal(totalWin);
			tokenChipsFlyComponent.transform.parent = ScreenUtils.GetSubview();
			tokenChipsFlyComponent.transform.position = pos + Vector3.right * 0 - Vector3.up * 10;
			// The particle count is capped at five: a totalWin of 12 gives 5 particles, and a
			// totalWin of 3 gives 3.
			long particleCount = totalWin > 5 ? 5 : totalWin;

			// If the prefab has no ParticleEmitter, the prefab's own emission settings are kept.
			ParticleEmitter particleEmitter = tokenChipsFlyComponent.GetComponent<ParticleEmitter>();
			if (null != particleEmitter)
			{
				// if we've earnd more than five chips, no need to make more particles in the lady reward chip emitter.
				particleEmitter.minEmission = particleEmitter.maxEmission = (int)particleCount;
			}
		});

		// wait until chips fly
		while((TimeManager.GetInstance().RealTime - startTime) < 3.25f)
		{
			yield return null;
		}

		if(tokenDooberComplete != null)
		{
			tokenDooberComplete();
		}
	}
	
	/// <summary>
	/// Works like coCreateTokenChips but uses the V2 prefab, hands the capped count to the fly
	/// script as TotalTokenSpawns, and waits 3.5 seconds instead of 3.25.
	/// </summary>
	public IEnumerator coCreateTokenChipsV2(Vector3 pos, System.Action tokenDooberComplete = null, int claimId = Int32.MinValue, long totalWin = 0, int layer = 24)
	{
		float startTime = TimeManager.GetInstance().RealTime;
		
		// play SFX
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_xcal_chipwin_med, 0.75F);
		
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>("main", "prefabs/widgets/Token_ReturnV2", (prefab) => 
		{
			GameObject tokenChipsFlyComponent = GameObject.Instantiate(prefab) as GameObject;
			CameraUtils.SetLayerRecursively(tokenChipsFlyComponent, layer);
			TokenChipsFlyV2 tokenChipsFlyComponentScript = tokenChipsFlyComponent.GetComponent<TokenChipsFlyV2>();
			tokenChipsFlyComponentScript.SetLayer(layer);
			tokenChipsFlyComponentScript.setClaimId(claimId);
			tokenChipsFlyComponentScript.setWinTotal(totalWin);
			tokenChipsFlyComponent.transform.parent = ScreenUtils.GetSubview();
			tokenChipsFlyComponent.transform.position = new Vector3(pos.x, pos.y - 10.0f, pos.z);
			// Capped at five as well: a totalWin of 8 gives 5 spawns, and a totalWin of 2 gives 2.
			tokenChipsFlyComponentScript.TotalTokenSpawns = totalWin > 5 ? 5 : (int)totalWin;
		});
		
		// wait until chips fly
		while((TimeManager.GetInstance().RealTime - startTime) < 3.5f)
		{
			yield return null;
		}
		
		if(tokenDooberComplete != null)
		{
			tokenDooberComplete();
		}
	}
		
	/// <summary>
	/// Spawns XP icons carrying the win total on the given layer, then calls back after 3.25
	/// seconds of real time.
	/// </summary>
	public IEnumerator coCreateXpIcons(Vector3 pos, int claimId, long totalWin, System.Action xpDooberComplete = null, int layer = 24)
	{
		float startTime = TimeManager.GetInstance().RealTime;
		
		// play SFX
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_xcal_chipwin_med, 0.76F);
		
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>("main", "prefabs/widgets/Xp_Return", (prefab) => 
		{
			GameObject xpIconsFlyComponent = GameObject.Instantiate(prefab) as GameObject;
			CameraUtils.SetLayerRecursively(xpIconsFlyComponent.gameObject, layer);
			xpIconsFlyComponent.GetComponent<XpIconsFly>().setWinTotal(totalWin);
			xpIconsFlyComponent.transform.parent = ScreenUtils.GetSubview();
			xpIconsFlyComponent.transform.position = pos + Vector3.right * 0 - Vector3.up * 10;		
		});

		// wait until chips fly
		while((TimeManager.GetInstance().RealTime - startTime) < 3.25f)
		{
			yield return null;
		}
		
		if(xpDooberComplete != null)
		{
			xpDooberComplete();
		}
	}
	#endregion
	
	#region VIP Meter
	/// <summary>
	/// Runs for about four seconds plus load time: one second of waiting, one second of badge spin,
	/// then two seconds of the level-up effect before it is destroyed.
	/// </summary>
	public IEnumerator coCreateVIPMeterLevelUpEffect (int level, XPMeter xpMeter)
	{
		// wait one second to read the level up message
		float startTime = TimeManager.GetInstance().RealTime;
		while(TimeManager.GetInstance().RealTime - startTime < 1.0F)
		{
			yield return null;
		}
		
		// spin the VIP badge
		GameObject vipIcon = GameObjectUtils.GetChildGameObjectByName(xpMeter.gameObject, "VIPIcon");
		// Stays null when the meter has no VIPIcon child, and each later step that touches the
		// badge checks vipIcon first.
		Rotation rotateComponent = null;
		if(vipIcon != null)
		{
			rotateComponent = vipIcon.gameObject.AddComponent<Rotation>();
			rotateComponent.rotationSpeedX = 0;
			// Spins about the Y axis only, at the Rotation component's 1800 speed.
			rotateComponent.rotationSpeedY = 1800.0F;
		}	
		
		// Declared outside the load callback so the Destroy call at the end can reach the
		// instance.
		GameObject levelUpEffect = null;
		
		// wait one more second to let the badge spin
		startTime = TimeManager.GetInstance().RealTime;
		while(TimeManager.GetInstance().RealTime - startTime < 1.0F)
		{
			yield return null;
		}		
		
		// update the level & remove rotation
		PlayerProgressManagerBase.GetInstance().UpdatePlayerLevel(level);
		
		if(vipIcon != null)
		{
			Destroy(rotateComponent);
			// Resets the badge to face forward after the spin component is removed.
			vipIcon.gameObject.transform.localRotation = Quaternion.identity;
		}

		// show level up effects for two seconds
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>("main", "prefabs/widgets/Level_Up_Effect", (go) => 
		{
			if(vipIcon != null)
			{
				levelUpEffect = GameObject.Instantiate(go) as GameObject;
				levelUpEffect.transform.parent = vipIcon.transform.parent; 
				levelUpEffect.transform.localPosition = vipIcon.transform.localPosition;
			}
		});
		
		startTime = TimeManager.GetInstance().RealTime;
		while(TimeManager.GetInstance().RealTime - startTime < 2.0F)
		{
			yield return null;
		}
		Destroy(levelUpEffect);
	}
	#endregion
		
	#region Miscellaneous
	public void CreateTapEffects()
	{
		// Skips the effect during multi-touch so that only a single tap or a mouse click spawns a
		// sparkle.
		if(Input.touchCount <= 1)
		{
			// determine position of touch
			Vector3 pos = Camera.main.ScreenToWorldPoint (Input.mousePosition);

			StartCoroutine(coInstantiateTouchEffect(pos));
		}
	}

	public void CreateTapEffectAtPosition(Vector3 position, int layer)
	{
		StartCoroutine(coInstantiateTouchEffect(position, layer));
	}

	/// <summary>
	/// Layer 16 is used when no layer is given.
	/// </summary>
	IEnumerator coInstantiateTouchEffect(Vector3 pos, int layer = 16)
	{
		GameObject particle = null;
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>("main", "prefabs/widgets/Under_Finger_Sparkle_01", (prefab) => 
		{
			particle = GameObject.Instantiate(prefab) as GameObject;
			particle.transform.position = pos;
			particle.transform.parent = ScreenUtils.GetSubview();
        });

        // The layer is set after the load yields, once the callback has created the particle.
        Util.SetLayerRecursively(particle, layer);
	}

	/// <summary>
	/// Loads synchronously from Resources instead of an asset bundle and returns the new instance,
	/// so the caller owns and must destroy it.
	/// </summary>
	public GameObject CreateAndAttachEffects(string path, GameObject parent, Vector3 offset)
	{
		// Load in the prefab 
		UnityEngine.Object resource = Resources.Load(path);

		// Convert the object into a gameobject
		GameObject particlePrefab = resource as GameObject;
		
		// Create the new game object and store it
		GameObject particleGameObject = GameObject.Instantiate(particlePrefab) as GameObject;
		
		// Attach the new effect to the parent and set its position
		particleGameObject.transform.parent = parent.transform;
		// The offset is set after parenting so that it is relative to the parent.
		particleGameObject.transform.localPosition = offset;
		
		return particleGameObject;
	}
	
	/// <summary>
	/// Reuses an existing BounceScript or adds one, and does nothing for null or inactive objects;
	/// the coroutine ends after one frame.
	/// </summary>
	public IEnumerator coBounceTargetObject(GameObject objToBounce, int newLayer, Vector3 offset, float scale, float shownTime)
	{
		if(objToBounce != null && objToBounce.activeInHierarchy)
		{
			BounceScript bounce = objToBounce.GetComponent<BounceScript>();
			if(bounce == null)
			{
				bounce = objToBounce.AddComponent<BounceScript>();
			}
			bounce.Bounce(newLayer, scale, offset, shownTime);
		}
		yield return null;
	}
	#endregion
}
