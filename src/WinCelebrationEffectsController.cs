/*
 * Plays chip and token win celebrations. Prefabs are loaded from the "main" asset bundle, and the
 * code creates coin showers, celebration windows, starting bursts and flying chip or token
 * "doobers". Most created objects go on the base class clear list, so one ClearEffects call
 * removes them together. Coroutines do the work, and the public Spawn methods start them. Loaded
 * prefabs are cached in fields. spawnSource and hasWaitThenSpawnDoober act as a gate: a delayed
 * celebration records the current subview, and the later doober spawn happens only if that subview
 * is still current. A claim id of int.MinValue is the "unset" sentinel throughout.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WinCelebrationEffectsController : EffectsControllerBase
{
	protected const float COINS_Z_OFFSET = -5f;
	protected const float WINDOW_Z_OFFSET = -150f;
	protected const float DOOBER_COLLIDER_Z_OFFSET = -250f;

	/// <summary>
	/// Subview that was current when a delayed celebration began. SpawnChipDoobers and
	/// SpawnTokenDoobers compare it with ScreenUtils.GetSubview() to decide whether to spawn.
	/// </summary>
	protected Transform spawnSource = null;

	/// <summary>
	/// Set true by the coroutines that wait before spawning. While it is true, the Spawn methods
	/// create doobers only if the subview still equals spawnSource. Each Spawn call resets it to
	/// false, so the gate covers exactly one call.
	/// </summary>
	protected bool hasWaitThenSpawnDoober = false;

	/// <summary>
	/// Both shower and colliderObject first hold a loaded prefab. ShowAdventureWin and
	/// coShowQuestWin then overwrite each with its instance and destroy it when the celebration
	/// ends.
	/// </summary>
	protected GameObject shower = null;
	protected GameObject colliderObject = null;
	/// <summary>
	/// colliderObj is the instance made by the shared-elements coroutine. colliderPrefab caches the
	/// loaded prefab so later calls skip the bundle fetch.
	/// </summary>
	protected GameObject colliderObj = null;
	protected GameObject colliderPrefab = null;
	/// <summary>
	/// coins and window hold the latest instances made by coSpawnCelebrationCoins. Their prefab
	/// fields are cached after the first load.
	/// </summary>
	protected GameObject coins = null;
	protected GameObject coinsPrefab = null;
	protected GameObject window = null;
	protected GameObject windowPrefab = null;

	protected Queue<GameObject> epicWinObjects = new Queue<GameObject>();

	/// <summary>
	/// Keeps a window and coins pair until the next SubViewLoaded event fires, then hands both to a
	/// callback.
	/// </summary>
	protected class SubViewLoadedListener
	{
		private readonly GameObject Window;
		private readonly GameObject Coins1;
		private System.Action<GameObject, GameObject> OnSubViewLoadedAction;

		public SubViewLoadedListener(GameObject window, GameObject coins1, System.Action<GameObject, GameObject> onSubViewLoaded)
		{
			Coins1 = coins1;
			OnSubViewLoadedAction = onSubViewLoaded;
			Window = window;
		}

		public void OnSubViewLoaded(SubViewController subView)
		{
			// The handler unsubscribes itself before running the action, so the action runs only
			// once per listener. Removal matches the delegate that was added, meaning this same
			// instance method.
			EventManager.SubViewLoaded -= OnSubViewLoaded;
			OnSubViewLoadedAction(Window, Coins1);
		}
	}

	/// <summary>
	/// After the wait, every given object is queued and then ClearEffects runs. That call clears
	/// everything already on the list, not only these objects.
	/// </summary>
	protected IEnumerator coWaitAndClear(float waitTime, GameObject[] gos)
	{
		yield return new WaitForSeconds(waitTime);
		foreach (GameObject o in gos)
		{
			AddObjToClearList(o);
		}
		ClearEffects();
	}

	/// <summary>
	/// The text starts at zero scale and pops to full size over 0.3 s. The caller can wait on this
	/// until the tween completes.
	/// </summary>
	protected IEnumerator coWinShowText(GameObject text)
	{
		text.transform.localScale = Vector3.zero;
		yield return StartCoroutine(text.transform.scaleTo(0.3f, new Vector3(1f, 1f, 1f)).waitForCompletion());
	}

	/// <summary>
	/// Does nothing if the text is null. Otherwise it shrinks the text to zero over 0.3 s.
	/// </summary>
	protected IEnumerator coWinHideText(GameObject text)
	{
		if (text != null)
		{
			yield return StartCoroutine(text.transform.scaleTo(0.3f, Vector3.zero).waitForCompletion());
		}
	}

	/// <summary>
	/// int.MinValue is the same default claimId used by the doober spawn methods, so an unclaimed
	/// doober only triggers a display rollup.
	/// </summary>
	protected void UpdateDisplayOrClaim(long value, int claimId)
	{
		// If claimId is unset, update display only.
		if (claimId == int.MinValue)
		{
			EventManager.OnUpdateChipDisplay(rollup: true, playSound: true);
		}
		// Otherwise, claim.
		else
		{
			EventManager.OnClaimChips(claimId);
		}
	}

	/// <summary>
	/// Loads the collider prefab once, then places a new instance 80 units below the bottom screen
	/// edge at z 75. For example, with a center y of 384 and a world height of 768: 384 - 384 - 80
	/// = -80. For transitions it stays off the clear list, so ClearEffects leaves it alone. Each
	/// call overwrites colliderObj.
	/// </summary>
	protected IEnumerator Base_WinCelebrationEffectsController_coCreateSharedElementsForWinCelebrations(bool isForTransitions)
	{
		if (colliderPrefab == null)
		{
			yield return AssetBundleManager.GetAssetFromBundle("main", "prefabs/widgets/Doober_Collider", delegate(GameObject prefab)
				{
					colliderPrefab = prefab;
				});
		}

		colliderObj = Instantiate(colliderPrefab) as GameObject;
		colliderObj.transform.position = new Vector3(ScreenUtils.ScreenCenterPosition.x, (ScreenUtils.ScreenCenterPosition.y - ScreenUtils.WorldHeight * 0.5f - 80.0f), 75);
		if (!isForTransitions)
		{
			AddObjToClearList(colliderObj);
		}
	}

	/// <summary>
	/// Virtual hook for subclasses. The named base method keeps the default body callable from an
	/// override.
	/// </summary>
	protected virtual IEnumerator coCreateSharedElementsForWinCelebrations(bool isForTransitions) //Collider needed for big slot wins and cashout still
	{
		yield return StartCoroutine(Base_WinCelebrationEffectsController_coCreateSharedElementsForWinCelebrations(isForTransitions));
	}

	/// <summary>
	/// Fire-and-forget wrapper. It always passes forTransition true, so both burst and chips go on
	/// the clear list.
	/// </summary>
	protected void CreateWinDooberEffect(float timeWaitOnstart, Vector3 worldPos, float numOfParticles, int claimId = int.MinValue, int layer = 24)
	{	
		StartCoroutine(coCreateWinDooberEffect(timeWaitOnstart: timeWaitOnstart, worldPos: worldPos, numOfParticles: numOfParticles, forTransition: true, claimId:claimId, layer:layer));
	}
		
	/// <summary>
	/// Loads the burst and the return prefab in one request. Index 0 is the burst and index 1 the
	/// chips, matching the order of the path list.
	/// </summary>
	protected IEnumerator coCreateWinDooberEffect(float timeWaitOnstart, Vector3 worldPos, float numOfParticles, bool forTransition, int claimId = int.MinValue, int layer = 24)
	{
		yield return AssetBundleManager.GetAssetsFromBundle<GameObject>("main", new List<string>{"prefabs/widgets/Doober_Starting_Burst", "prefabs/widgets/Doobers_Return"}, delegate(List<GameObject> prefabs)
			{
				GameObject doober = GameObject.Instantiate(prefabs [0]) as GameObject;
				doober.transform.position = worldPos;
				// The burst belongs to the current subview. Each of its particle systems,
				// including inactive children, gets the start delay and is played.
				doober.transform.parent = ScreenUtils.GetSubview ();
				
				ParticleSystem[] pss = doober.GetComponentsInChildren<ParticleSystem>(true);
				foreach (ParticleSystem ps in pss)
				{
					ps.startDelay = timeWaitOnstart;
					ps.Play();
				}	

				GameObject chips = GameObject.Instantiate (prefabs [1]) as GameObject;
				// Chips are moved to the requested layer recursively. The claim id goes to
				// DooberChipsFly, which carries the claim through the flight.
				CameraUtils.SetLayerRecursively (chips, layer);
				chips.transform.position = worldPos;

				DooberChipsFly fly = chips.GetComponent<DooberChipsFly>();
				fly.setClaimId(claimId);
				PSLog.LogWarning("Doober Pos: [ " + worldPos.x + " , " + worldPos.y + " ],  Wait: " + timeWaitOnstart);

				// On a transition, both objects are queued for clearing. Otherwise the chips are
				// parented to the subview, as the burst already is.
				if (forTransition)
				{
					AddObjToClearList (chips);	
					AddObjToClearList (doober);
				}
				else
				{
					chips.transform.parent = ScreenUtils.GetSubview();
				}
			}, forceBundleLoad: false);
	}

	protected IEnumerator coSpawnCelebrationCoins(float rate, long chipWin, bool forTransition = false, float yOffset = 0, string title = "", int claimID = int.MinValue)
	{
		if (coinsPrefab == null)
		{
			yield return AssetBundleManager.GetAssetFromBundle("main", "prefabs/widgets/Win_Celebration_Normal", delegate(GameObject prefab)
				{
					coinsPrefab = prefab;
				});
		}		

		if (windowPrefab == null)
		{
			yield return AssetBundleManager.GetAssetFromBundle("main", "prefabs/widgets/WinCelebrationWindow", delegate(GameObject prefab)
				{
					windowPrefab = prefab as GameObject;
				});
		}

		// Assumes both prefabs are now loaded. GetTotalNumberOfCoins is read after
		// SetEmissionRate, so the doober counts follow the rate.
		coins = Instantiate(coinsPrefab) as GameObject;
		ParticleEmitControllerScript coinsScript = coins.AddComponent<ParticleEmitControllerScript>();
		coins.transform.position = new Vector3(ScreenUtils.ScreenCenterPosition.x, ScreenUtils.ScreenCenterPosition.y, 320.0f); 

		coinsScript.SetEmissionRate(rate);
		// The rate picks the number of doobers, each placed at 0.45 of the world height below
		// center. Below 50 there is one doober at center x with all the coins. From 50 up to but
		// not including 150 there are two, at ±0.20 of the width, each with half the coins. At 150
		// and above there are three, each with a third of the coins.
		if (rate < 50)
		{
			//Create 1 doober here.
			int layer = 24;
			CreateWinDooberEffect(timeWaitOnstart: 3.0f, worldPos: new Vector3(ScreenUtils.ScreenCenterPosition.x, (ScreenUtils.ScreenCenterPosition.y - ScreenUtils.WorldHeight * 0.45f), 886f),
				numOfParticles: coinsScript.GetTotalNumberOfCoins(), claimId:claimID, layer:layer);
		}
		else if (rate < 150)
		{
			//Create 2 doobers here.
			
			int layer = 24;
			for (int i = 0; i < 2; i++)
			{
				CreateWinDooberEffect(timeWaitOnstart: 3.0f, worldPos: new Vector3(ScreenUtils.ScreenCenterPosition.x - ScreenUtils.WorldWidth * 0.20f + i * ScreenUtils.WorldWidth * .40f, (ScreenUtils.ScreenCenterPosition.y - ScreenUtils.WorldHeight * 0.45f), 886f),
					numOfParticles: coinsScript.GetTotalNumberOfCoins() * (.5f), claimId:claimID, layer:layer);	
			}
		}
		else
		{
			//Create 3 doobers
			coinsScript.SetSize(110);
			int layer = 24;

			// The loop runs i = 1 and 2. For i = 1 the delay is 3.7 - 0.7 = 3.0 s and x is the
			// center. For i = 2 the delay is 2.3 s and x is center + 0.25 width. The third doober
			// follows at center - 0.32 width with a 3.7 s delay.
			for (int i = 1; i < 3; i++)
			{
				//Have the first doober wait .7 seconds before starting
				CreateWinDooberEffect(timeWaitOnstart: 3.7f - 0.7f*i, 
					worldPos: new Vector3(ScreenUtils.ScreenCenterPosition.x - ScreenUtils.WorldWidth * 0.25f + i * ScreenUtils.WorldWidth * 0.25f, (ScreenUtils.ScreenCenterPosition.y - ScreenUtils.WorldHeight * 0.45f), 886f),
					numOfParticles: coinsScript.GetTotalNumberOfCoins() * 0.3333f, claimId:claimID, layer:layer);	
			}

			//Then create the third doober after a little wait
			CreateWinDooberEffect(timeWaitOnstart: 3.7f, worldPos: new Vector3(ScreenUtils.ScreenCenterPosition.x - ScreenUtils.WorldWidth * 0.32f, (ScreenUtils.ScreenCenterPosition.y - ScreenUtils.WorldHeight * 0.45f), 886f),
				numOfParticles: coinsScript.GetTotalNumberOfCoins() * 0.3333f, claimId:claimID, layer:layer);	
		}
		AddObjToClearList(coins);

		window = Instantiate(windowPrefab) as GameObject;
		window.name = "WinCelebrationWindow";
		window.transform.position = new Vector3(ScreenUtils.ScreenCenterPosition.x, ScreenUtils.ScreenCenterPosition.y + yOffset, 320.0f);
		EffectsControllerScriptBase windowLifeController = window.AddComponent<EffectsControllerScriptBase>();
		// Only a rate strictly above 150 gets the 15 s lifetime. A rate of exactly 150 shows three
		// doobers but keeps the 9 s window.
		if (rate > 150.0f)
		{
			windowLifeController.LifeTime = 15.0f;
		}
		else
		{
			windowLifeController.LifeTime = 9.0f;
		}
		
		WinCelebrationWindowController windowController = window.GetComponent<WinCelebrationWindowController>();
		if (windowController != null)
		{
			windowController.TotalWin = chipWin;
			// Title choice: a transition gives "BONUS WIN!"; otherwise below 30 gives "YOU WIN!",
			// below 100 "BIG WIN!", and anything else "HUGE WIN!".
			if (forTransition)
			{
				windowController.Title = "BONUS WIN!";
			}
			else if (rate < 30.0f) 
			{
				windowController.Title = "YOU WIN!";
			} 
			else if (rate < 50.0f) 
			{
				windowController.Title = "BIG WIN!";
			} 
			else if (rate < 100.0f) 
			{
				windowController.Title = "BIG WIN!";
			} 
			else 
			{
				windowController.Title = "HUGE WIN!";
			}
			// Any non-empty title overrides the choice above, including the transition title.
			if (title != string.Empty)
			{
				windowController.Title = title;
			}
		}
		AddObjToClearList(window);
	}

	
	/// <summary>
	/// Sound first, then the coin asset with two doobers, then the window. The window is cleared
	/// 0.8 s after the next subview load. The center here is half the world size, not
	/// ScreenUtils.ScreenCenterPosition.
	/// </summary>
	protected IEnumerator coSpawnBonusCelebrationCoins(long chipWin, string winTitle, string winUnit, string npTitle = "", string winAsset = "prefabs/widgets/Win_Celebration_Normal") // Replaces old coSpawnCelebrationCoins() for new bonus games.
	{
	
		GameObject coins1 = null;
		//============== Create a Win_Celebrations Asset ==============

		Vector2 screenCenterPos = new Vector2 (ScreenUtils.WorldWidth / 2, ScreenUtils.WorldHeight / 2); // Creates a new vector representing the center of the screen to be used as the base for all animations.

		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_xcal_chipwin_med, 0.5f); // Plays intial sound.

		// Creates animation/asset for chip doober.
		yield return AssetBundleManager.GetAssetFromBundle("main", winAsset, delegate(GameObject prefab)
			{
				GameObject coins = Instantiate (prefab) as GameObject;
				// Kept in the outer variable so the window listener can clear the coins later. The
				// window step runs only after this load's yield returns.
				coins1 = coins;
				if (coins != null)
				{
					ParticleEmitControllerScript coinsScript = coins.AddComponent<ParticleEmitControllerScript>();
					coins.transform.position = new Vector3(screenCenterPos.x, screenCenterPos.y, 320.0f); 
					coinsScript.SetEmissionRate(75.0f);

					// Two doobers sit at ±0.20 of the width with a 2 s delay. Each gets half the
					// coins at emission rate 75.
					for (int i = 0; i < 2; i++)
					{
						StartCoroutine(coCreateWinDooberEffect(timeWaitOnstart: 2f, 
							worldPos: new Vector3(screenCenterPos.x - ScreenUtils.WorldWidth * 0.20f + i * ScreenUtils.WorldWidth * .40f, (screenCenterPos.y - ScreenUtils.WorldHeight * 0.45f), 886f), 
							numOfParticles: coinsScript.GetTotalNumberOfCoins() * (.5f), 
							forTransition: true));
					}

					AddObjToClearList(coins);
				}
			}, forceBundleLoad: false);
		
		
		

		// Creates animation/asset for bonus celebration window.
		yield return AssetBundleManager.GetAssetFromBundle("main", string.IsNullOrEmpty(winUnit) ? "prefabs/widgets/WinCelebrationWindow" : "prefabs/widgets/BonusCelebrationWindow", delegate(GameObject prefab)
			{
				// The prefab is WinCelebrationWindow when winUnit is null or empty, otherwise
				// BonusCelebrationWindow. The window sits at z 175, in front of the coins at z
				// 320.
				GameObject window = Instantiate(prefab) as GameObject;
				window.name = "WinCelebrationWindow";
				window.transform.position = new Vector3(screenCenterPos.x, screenCenterPos.y, 175.0f);
				EffectsControllerScriptBase windowLifeController = window.AddComponent<EffectsControllerScriptBase>();
				windowLifeController.LifeTime = 9.0f;
				
				
				
				WinCelebrationWindowController windowController = window.GetComponent<WinCelebrationWindowController>();
				windowController.TotalWin = chipWin;
				windowController.Title = winTitle;
				windowController.Unit = winUnit;
				// NPTitle is set only when text is given, so the prefab's own value stays
				// otherwise.
				if (!string.IsNullOrEmpty(npTitle))
				{
					windowController.NPTitle = npTitle;
				}

				// Ties this window and coins to the next SubViewLoaded event. 0.8 s after it
				// fires, both are queued and ClearEffects runs. The window is also queued now, so
				// an earlier clear removes it as well.
				SubViewLoadedListener subViewLoadedListener = new SubViewLoadedListener(window, coins1, (window_, coins1_) => 
				{
					StartCoroutine(coWaitAndClear(.8f, new GameObject[]{ window_, coins1_ }));
				});

				EventManager.SubViewLoaded += subViewLoadedListener.OnSubViewLoaded;

				AddObjToClearList(window);
			}, forceBundleLoad: false);	
	}

	public void ClearDooberEffects()
	{
	}

	/// <summary>
	/// Spawns all doobers and tells them to fly to their respective position based on slot results (for non-token based doobers)
	/// </summary>
	/// <param name="positions">Positions for doobers (5 should be size of slot results array)</param>
	/// <param name="amount">Total amount to split into each doober. (if 100 is total amount and 5 doobers, each doober gets 20)</param>
	public void SpawnChipDoobers(Vector3[] positions, int amount, int claimId = int.MinValue, int layer = 24)
	{
		// Spawns when no delayed celebration is pending, or when the subview has not changed since
		// it began. Each position gets one doober with the full amount, not a share of it.
		if (hasWaitThenSpawnDoober == false || spawnSource == ScreenUtils.GetSubview())
		{
			for (int x = 0; x < positions.Length; x++)
			{
				// A set claimId also sends the layer. Otherwise the defaults apply, including
				// layer 24.
				if (claimId == int.MinValue)
				{
					CreateWinDooberEffect(timeWaitOnstart: 0.0f, worldPos: positions[x], numOfParticles: amount);
				}
				else
				{
					CreateWinDooberEffect(timeWaitOnstart: 0.0f, worldPos: positions[x], numOfParticles: amount, claimId:claimId, layer:layer);
				}
				
			}
		}

		// Cleared whether or not anything spawned, so a stale gate never blocks a later call.
		hasWaitThenSpawnDoober = false;
	}
	
	/// <summary>
	/// Token counterpart of SpawnChipDoobers with the same subview gate. Each position receives the
	/// full amount.
	/// </summary>
	public void SpawnTokenDoobers(Vector3[] positions, int amount, int claimId = int.MinValue)
	{
		if (hasWaitThenSpawnDoober == false || spawnSource == ScreenUtils.GetSubview())
		{
			for (int x = 0; x < positions.Length; x++)
			{
				if (claimId == int.MinValue)
				{
					CreateTokenWinDooberEffect(timeWaitOnstart: 0.0f, worldPos: positions[x], numOfParticles: amount, claimId: claimId);
				}
				else
				{
					CreateTokenWinDooberEffect(timeWaitOnstart: 0.0f, worldPos: positions[x], numOfParticles: amount, claimId: claimId);
				}
				
			}
		}
		
		hasWaitThenSpawnDoober = false;
	}

	/// <summary>
	/// Always spawns as a transition, so the pieces end up on the clear list.
	/// </summary>
	protected void CreateTokenWinDooberEffect(float timeWaitOnstart, Vector3 worldPos, float numOfParticles, int claimId = int.MinValue)
	{	
		StartCoroutine(coCreateTokenWinDooberEffect(timeWaitOnstart: timeWaitOnstart, worldPos: worldPos, numOfParticles: numOfParticles, forTransition: true, claimId: claimId));
	}

	/// <summary>
	/// Same flow as the chip version, but without a layer change and with a TokenChipsFly. When a
	/// ParticleEmitter is present, its minimum and maximum emission are both set to numOfParticles,
	/// so exactly that many are emitted.
	/// </summary>
	protected IEnumerator coCreateTokenWinDooberEffect(float timeWaitOnstart, Vector3 worldPos, float numOfParticles, bool forTransition, int claimId = int.MinValue)
	{
		yield return AssetBundleManager.GetAssetsFromBundle<GameObject>("main", new List<string>{"prefabs/widgets/Doober_Starting_Burst", "prefabs/widgets/Token_Return"}, delegate(List<GameObject> prefabs)
			{
				GameObject doober = GameObject.Instantiate(prefabs [0]) as GameObject;
				doober.transform.position = worldPos;
				doober.transform.parent = ScreenUtils.GetSubview ();
				
				ParticleSystem[] pss = doober.GetComponentsInChildren<ParticleSystem>(true);
				foreach (ParticleSystem ps in pss)
				{
					ps.startDelay = timeWaitOnstart;
					ps.Play();
				}
				
				GameObject chips = GameObject.Instantiate (prefabs [1]) as GameObject;
				chips.transform.position = worldPos;
				
				TokenChipsFly fly = chips.GetComponent<TokenChipsFly>();
				fly.setClaimId(claimId);
				
				ParticleEmitter particleChild = chips.GetComponent<ParticleEmitter>();
				if (null != particleChild)
				{
					particleChild.minEmission = particleChild.maxEmission = numOfParticles;
				}

				if (forTransition)
				{
					AddObjToClearList (chips);	
					AddObjToClearList (doober);
				}
				else
				{
					chips.transform.parent = ScreenUtils.GetSubview();
				}
			}, forceBundleLoad: false);
	}

	public void SpawnBonusCelebrationCoins(long chipWin, string winTitle, string winUnit, string npTitle = "")
	{
		StartCoroutine(coSpawnBonusCelebrationCoins(chipWin, winTitle, winUnit, npTitle));
	}
	/// <summary>
	/// alternateAsset replaces the coin prefab path passed to coSpawnBonusCelebrationCoins.
	/// </summary>
	public void SpawnBonusCelebrationCoinsAlternateAsset(long chipWin, string winTitle, string winUnit, string npTitle = "", string alternateAsset = "")
	{
		StartCoroutine(coSpawnBonusCelebrationCoins(chipWin, winTitle, winUnit, npTitle, alternateAsset));
	}

	/// <summary>
	/// Loads the explosion and text prefabs, then anchors both at the middle center of the current
	/// subview. The formatted total pops in, holds for playLength seconds, shrinks, and both
	/// objects are destroyed.
	/// </summary>
	public IEnumerator coShowHourlyBonusChipText(long totalWin, bool playSFX = true, float playLength = 1.0f)
	{
		if (playSFX)
		{
			SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_hourly_bonus_chip_win, 0.5f);
		}

		GameObject explosion = null;

		yield return AssetBundleManager.GetAssetFromBundle<GameObject> (
			"main",
			"prefabs/widgets/HourlyBonusChipExplosion",
			delegate(GameObject go) {
				explosion = go;
			}, false, false, false);

		GameObject text = null;
		yield return AssetBundleManager.GetAssetFromBundle<GameObject> (
			 "main",
			"prefabs/widgets/HourlyBonusChipWin",
			delegate(GameObject go) {
				text = go;
			}, false, false, false);
		
		// The variables switch from prefab to instance here, so the Destroy calls at the end
		// remove the instances.
		explosion = ViewManager.GetInstance().GetViewController().GetSubview().InstantiateAndAnchorPrefab(explosion, NinePointAnchor.Location.MiddleCenter);
		text = ViewManager.GetInstance().GetViewController().GetSubview().InstantiateAndAnchorPrefab(text, NinePointAnchor.Location.MiddleCenter);
		
		tk2dTextMesh tm = text.GetComponent<tk2dTextMesh>();
		tk2dTextMeshUtils.SetText(tm, Util.formatNumber(totalWin));
		
		yield return StartCoroutine(coWinShowText(text));
		yield return new WaitForSeconds(playLength);
		yield return StartCoroutine(coWinHideText(text));
		
		Destroy(explosion);
		Destroy(text);
	}

	/// <summary>
	/// Token version of the hourly text. Its default hold is 2 s, and it adds 0.1 s after hiding
	/// before destroying.
	/// </summary>
	public IEnumerator coShowHourlyBonusTokenText(long totalWin, bool playSFX = true, float playLength = 2.0f)
	{
		if (playSFX)
		{
			SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_hourly_bonus_chip_win, 0.5f);
		}
		
		GameObject explosion = null;

		yield return AssetBundleManager.GetAssetFromBundle<GameObject> (
			"main",
			"prefabs/widgets/HourlyBonusTokenExplosion",
			delegate(GameObject go) {
				explosion = go;
			}, false, false, false);
	
		GameObject text = null;
		yield return AssetBundleManager.GetAssetFromBundle<GameObject> (
			 "main",
			 "prefabs/widgets/HourlyBonusTokenWin",
			delegate(GameObject go) {
				text = go;
			}, false, false, false);
		
		explosion = ViewManager.GetInstance().GetViewController().GetSubview().InstantiateAndAnchorPrefab(explosion, NinePointAnchor.Location.MiddleCenter);
		text = ViewManager.GetInstance().GetViewController().GetSubview().InstantiateAndAnchorPrefab(text, NinePointAnchor.Location.MiddleCenter);
		
		tk2dTextMesh tm = text.GetComponent<tk2dTextMesh>();
		tk2dTextMeshUtils.SetText(tm, Util.formatNumber(totalWin));
		
		yield return StartCoroutine(coWinShowText(text));
		yield return new WaitForSeconds(playLength);
		yield return StartCoroutine(coWinHideText(text));
		yield return new WaitForSeconds(0.1f);
		
		Destroy(explosion);
		Destroy(text);
	}

	/// <summary>
	/// Records the subview and arms the gate right before spawning. The spawn therefore compares
	/// against the subview just recorded, and one doober flies with an amount of 5.
	/// </summary>
	public IEnumerator coCreateHourlyChipDoobers(Vector3 spawnPos)
	{
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_hourly_bonus_chip_win, 0.5f);
		yield return new WaitForSeconds(0.01f);
		spawnSource = ScreenUtils.GetSubview();
		hasWaitThenSpawnDoober = true;
		SpawnChipDoobers(new Vector3[]{spawnPos}, 5);
	}
	
	public IEnumerator coCreateHourlyTokenDoobers(int tokenCount, Vector3 spawnPos)
	{
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_hourly_bonus_chip_win, 0.5f);
		yield return new WaitForSeconds(0.01f);
		spawnSource = ScreenUtils.GetSubview();
		hasWaitThenSpawnDoober = true;
		// Caps the token count at 5. For example, 12 becomes 5 and 3 stays 3.
		if (tokenCount > 5)
		{
			tokenCount = 5;
		}

		SpawnTokenDoobers(new Vector3[] {spawnPos }, tokenCount);
	}

	/// <summary>
	/// Shows a huge chip win. Four prefabs load, the explosion and text are anchored, and the text
	/// pops in without blocking. A shower and collider follow after 0.5 s and two doobers after a
	/// further 2 s. Then the text hides, everything is destroyed, and the rating dialog check runs.
	/// </summary>
	public virtual IEnumerator ShowAdventureWin(long questWin, long claimId = long.MinValue)
	{
		SoundManager.GetInstance().PlaySoundEffect (
			"main",
			SoundList.SFX_xcal_chipwin_big,
			0.5f);

		GameObject explosion = null;

		yield return AssetBundleManager.GetAssetFromBundle<GameObject> (
			"main",
			"prefabs/widgets/ChipExplosionHuge",
			delegate(GameObject go) {
				explosion = go;
			}, false, false, false);

		GameObject text = null;
		yield return AssetBundleManager.GetAssetFromBundle<GameObject> (
			 "main",
			"prefabs/widgets/ChipWinHuge",
			delegate(GameObject go) {
				text = go;
			}, false, false, false);

		yield return AssetBundleManager.GetAssetFromBundle<GameObject> (
			 "main",
			"prefabs/widgets/ChipWinWaterfall",
			delegate(GameObject prefab) {
				shower = prefab as GameObject;
			}, false, false, false);

		yield return AssetBundleManager.GetAssetFromBundle<GameObject> (
			"main",
			"prefabs/widgets/Doober_Collider", 
			delegate(GameObject prefab) {
				colliderObject = prefab as GameObject;
			}, false, false, false);

		explosion = ViewManager.GetInstance().GetViewController().GetSubview().InstantiateAndAnchorPrefab(explosion, NinePointAnchor.Location.MiddleCenter);
		// The text is anchored with a -90 z offset.
		text = ViewManager.GetInstance().GetViewController().GetSubview().InstantiateAndAnchorPrefab(
				text, 
				NinePointAnchor.Location.MiddleCenter, 
				new Vector3(0f, 0f, -90f)
				);
		
		tk2dTextMesh tm = text.GetComponent<tk2dTextMesh>();
		tm.color = ConfigManager.Config.GetDefaultChipColor();
		tk2dTextMeshUtils.SetText(tm, Util.formatNumber(questWin));

		StartCoroutine(coWinShowText(text));

		// Arms the gate before the waits, so the shower and the doobers appear only if the player
		// is still on this subview.
		spawnSource = ScreenUtils.GetSubview();
		hasWaitThenSpawnDoober = true;
		yield return new WaitForSeconds(0.5f);

		if (spawnSource == ScreenUtils.GetSubview())
		{
			// colliderObject goes from prefab to instance and sits 80 units below the bottom
			// screen edge.
			colliderObject = GameObject.Instantiate(colliderObject) as GameObject;
			colliderObject.transform.position = new Vector3(ScreenUtils.ScreenCenterPosition.x, (ScreenUtils.ScreenCenterPosition.y - ScreenUtils.WorldHeight * 0.5f - 80.0f), 75);
			
			shower = GameObject.Instantiate(shower) as GameObject;
			//Also add collider, but not to clear list since will be cleared 
			//in survey reward portion
			ParticleEmitControllerScript coinsScript = shower.AddComponent<ParticleEmitControllerScript>();
			shower.transform.position = new Vector3(ScreenUtils.ScreenCenterPosition.x, ScreenUtils.ScreenCenterPosition.y, 320.0f); 
			coinsScript.SetEmissionRate(75.0f);
			// Parented to the subview, so the shower stays with that view.
			shower.transform.parent = spawnSource;
		}

		yield return new WaitForSeconds(2.0f);

		float doober_Z = 886f;
		// Two doobers at ±0.20 of the width, each with an amount of 10. The gate is still armed,
		// so SpawnChipDoobers checks the subview again and then resets the flag.
		SpawnChipDoobers(new Vector3[]{
			new Vector3(ScreenUtils.ScreenCenterPosition.x - ScreenUtils.WorldWidth * 0.20f, (ScreenUtils.ScreenCenterPosition.y - ScreenUtils.WorldHeight * 0.45f), doober_Z),
			new Vector3(ScreenUtils.ScreenCenterPosition.x + ScreenUtils.WorldWidth * 0.20f, (ScreenUtils.ScreenCenterPosition.y - ScreenUtils.WorldHeight * 0.45f), doober_Z)
		}, 10);

		yield return StartCoroutine(coWinHideText(text));
		yield return new WaitForSeconds(0.6f);
		Destroy(text);
		Destroy(explosion);
		Destroy(shower);
		Destroy(colliderObject);
		// Runs after the visuals are destroyed, so any rating prompt appears on a clean screen.
		yield return StartCoroutine(RatingManager.GetInstance().Check2ShowRatingDialog(RatingManager.WinningEnum.BigWin, 0f));
	}

	/// <summary>
	/// Same sequence as ShowAdventureWin at volume 0.75. Here claimId is passed to the doobers, so
	/// the claim is made when they arrive.
	/// </summary>
	public virtual IEnumerator coShowQuestWin(long totalWin, int claimId = int.MinValue)
	{

		SoundManager.GetInstance().PlaySoundEffect (
			"main",
			SoundList.SFX_xcal_chipwin_big,
			0.75f);

		GameObject explosion = null;
		yield return AssetBundleManager.GetAssetFromBundle<GameObject> (
			"main",
			"prefabs/widgets/ChipExplosionHuge",
			delegate(GameObject go) {
				explosion = go;
			}, false, false, false);
		
		GameObject text = null;
		yield return AssetBundleManager.GetAssetFromBundle<GameObject> (
			 "main",
			"prefabs/widgets/ChipWinHuge",
			delegate(GameObject go) {
				text = go;
			}, false, false, false);
		
		yield return AssetBundleManager.GetAssetFromBundle<GameObject> (
			 "main",
			"prefabs/widgets/ChipWinWaterfall",
			delegate(GameObject prefab) {
				shower = prefab as GameObject;
			}, false, false, false);
		
		yield return AssetBundleManager.GetAssetFromBundle<GameObject> (
			"main",
			"prefabs/widgets/Doober_Collider", 
			delegate(GameObject prefab) {
				colliderObject = prefab as GameObject;
			}, false, false, false);
		
		explosion = ViewManager.GetInstance().GetViewController().GetSubview().InstantiateAndAnchorPrefab(explosion, NinePointAnchor.Location.MiddleCenter);
		text = ViewManager.GetInstance().GetViewController().GetSubview().InstantiateAndAnchorPrefab(
				text, 
				NinePointAnchor.Location.MiddleCenter, 
				new Vector3(0f, 0f, -90f)
				);
		
		tk2dTextMesh tm = text.GetComponent<tk2dTextMesh>();
		tm.color = ConfigManager.Config.GetDefaultChipColor();
		tk2dTextMeshUtils.SetText(tm, Util.formatNumber(totalWin));

		StartCoroutine(coWinShowText(text));
		
		spawnSource = ScreenUtils.GetSubview();
		hasWaitThenSpawnDoober = true;
		yield return new WaitForSeconds(0.5f);
		
		// If the subview changed during the 0.5 s wait, no shower or collider is created.
		if (spawnSource == ScreenUtils.GetSubview())
		{
			colliderObject = GameObject.Instantiate(colliderObject) as GameObject;
			colliderObject.transform.position = new Vector3(ScreenUtils.ScreenCenterPosition.x, (ScreenUtils.ScreenCenterPosition.y - ScreenUtils.WorldHeight * 0.5f - 80.0f), 75);
			
			shower = GameObject.Instantiate(shower) as GameObject;
			//Also add collider, but not to clear list since will be cleared 
			//in survey reward portion
			ParticleEmitControllerScript coinsScript = shower.AddComponent<ParticleEmitControllerScript>();
			shower.transform.position = new Vector3(ScreenUtils.ScreenCenterPosition.x, ScreenUtils.ScreenCenterPosition.y, 320.0f); 
			coinsScript.SetEmissionRate(75.0f);
			shower.transform.parent = spawnSource;
		}

		yield return new WaitForSeconds(2.0f);

		float doober_Z = 886f;
		// Passes claimId without a layer, so the doobers use the default layer 24.
		SpawnChipDoobers(new Vector3[]{
			new Vector3(ScreenUtils.ScreenCenterPosition.x - ScreenUtils.WorldWidth * 0.20f, (ScreenUtils.ScreenCenterPosition.y - ScreenUtils.WorldHeight * 0.45f), doober_Z),
			new Vector3(ScreenUtils.ScreenCenterPosition.x + ScreenUtils.WorldWidth * 0.20f, (ScreenUtils.ScreenCenterPosition.y - ScreenUtils.WorldHeight * 0.45f), doober_Z)
		}, 10, claimId);
		
		yield return StartCoroutine(coWinHideText(text));
		yield return new WaitForSeconds(0.6f);
		Destroy(text);
		Destroy(explosion);
		Destroy(shower);
		Destroy(colliderObject);

		yield return StartCoroutine(RatingManager.GetInstance().Check2ShowRatingDialog(RatingManager.WinningEnum.BigWin, 0f));
	}
}
