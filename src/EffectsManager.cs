/*
 * Abstract singleton front for effects. Its Controllers object is created lazily as a child, and
 * the small, win celebration and wheel controllers are each added to it on first access. Most
 * public methods forward to one controller, starting its coroutines on this manager. It also adds
 * spin button glow, plays tweens on TimeManager's delta, and keeps a default root that parks
 * effects until they are moved to another parent.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public abstract class EffectsManager : Manager
{
	#region Initialization
	static private EffectsManager instance;

	protected GameObject defaultRoot;
	protected GameObject Controllers
	{
		get
		{
			// Created on first access and parented to the manager, so it goes with it.
			if (controllers == null)
			{
				controllers = new GameObject("EffectsControllers");
				controllers.transform.parent = transform;
			}
			return controllers;
		}
	}

	protected GameObject controllers;

	protected EffectsManager()
	{
	}

	static public EffectsManager GetInstance()
	{
		// Resolves the shared instance with SlotsEffectsManager as the concrete type.
		return GetInstance<SlotsEffectsManager, EffectsManager>(ref instance);
	}

	static public T GetInstance<T>() where T : EffectsManager
	{
		T t = GetInstance<T, EffectsManager>(ref instance);

		// Otherwise falls back to a T component beside the stored instance, or null.
		if(t is T)
		{
			return t;
		}
		else if(instance != null && instance.gameObject.GetComponent<T>())
		{
			return (instance.gameObject.GetComponent<T>());
		}
		else
		{
			return null;
		}
	}
	#endregion

	//---------------------------------------------------
	// Button glow effects
	//---------------------------------------------------
	protected WinCelebrationEffectsController winCelebrationEffectsController;
	protected SmallEffectsController smallEffectsController;
	protected WheelGameEffectsController wheelGameEffectsController;

	[HideInInspector] public GameObject BtnIdleObj = null;

	public bool bgFxEnabled = true;
	public abstract void PlayEffectWhenSpin(GameObject objToAdd);

	protected IEnumerator coAddGlowEffectToButton(GameObject objToAdd, string bundle, string path)
	{
		// Waits one frame before loading.
		yield return new WaitForSeconds(0f);

		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(bundle, path, (GameObject prefab) =>
		{
			if (objToAdd != null)
			{
				GameObject obj;
				obj = (GameObject)Instantiate(prefab);
				obj.transform.parent = objToAdd.transform;
				obj.transform.localPosition = new Vector3(-10, 4, -15);
				BtnIdleObj = obj;

				// Sparkles are taken from the new glow, so the button can toggle them.
				SpinButtonBase spinButton = objToAdd.GetComponent<SpinButtonBase>();
				if (spinButton != null)
				{
					spinButton.sparkles = obj.GetComponentInChildren<ParticleSystem>();
				}

				// For a button not accepting input, sparkle emission is turned off and the glow
				// goes to layer 1.
				if (spinButton != null && !spinButton.IsAcceptingInput)
				{
					if (spinButton.sparkles != null)
					{
						var emissionModule = spinButton.sparkles.emission;
						emissionModule.enabled = false;
					}

					CameraUtils.SetLayerRecursively(obj.gameObject, 1);
				}
			}
		});
	}

	public IEnumerator coForceTweenPlay(GoTween tween)
	{
		// Paused so only this loop advances it, by TimeManager's delta, which keeps moving while
		// timeScale is 0.
		tween.pause();
		// Equals(null) also catches a target whose Unity object was destroyed.
		while (tween.totalElapsedTime < tween.totalDuration && tween.target != null && !tween.target.Equals(null))
		{
			tween.update(TimeManager.GetInstance().DeltaTime);
			yield return null;
		}

		tween.destroy();
	}

	public void ForceTweenPlay(GoTween tween)
	{
		StartCoroutine(coForceTweenPlay(tween));
	}

	//-------------------------------------------
	//Small Effects
	//-------------------------------------------
	public virtual SmallEffectsController SmallEffectsCtrller
	{
		get
		{
			// Each controller getter adds its component on first use.
			if (smallEffectsController == null)
			{
				smallEffectsController = Controllers.AddComponent<SmallEffectsController>();
			}
			return smallEffectsController;
		}
	}

	protected bool tapEffectEnabled = true;
	public void SetTapEffectEnabled(bool enabled)
	{
		tapEffectEnabled = enabled;
	}

	// Mouse effect
	public void AddParticleEffectToMouse()
	{
		Instantiate(Resources.Load("Prefabs/Effects/MouseEffect"));
	}

	public void CreateTapEffect()
	{
		if (tapEffectEnabled)
		{
			SmallEffectsCtrller.CreateTapEffects();
		}
	}

	public GameObject CreateAndAttachEffects(string path, GameObject parent, Vector3 offset)
	{
		return SmallEffectsCtrller.CreateAndAttachEffects(path, parent, offset);
	}

	public virtual void BounceTargetObject(GameObject objToBounce)
	{
		//Bounce up and down, unlocking coin highlight
		StartCoroutine(SmallEffectsCtrller.coBounceTargetObject(objToBounce, 16, Vector3.zero, 1.5f, 0.4f));
	}

	public void BounceTargetObject(GameObject objToBounce, Vector3 offset, float scale = 2, int newLayer = 16, float shownTime = 5)
	{
		//Bounce up and down, unlocking coin highlight
		StartCoroutine(SmallEffectsCtrller.coBounceTargetObject(objToBounce, newLayer, offset, scale, shownTime));
	}

	public void AddGlowEffectToButtonCheap(GameObject objToAdd)
	{
		try
		{
			// Any exception, such as a missing renderer, is swallowed.
			objToAdd.GetComponent<Renderer>().material.shader = Shader.Find("tk2d/ShiningButton");
		}
		catch
		{
			// NOOP
		}
	}

	public void AddGlowEffectToButton(GameObject objToAdd, string bundle = "main", string path = "prefabs/widgets/SpinButtonIdleEffect")
	{
		StartCoroutine(coAddGlowEffectToButton(objToAdd, bundle, path));
	}

	//-------------------------------------------
	//Win Celebration Effects
	//-------------------------------------------
	public virtual WinCelebrationEffectsController WinCelebrationEffectsCtrller
	{
		get
		{
			if (winCelebrationEffectsController == null)
			{
				winCelebrationEffectsController = Controllers.AddComponent<WinCelebrationEffectsController>();
			}
			return winCelebrationEffectsController;
		}
	}

	public virtual void CreateBonusCelebration(int chipWin, string winTitle = "BONUS WIN!", string winUnit = "", string npTitle = "SUCCESS")
	{
		WinCelebrationEffectsCtrller.SpawnBonusCelebrationCoins(chipWin, winTitle, winUnit, npTitle);
	}

	public void CreateHourlyChipDoobers(Vector3 spawnPos)
	{
		StartCoroutine(WinCelebrationEffectsCtrller.coCreateHourlyChipDoobers(spawnPos));
	}

	public void CreateHourlyTokenDoobers(int tokenCount, Vector3 spawnPos)
	{
		StartCoroutine(WinCelebrationEffectsCtrller.coCreateHourlyTokenDoobers(tokenCount, spawnPos));
	}

	public void ShowHourlyBonusChipText(int totalChipWin, bool playSFX = true, float playLength = 1f)
	{
		StartCoroutine(WinCelebrationEffectsCtrller.coShowHourlyBonusChipText(totalChipWin, playSFX, playLength));
	}

	public void ShowHourlyBonusTokenText(int totalChipWin, bool playSFX = true, float playLength = 2f)
	{
		StartCoroutine(WinCelebrationEffectsCtrller.coShowHourlyBonusTokenText(totalChipWin, playSFX, playLength));
	}

	public void SpawnChipDoobers(Vector3[] positions, int ammount)
	{
		// int.MinValue means no claim; 24 is the layer.
		WinCelebrationEffectsCtrller.SpawnChipDoobers(positions, ammount, int.MinValue, 24);
	}

	public void SpawnChipDoobersWithClaim(Vector3[] positions, int ammount, int claimId)
	{
		WinCelebrationEffectsCtrller.SpawnChipDoobers(positions, ammount, claimId, 24);
	}

	public void CreateLoyaltyChips(Vector3 pos, Action loyaltyDooberComplete = null)
	{
		StartCoroutine(SmallEffectsCtrller.coCreateLoyaltyChips(pos, loyaltyDooberComplete, int.MinValue));
	}

	public void CreateLoyaltyChipsWithClaim(Vector3 pos, int claimId, Action loyaltyDooberComplete = null)
	{
		StartCoroutine(SmallEffectsCtrller.coCreateLoyaltyChips(pos, loyaltyDooberComplete, claimId));
	}

	public void CreateTokenChips(Vector3 pos, Action tokenDooberComplete = null, long totalWin = 0)
	{
		StartCoroutine(SmallEffectsCtrller.coCreateTokenChipsV2(pos, tokenDooberComplete, int.MinValue, totalWin, 24));
	}

	public void CreateTokenChipsWithClaim(Vector3 pos, int claimId, long totalWin = 0, int layer = 24, Action tokenDooberComplete = null)
	{
		StartCoroutine(SmallEffectsCtrller.coCreateTokenChipsV2(pos, tokenDooberComplete, claimId, totalWin, layer));
	}

	public void CreateXPChips(Vector3 pos, long totalWin, int layer = 24, Action xpDooberComplete = null)
	{
		// Passes 0 as the second argument.
		StartCoroutine(SmallEffectsCtrller.coCreateXpIcons(pos, 0, totalWin, xpDooberComplete, layer));
	}

	public void CreateVIPMeterLevelUpEffect(int level, XPMeter meter)
	{
		StartCoroutine(SmallEffectsCtrller.coCreateVIPMeterLevelUpEffect(level, meter));
	}

	//-------------------------------------------
	//Wheel Game Effects
	//-------------------------------------------
	public virtual WheelGameEffectsController WheelGameEffectsCtrller
	{
		get
		{
			if (wheelGameEffectsController == null)
			{
				wheelGameEffectsController = Controllers.AddComponent<WheelGameEffectsController>();
			}
			return wheelGameEffectsController;
		}
	}

	public void CreateWedgeEffect(GameObject wedgeObj, string gameName = null, bool instant = false, bool shouldShowAnimation = true, bool shouldAdd = true)
	{
		StartCoroutine(WheelGameEffectsCtrller.coCreateWedgeEffect(wedgeObj, gameName, instant, shouldShowAnimation, shouldAdd));
	}

	public void SetTextValue(float text)
	{
		StartCoroutine(WheelGameEffectsCtrller.coSetTextValue((int)text));
	}

	public void DisplayHintText(string s, bool goAway = true, int textSize = 1500, int offset = 0)
	{
		StartCoroutine(WheelGameEffectsCtrller.coDisplayHintText(s, goAway, textSize, offset));
	}

	public void ShowWheelGlint(Vector3 offset)
	{
		WheelGameEffectsCtrller.PlayGlintAnimation(offset);
	}

	public void ClearWheelEffects()
	{
		WheelGameEffectsCtrller.ClearWheelEffects();
	}

	//-------------------------------------------
	//Spawn effect on specified wedge
	//-------------------------------------------
	public void SpawnEffectOnWedge(GameObject targetObject, GameObject efxPrefab)
	{
		WheelGameEffectsCtrller.SpawnPassedEffectOnPassedWedge(targetObject, efxPrefab);
	}

	//-------------------------------------------
	//Clear If Needed
	//-------------------------------------------
	public void ClearAllEffects()
	{
		// Only the win celebration and wheel controllers are cleared, and each is created if
		// missing.
		WinCelebrationEffectsCtrller.ClearEffects();
		WheelGameEffectsCtrller.ClearEffects();
	}

	public void ClearDooberEffects()
	{
		WinCelebrationEffectsCtrller.ClearDooberEffects();
	}


	//Attaching particles
	public void AttachObjectToDefaultRoot(GameObject objectToAdd)
	{
		if (defaultRoot == null)
		{
			// The root is created even when objectToAdd is null.
			defaultRoot = new GameObject("DefaultEffectsRoot");
		}

		if (objectToAdd == null)
		{
			return;
		}

		objectToAdd.transform.parent = defaultRoot.transform;
	}

	public void ReattachAllDefaultChildren(GameObject newParent)
	{
		if (defaultRoot == null || newParent == null)
		{
			return;
		}

		while (defaultRoot.transform.childCount > 0)
		{
			// Reparenting removes child 0 from the root, so the loop ends once the root is empty.
			defaultRoot.transform.GetChild(0).transform.parent = newParent.transform; 
			PSLog.Log(this, "Parenting defaultRoot effects item to new parent: " + newParent);
		}
	}
}
