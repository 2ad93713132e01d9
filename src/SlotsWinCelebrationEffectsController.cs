/*
 * Plays the slot machine's win celebrations: coin showers, chip explosions, win-amount text,
 * fireworks, chip doobers and blocking panels, each loaded from the "main" asset bundle or from
 * Resources. The public Create methods start coroutines and return at once. The coShow coroutines
 * run one tier's whole timed sequence and must be driven with StartCoroutine. The huge, epic and
 * quest sequences share the inherited shower, colliderObject and spawnSource fields and set
 * hasWaitThenSpawnDoober. Their explosion and text are passed to AddObjToClearList as well as
 * destroyed at the end of their own sequence. Epic text and fireworks are queued in epicWinObjects
 * and left until ClearWinningFireworks, which ClearEffects calls after stopping every coroutine on
 * this component.
 */
using UnityEngine;
using DorveRo.Segmentation;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Adds slot-specific tiers and timings on top of WinCelebrationEffectsController, whose shared
/// elements, coin spawner, text animations and doober spawner it calls.
/// </summary>
public class SlotsWinCelebrationEffectsController : WinCelebrationEffectsController
{
	protected const float BLOCKING_PANEL_Z_OFFSET = 0.0f;
	protected const float FIREWORKS_Z_OFFSET = -20f;
	// The coin emission rate of the standard win celebration (the transition and large tiers use 75).
	protected const float ORIG_WIN_CELEBRATION_TEMP_EMISSION_RATE = 75f;

	/// <summary>
	/// Holds the epic fireworks prefab once loaded, then the anchored instance once coShowEpicWin
	/// creates it.
	/// </summary>
	protected GameObject fireworks;
	protected GameObject explosions;
	/// <summary>
	/// Cached ChipExplosionHuge prefab, loaded once by coCreateSharedElementsForWinCelebrations and
	/// reused on every later call.
	/// </summary>
	protected GameObject explosionsPrefab;
	
	protected override IEnumerator coCreateSharedElementsForWinCelebrations(bool isForTransitions)
	{
		// Waits for the base shared elements to finish first, so the explosion is always created
		// after them.
		yield return StartCoroutine(Base_WinCelebrationEffectsController_coCreateSharedElementsForWinCelebrations(isForTransitions));

		// Only the first call goes to the asset bundle. Later calls reuse the prefab cached in the
		// field.
		if(explosionsPrefab == null)
		{
			yield return AssetBundleManager.GetAssetFromBundle<GameObject>(

				"main",
				"prefabs/widgets/ChipExplosionHuge",
				(prefab) =>
				{
					explosionsPrefab = prefab;
				});
		}

		// A fresh explosion instance is made on every call, even when the prefab came from the
		// cache. The field keeps only the newest instance.
		explosions = GameObject.Instantiate(explosionsPrefab) as GameObject;
		explosions.AddComponent<ParticleEmitControllerScript>();		
		// z 320 keeps the explosion at the same depth as the coin shower in the huge and epic
		// sequences.
		explosions.transform.position = new Vector3(ScreenUtils.ScreenCenterPosition.x, ScreenUtils.ScreenCenterPosition.y, 320f);

		// Only non-transition calls hand the explosion to AddObjToClearList. For transitions it is
		// left only in the explosions field.
		if (!isForTransitions)
		{
			AddObjToClearList(explosions);
		}
	}

	/*
	Destroys all the objects kept from the epic win celebration (its text and fireworks).
	*/
	protected void ClearWinningFireworks()
	{
		// Drains the whole queue, so a second call finds it empty and does nothing.
		while(epicWinObjects.Count > 0)
		{
			GameObject go = epicWinObjects.Dequeue();
			// With Unity's overloaded equality, an object already destroyed elsewhere compares
			// equal to null, so it is skipped rather than destroyed twice.
			if(go != null) 
			{
				GameObject.Destroy(go);
			}
		}
	}

	/// <summary>
	/// Builds six firework emitters just below the bottom edge of the screen: one Fireworks_01 pair
	/// at the center, then Fireworks_02 and Fireworks_03 pairs at 35% of the world width either
	/// side of the center. A non-zero forceTranslation moves all six.
	/// </summary>
	protected IEnumerator coCreateFireworks(Vector3 forceTranslation = new Vector3())
	{
		// This local array hides the fireworks field, so the emitters created here are never
		// stored in that field.
		GameObject[] fireworks = new GameObject[6];

		// Each bundle load is awaited before the next begins, so the six emitters appear one after
		// another rather than all at once.
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(

			"main",
			"prefabs/widgets/Fireworks_01",
			(prefab) =>
			{
				GameObject f = GameObject.Instantiate(prefab) as GameObject;
				// y is the screen center minus half the world height, the bottom edge. With
				// WorldHeight 1000, SetEnergy gets 1.0 here and 0.5 for the side emitters.
				f.transform.position = new Vector3(ScreenUtils.ScreenCenterPosition.x,ScreenUtils.ScreenCenterPosition.y - (ScreenUtils.WorldHeight * .5f), 305f);
			    ParticleEmitControllerScript fs = f.AddComponent<ParticleEmitControllerScript>();
			    fs.SetEnergy(ScreenUtils.WorldHeight * .001f);
			    // This first center emitter sets no TimeDelay and emits for 3 seconds, opening the
			    // show.
			    fs.EmitTime = 3f;
				fireworks[0] = f;
			});

		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(

			"main",
			"prefabs/widgets/Fireworks_01",
			(prefab) =>
			{
				GameObject f = GameObject.Instantiate(prefab) as GameObject;
				f.transform.position = new Vector3(ScreenUtils.ScreenCenterPosition.x,ScreenUtils.ScreenCenterPosition.y - (ScreenUtils.WorldHeight * .5f), 305f);
			    ParticleEmitControllerScript fs = f.AddComponent<ParticleEmitControllerScript>();
			    fs.SetEnergy(ScreenUtils.WorldHeight * .001f);
			    // The second center emitter waits 8 seconds, emits for 5 and lives 16, the same
			    // timing as all four side emitters.
			    fs.TimeDelay = 8f;
			    fs.EmitTime = 5f;
			    fs.LifeTime = 16f;
				fireworks[1] = f;
			});

		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(

			"main",
			"prefabs/widgets/Fireworks_02",
			(prefab) =>
			{
				GameObject f = GameObject.Instantiate(prefab) as GameObject;
				// x is offset by +0.35 of the world width. With WorldWidth 2000 that places it 700
				// units right of center, mirrored by the next emitter at -700.
				f.transform.position = new Vector3(ScreenUtils.ScreenCenterPosition.x + ScreenUtils.WorldWidth * .35f,ScreenUtils.ScreenCenterPosition.y - (ScreenUtils.WorldHeight * .5f), 305f);
			    ParticleEmitControllerScript fs = f.AddComponent<ParticleEmitControllerScript>();
			    fs.SetEnergy(ScreenUtils.WorldHeight * .0005f);
			    fs.TimeDelay = 8f;
			    fs.EmitTime = 5f;
			    fs.LifeTime = 16f;
				fireworks[2] = f;
			});

		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(

			"main",
			"prefabs/widgets/Fireworks_02",
			(prefab) =>
			{
				GameObject f = GameObject.Instantiate(prefab) as GameObject;
				f.transform.position = new Vector3(ScreenUtils.ScreenCenterPosition.x - ScreenUtils.WorldWidth * .35f,ScreenUtils.ScreenCenterPosition.y - (ScreenUtils.WorldHeight * .5f), 305f);
			    ParticleEmitControllerScript fs = f.AddComponent<ParticleEmitControllerScript>();
			    fs.SetEnergy(ScreenUtils.WorldHeight * .0005f);
			    fs.TimeDelay = 8f;
			    fs.EmitTime = 5f;
			    fs.LifeTime = 16f;
				fireworks[3] = f;
			});

		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(

			"main",
			"prefabs/widgets/Fireworks_03",
			(prefab) =>
			{
				GameObject f = GameObject.Instantiate(prefab) as GameObject;
				// Fireworks_03 reuses the same two side positions as Fireworks_02, so each side
				// stacks two firework types.
				f.transform.position = new Vector3(ScreenUtils.ScreenCenterPosition.x + ScreenUtils.WorldWidth * .35f,ScreenUtils.ScreenCenterPosition.y - (ScreenUtils.WorldHeight * .5f), 305f);
			    ParticleEmitControllerScript fs = f.AddComponent<ParticleEmitControllerScript>();
			    fs.SetEnergy(ScreenUtils.WorldHeight * .0005f);
			    fs.TimeDelay = 8f;
			    fs.EmitTime = 5f;
			    fs.LifeTime = 16f;
				fireworks[4] = f;
			});

		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(

			"main",
			"prefabs/widgets/Fireworks_03",
			(prefab) =>
			{
				GameObject f = GameObject.Instantiate(prefab) as GameObject;
				f.transform.position = new Vector3(ScreenUtils.ScreenCenterPosition.x - ScreenUtils.WorldWidth * .35f,ScreenUtils.ScreenCenterPosition.y - (ScreenUtils.WorldHeight * .5f), 305f);
			    ParticleEmitControllerScript fs = f.AddComponent<ParticleEmitControllerScript>();
			    fs.SetEnergy(ScreenUtils.WorldHeight * .0005f);
			    fs.TimeDelay = 8f;
			    fs.EmitTime = 5f;
			    fs.LifeTime = 16f;
				fireworks[5] = f;
			});

		// Runs only after all six loads have finished. A load that never reaches its callback
		// leaves a null slot in the array.
		foreach (GameObject go in fireworks)
		{
			AddObjToClearList(go);
			// The default zero vector skips the move. Translate with one argument moves each
			// emitter along its own local axes.
			if (forceTranslation.magnitude > 0)
			{
				go.transform.Translate(forceTranslation);
			}
		}
	}

	public override void ClearEffects()
	{
		// Stopping coroutines first keeps a running sequence from creating new objects after the
		// clear has run.
		StopAllCoroutines();
		base.ClearEffects();
		// Runs after base.ClearEffects, so epic text and fireworks are destroyed here as well.
		ClearWinningFireworks();
	}
	
	/// <summary>
	/// Creates a win celebration that scales with chipWins input
	/// </summary>
	public void CreateSlotsWinCelebrationEffectSmall(long chipWin = 5000)
	{
		StartCoroutine(coCreateSharedElementsForWinCelebrations(false));
		StartCoroutine(coSpawnCelebrationCoins(15f, chipWin));
	}
	
	/// <summary>
	/// Creates a win celebration that scales with chipWins input
	/// </summary>
	public void CreateSlotsWinCelebrationEffectNormal(long chipWin = 5000)
	{
		StartCoroutine(coCreateSharedElementsForWinCelebrations(false));
		// Emission rate 38, between the small (15) and big (75) tiers.
		StartCoroutine(coSpawnCelebrationCoins(38f, chipWin));
	}

	/// <summary>
	/// Creates a win celebration that scales with chipWins input
	/// </summary>
	public void CreateSlotsWinCelebrationEffectBig(long chipWin = 5000)
	{
		StartCoroutine(coCreateSharedElementsForWinCelebrations(false));
		// Emission rate 75, equal to ORIG_WIN_CELEBRATION_TEMP_EMISSION_RATE.
		StartCoroutine(coSpawnCelebrationCoins(75f, chipWin));
	}	
	
	/// <summary>
	/// Creates a win celebration that scales with chipWins input
	/// </summary>
	public void CreateSlotsWinCelebrationEffectHuge(long chipWin = 5000)
	{
		StartCoroutine(coCreateSharedElementsForWinCelebrations(false));
		// Three times the base rate: 75 × 3 = 225 coins per emission unit, and this is the only
		// Create method that adds fireworks.
		StartCoroutine(coSpawnCelebrationCoins(ORIG_WIN_CELEBRATION_TEMP_EMISSION_RATE * 3, chipWin));
		StartCoroutine(coCreateFireworks());
	}

	/// <summary>
	/// Creates a win celebration that scales with chipWins input
	/// </summary>
	public void CreateSlotsWinCelebrationTransitionTemp(long winnings, float yOffset = 0, string title = "", bool shouldShowShroud = false, int ClaimID = int.MinValue)
	{
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_mirage_bonus_doober, .5f);
		// A zero win always gets the panel, whatever shouldShowShroud says.
		if(winnings == 0 || shouldShowShroud)
		{
			// Loaded through Resources rather than the asset bundle, so the prefab is available
			// synchronously.
			GameObject blockingPanel = GameObject.Instantiate(Resources.Load("Prefabs/Effects/BlockingPanelTransition") as GameObject) as GameObject;
			blockingPanel.name = "BlockingPanelTransition";
			EffectsManager.GetInstance().AttachObjectToDefaultRoot(blockingPanel);
			// z 225 places the panel nearer than the explosion and coin shower at 320.
			blockingPanel.transform.position = new Vector3(ScreenUtils.ScreenCenterPosition.x,ScreenUtils.ScreenCenterPosition.y,225f);
		}
		StartCoroutine(coCreateSharedElementsForWinCelebrations(false));
		StartCoroutine(coSpawnCelebrationCoins(75f, winnings, true, yOffset, title, ClaimID));		
	}
	
	/// <summary>
	/// Small tier: shows an explosion and the win amount at screen center, then calls
	/// UpdateDisplayOrClaim and tears both down after one second. It fires no doobers, rating check
	/// or analytics.
	/// </summary>
	public IEnumerator coShowSmallWin(long totalWin, int claimId = int.MinValue, bool playSFX = true)
	{
		if(playSFX)
		{
			SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_xcal_chipwin_small, .75f);
		}

		GameObject explosion = null;
		GameObject text = null;
		// explosion and text first hold the loaded prefabs and are then replaced by their anchored
		// instances.
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(

			"main",
			"prefabs/widgets/ChipExplosionSmall",
			(go) =>
			{
				explosion = go;
			});

		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(

			"main",
			"prefabs/widgets/ChipWinSmall",
			(go) =>
			{
				text = go;
			});

		// Anchors to whatever subview is current when the loads finish, not when the coroutine
		// started.
		explosion = ViewManager.GetInstance().GetViewController().GetSubview().InstantiateAndAnchorPrefab(explosion, NinePointAnchor.Location.MiddleCenter);
		AddObjToClearList(explosion);

		text = ViewManager.GetInstance().GetViewController().GetSubview().InstantiateAndAnchorPrefab(text, NinePointAnchor.Location.MiddleCenter);
		AddObjToClearList(text);
		tk2dTextMesh tm = text.GetComponent<tk2dTextMesh>();
		tk2dTextMeshUtils.SetText(tm,Util.formatNumber(totalWin));
		// Waits for the text show animation to finish before the balance update, so the number
		// appears before the display changes.
		yield return StartCoroutine(coWinShowText(text));

		UpdateDisplayOrClaim(totalWin, claimId);
		yield return new WaitForSeconds(1.0f);
		GameObject.Destroy(explosion);
		GameObject.Destroy(text);
	}
	
	/// <summary>
	/// Medium tier: explosion and text are layered by zOffset, five chip doobers fly from pos on
	/// the given layer, and the text stays for playLength seconds before it is hidden and
	/// destroyed.
	/// </summary>
	public IEnumerator coShowMediumWin(long totalWin, string gameName, bool isFreeSpin = false, int claimId = int.MinValue, bool playSFX = true, float playLength = 1.0f, float zOffset = 0.0f, Vector3 pos = new Vector3(), int layer = 24)
	{
		if(playSFX)
		{
			SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_xcal_chipwin_med, .75f);
		}

		GameObject explosion = null;
		GameObject text = null;
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(

			"main",
			"prefabs/widgets/ChipExplosionMedium",
			(go) =>
			{
				explosion = go;
			});

		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(

			"main",
			"prefabs/widgets/ChipWinMedium",
			(go) =>
			{
				text = go;
			});
		explosion = ViewManager.GetInstance().GetViewController().GetSubview().InstantiateAndAnchorPrefab(explosion, 
                                                                                   NinePointAnchor.Location.MiddleCenter, 
		                                                                           new Vector3(0, 0, zOffset));
		AddObjToClearList(explosion);
		text = ViewManager.GetInstance().GetViewController().GetSubview().InstantiateAndAnchorPrefab(text, 
		                                                                            NinePointAnchor.Location.MiddleCenter, 
		                                                                             new Vector3(0, 0, -90f + zOffset));
		AddObjToClearList(text);
		tk2dTextMesh tm = text.GetComponent<tk2dTextMesh>();
		tk2dTextMeshUtils.SetText(tm,Util.formatNumber(totalWin));

		yield return StartCoroutine(coWinShowText(text));
		// Doobers start right after the text appears, and their flight overlaps the playLength
		// wait.
		SpawnChipDoobers(new[]{pos}, 5, claimId, layer);
		yield return new WaitForSeconds(playLength);
		yield return StartCoroutine(coWinHideText(text));
		GameObject.Destroy(explosion);
		GameObject.Destroy(text);

		// Passes playLength on to the rating check. The larger tiers pass 0.
		yield return StartCoroutine(RatingManager.GetInstance().Check2ShowRatingDialog(RatingManager.WinningEnum.MediumWin, playLength));

		// When Leanplum is enabled, tracks a Game_Win event with size, game name and chip total.
		if (SlotsConfig.LEANPLUM_ENABLED)
		{
			LeanplumManager.Instance.Track(LeanplumEventId.Game_Win, new Dictionary<string, object>
			{
				{"size", "big"},
				{"game", gameName},
				{"chips", totalWin}
			});
		}
	}
	
	/// <summary>
	/// Huge tier: explosion and text, then after half a second a coin waterfall and doober
	/// collider, then ten doobers from two points, and finally teardown, rating check and optional
	/// analytics.
	/// </summary>
	public IEnumerator coShowHugeWin(long totalWin, string gameName, bool isFreeSpin = false, int claimId = int.MinValue, float zOffset = 0.0f)
	{
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_xcal_chipwin_big, .75f);
		GameObject explosion = null;
		GameObject text = null;
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(

			"main",
			"prefabs/widgets/ChipExplosionHuge",
			(go) =>
			{
				explosion = go;
			});

		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(

			"main",
			"prefabs/widgets/ChipWinHuge",
			(go) =>
			{
				text = go;
			});

		// shower and colliderObject are inherited fields. Each holds the prefab until the guarded
		// block below replaces it with an instance.
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(

			"main",
			"prefabs/widgets/ChipWinWaterfall",
			(prefab) =>
			{
				shower = prefab;
			});

		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(

			"main",
			"prefabs/widgets/Doober_Collider",
			(prefab) =>
			{
				colliderObject = prefab;		
			});

		explosion = ViewManager.GetInstance().GetViewController().GetSubview().InstantiateAndAnchorPrefab(explosion, NinePointAnchor.Location.MiddleCenter);
		AddObjToClearList(explosion);
		text = ViewManager.GetInstance().GetViewController().GetSubview().InstantiateAndAnchorPrefab(text, NinePointAnchor.Location.MiddleCenter, new Vector3(0, 0, -90f + zOffset));
		AddObjToClearList(text);
		tk2dTextMesh tm = text.GetComponent<tk2dTextMesh>();
		tk2dTextMeshUtils.SetText(tm,Util.formatNumber(totalWin));

		// Not awaited, so the 0.5-second wait below overlaps the text animation.
		StartCoroutine(coWinShowText(text));

		// Records the subview so the waterfall is only built if the player is still on the same
		// view half a second later.
		spawnSource = ScreenUtils.GetSubview();
		hasWaitThenSpawnDoober = true;

		yield return new WaitForSeconds(.5f);

		if (spawnSource == ScreenUtils.GetSubview())
		{
			colliderObject =  GameObject.Instantiate(colliderObject) as GameObject;
			AddObjToClearList(colliderObject);
			// The collider sits 80 units below the bottom screen edge at z 75.
			colliderObject.transform.position = new Vector3(ScreenUtils.ScreenCenterPosition.x, ScreenUtils.ScreenCenterPosition.y - (ScreenUtils.WorldHeight * .5f) - 80f, 75f);

			shower = GameObject.Instantiate(shower) as GameObject;
			AddObjToClearList(shower);
			ParticleEmitControllerScript coinsScript = shower.AddComponent<ParticleEmitControllerScript>();		
			shower.transform.position = new Vector3(ScreenUtils.ScreenCenterPosition.x, ScreenUtils.ScreenCenterPosition.y, 320f);
			coinsScript.SetEmissionRate(75f);
			// Parenting to the recorded subview makes the waterfall move with that view.
			shower.transform.parent = spawnSource;
		}

		yield return new WaitForSeconds(2.0f);
		
		// Two launch points at ±20% of the world width, 45% of the world height below center, at z
		// 886.
		SpawnChipDoobers(new[]{new Vector3(ScreenUtils.ScreenCenterPosition.x - ScreenUtils.WorldWidth * .2f, ScreenUtils.ScreenCenterPosition.y - (ScreenUtils.WorldHeight * .45f), 886f), 
			new Vector3(ScreenUtils.ScreenCenterPosition.x + ScreenUtils.WorldWidth * .2f, ScreenUtils.ScreenCenterPosition.y - (ScreenUtils.WorldHeight * .45f), 886f)}, 10, claimId, 24);
		yield return StartCoroutine(coWinHideText(text));
		// The 0.6-second pause comes after the hide animation, before the objects are destroyed.
		yield return new WaitForSeconds (.6f);
		GameObject.Destroy(text);
		GameObject.Destroy(explosion);
		GameObject.Destroy(shower);
		GameObject.Destroy(colliderObject);

		yield return StartCoroutine(RatingManager.GetInstance().Check2ShowRatingDialog(RatingManager.WinningEnum.BigWin, 0.0f));

		if (SlotsConfig.LEANPLUM_ENABLED)
		{
			LeanplumManager.Instance.Track(LeanplumEventId.Game_Win, new Dictionary<string, object>
			{
				{"size", "huge"},
				{"game", gameName},
				{"chips", totalWin}
			});
		}
	}

	/// <summary>
	/// Epic tier: like the huge sequence, but the text pulses, the waterfall runs at rate 100, and
	/// fireworks anchor at the lower center. The text and fireworks are not destroyed here. They
	/// wait in epicWinObjects for ClearWinningFireworks.
	/// </summary>
	public IEnumerator coShowEpicWin(long totalWin, string gameName, bool isFreeSpin = false, int claimId = int.MinValue, bool playSFX = true, float zOffset = 0.0f)
	{
		GameObject explosion = null;
		GameObject text = null;
		// playSFX gates both the window sound and the chip-win sound together.
		if (playSFX)
		{
			SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_epic_window_appear, .5f);
			SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_xcal_chipwin_epic, .75f);
		}

		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(

			"main",
			"prefabs/widgets/ChipExplosionEpic",
			(go) =>
			{
				explosion = go;
			});

		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(

			"main",
			"prefabs/widgets/ChipWinEPIC",
			(go) =>
			{
				text = go;
			});

		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(

			"main",
			"prefabs/widgets/ChipWinWaterfall",
			(prefab) =>
			{
				shower = prefab;
			});

		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(

			"main",
			"prefabs/widgets/Doober_Collider",
			(prefab) =>
			{
				colliderObject = prefab;
			});

		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(

			"main",
			"prefabs/widgets/ChipWinEpicFireWorks",
			(prefab) =>
			{
				fireworks = prefab;
			});


		explosion = ViewManager.GetInstance().GetViewController().GetSubview().InstantiateAndAnchorPrefab(explosion, NinePointAnchor.Location.MiddleCenter);
		AddObjToClearList(explosion);
		text = ViewManager.GetInstance().GetViewController().GetSubview().InstantiateAndAnchorPrefab(text, NinePointAnchor.Location.MiddleCenter, new Vector3(0, 0, -90f + zOffset));
		AddObjToClearList(text);
		tk2dTextMesh tm = text.GetComponent<tk2dTextMesh>();
		tk2dTextMeshUtils.SetText(tm,Util.formatNumber(totalWin));
		yield return StartCoroutine(coWinShowText(text));

		// Pulses only after the show animation has been awaited, unlike the huge tier, which does
		// not wait for it.
		text.GetComponent<PulseScale>().Pulse();

		spawnSource = ScreenUtils.GetSubview();
		hasWaitThenSpawnDoober = true;

		yield return new WaitForSeconds(.5f);
		
		if (spawnSource == ScreenUtils.GetSubview())
		{
			colliderObject =  GameObject.Instantiate(colliderObject) as GameObject;
			AddObjToClearList(colliderObject);
			colliderObject.transform.position = new Vector3(ScreenUtils.ScreenCenterPosition.x, ScreenUtils.ScreenCenterPosition.y - ( ScreenUtils.WorldHeight * .5f) - 80f, 75f);

			shower = GameObject.Instantiate(shower) as GameObject;
			AddObjToClearList(shower);
			ParticleEmitControllerScript coinsScript = shower.AddComponent<ParticleEmitControllerScript>();		
			shower.transform.position = new Vector3(ScreenUtils.ScreenCenterPosition.x, ScreenUtils.ScreenCenterPosition.y, 320f);
			coinsScript.SetEmissionRate(100f);

			// Replaces the prefab held in the fireworks field with the anchored instance, so the
			// field then refers to the live object.
			fireworks = ViewManager.GetInstance().GetViewController().GetSubview().InstantiateAndAnchorPrefab(fireworks, NinePointAnchor.Location.LowerCenter);
			// Queued only inside the subview check. If the view changed, the text is neither
			// queued nor destroyed by this coroutine.
			epicWinObjects.Enqueue(text);
			epicWinObjects.Enqueue(fireworks);

			shower.transform.parent = spawnSource;
		}

		yield return new WaitForSeconds(2.0f);

		// Three launch points. The second and third are the same, so doobers from that point
		// launch twice.
		SpawnChipDoobers(new[]{new Vector3(ScreenUtils.ScreenCenterPosition.x - ScreenUtils.WorldWidth * .2f, ScreenUtils.ScreenCenterPosition.y - (ScreenUtils.WorldHeight * .45f), 886f), 
			new Vector3(ScreenUtils.ScreenCenterPosition.x + ScreenUtils.WorldWidth * .2f, ScreenUtils.ScreenCenterPosition.y - (ScreenUtils.WorldHeight * .45f), 886f), 
			new Vector3(ScreenUtils.ScreenCenterPosition.x + ScreenUtils.WorldWidth * .2f, ScreenUtils.ScreenCenterPosition.y - (ScreenUtils.WorldHeight * .45f), 886f)}, 10, claimId, 24);
		// The text is not hidden here. It stays on screen until ClearWinningFireworks removes it.
		yield return new WaitForSeconds (.6f);

		GameObject.Destroy(explosion);
		GameObject.Destroy(shower);
		GameObject.Destroy(colliderObject);

		yield return StartCoroutine(RatingManager.GetInstance().Check2ShowRatingDialog(RatingManager.WinningEnum.EpicWin, 0.0f));

		if (SlotsConfig.LEANPLUM_ENABLED)
		{
			LeanplumManager.Instance.Track(LeanplumEventId.Game_Win, new Dictionary<string, object>
			{
				{"size", "epic"},
				{"game", gameName},
				{"chips", totalWin}
			});
		}
	}
	
	/// <summary>
	/// Quest win: the same sequence and timings as the huge tier. The text is tinted with the
	/// configured default chip color, sits at a fixed z of -90, and no analytics event is sent.
	/// </summary>
	public override IEnumerator coShowQuestWin( long totalWin, int claimId = int.MinValue )
	{
		SoundManager.GetInstance ().PlaySoundEffect ("main", SoundList.SFX_xcal_chipwin_big, .75f);
		GameObject explosion = null;
		GameObject text = null;

		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(

			"main",
			"prefabs/widgets/ChipExplosionHuge",
			(go) =>
			{
				explosion = go;
			});

		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(

			"main",
			"prefabs/widgets/ChipWinHuge",
			(go) =>
			{
				text = go;
			});

		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(

			"main",
			"prefabs/widgets/ChipWinWaterfall",
			(prefab) =>
			{
				shower = prefab;
			});	
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(

			"main",
			"prefabs/widgets/Doober_Collider",
			(prefab) =>
			{
				colliderObject = prefab;	
			});
		
		explosion = ViewManager.GetInstance().GetViewController().GetSubview().InstantiateAndAnchorPrefab(explosion, NinePointAnchor.Location.MiddleCenter);
		AddObjToClearList(explosion);
		text = ViewManager.GetInstance().GetViewController().GetSubview().InstantiateAndAnchorPrefab(text, NinePointAnchor.Location.MiddleCenter, new Vector3(0, 0, -90f));
		AddObjToClearList(text);
		tk2dTextMesh tm = text.GetComponent<tk2dTextMesh>();
		// The color is set before the text, so the number is already tinted when coWinShowText
		// starts.
		tm.color = ConfigManager.Config.GetDefaultChipColor();
		tk2dTextMeshUtils.SetText(tm,Util.formatNumber(totalWin));
		StartCoroutine(coWinShowText(text));

		spawnSource = ScreenUtils.GetSubview();		
		hasWaitThenSpawnDoober = true;

		yield return new WaitForSeconds(.5f);
		
		if (spawnSource == ScreenUtils.GetSubview())
		{
			colliderObject =  GameObject.Instantiate(colliderObject) as GameObject;
			AddObjToClearList(colliderObject);
			colliderObject.transform.position = new Vector3(ScreenUtils.ScreenCenterPosition.x, ScreenUtils.ScreenCenterPosition.y - (ScreenUtils.WorldHeight * .5f) - 80f, 75f);
			
			shower = GameObject.Instantiate(shower) as GameObject;
			AddObjToClearList(shower);
			ParticleEmitControllerScript coinsScript = shower.AddComponent<ParticleEmitControllerScript>();		
			shower.transform.position = new Vector3(ScreenUtils.ScreenCenterPosition.x, ScreenUtils.ScreenCenterPosition.y, 320f);
			coinsScript.SetEmissionRate(75f);
			shower.transform.parent = spawnSource;
		}
		
		yield return new WaitForSeconds(2.0f);
		
		SpawnChipDoobers(new[]{new Vector3(ScreenUtils.ScreenCenterPosition.x - ScreenUtils.WorldWidth * .2f, ScreenUtils.ScreenCenterPosition.y - (ScreenUtils.WorldHeight * .45f), 886f), 
			new Vector3(ScreenUtils.ScreenCenterPosition.x + ScreenUtils.WorldWidth * .2f, ScreenUtils.ScreenCenterPosition.y - (ScreenUtils.WorldHeight * .45f), 886f)}, 10, claimId, 24);
		yield return StartCoroutine(coWinHideText(text));
		yield return new WaitForSeconds (.6f);
		GameObject.Destroy(text);
		GameObject.Destroy(explosion);
		GameObject.Destroy(shower);
		GameObject.Destroy(colliderObject);
		yield return StartCoroutine(RatingManager.GetInstance().Check2ShowRatingDialog(RatingManager.WinningEnum.BigWin, 0.0f));
	}	
	
	/// <summary>
	/// Returns at once. The translation is applied only after all six firework loads have finished.
	/// </summary>
	public void CreateAndTranslateFireworks(Vector3 translation)
	{
		StartCoroutine(coCreateFireworks(translation));
	}
}
