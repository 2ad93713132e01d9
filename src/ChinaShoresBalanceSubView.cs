/*
 * Runs a bonus scene where the player either takes free spins or collects a credit prize.
 * PrepareView reads the free-spin count and the first balance entry from the game metadata. It
 * then loads the scene and two buttons from bundles and starts an endless orb rotation.
 * PlayOpeningAnimation either reveals the buttons after the camera intro or, when there is no
 * free-spin state, skips ahead and calls CollectPrize itself. The free-spin path clears the
 * balance on the server and returns to the game with the current slot state. The collect path gets
 * an amount, rolls it out digit by digit, confirms the claim, clears the free-spin state and
 * exits. PrepareView must finish first, because every later method dereferences objects its load
 * callbacks assign.
 */
using DorveRo.Analytics;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaShoresBonusModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaShoresGameModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaShoresSlotsModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChinaShoresBalanceSubView : SubViewController
{
	public GameObject scene;
	public Camera bonusCamera;

	public GameObject freeSpinsButton;
	public GameObject collectButton;

	public GameObject WinDialogue;

	/// <summary>
	/// Assigned in the first load callback; RotateOrbsOnBase spins it and LerpOrbsColor recolours a
	/// child mesh of it.
	/// </summary>
	private GameObject orbs;

	private Animator bofAnimator;

	/// <summary>
	/// Copied from bofa.MaxChips in the collect-button callback; its digit count sets how many
	/// digits FakeAmount rolls, so that load must run before any reveal.
	/// </summary>
	private long MaxChips;
	/// <summary>
	/// Remaining spins from the first FreeSpinState entry; it is only written onto the free-spins
	/// button.
	/// </summary>
	private int Freespins;
	/// <summary>
	/// True when FreeSpinState is empty. It selects the auto-collect opening, uses bofa.MoneyLeft
	/// instead of a first claim call, and shows the amount without the digit roll.
	/// </summary>
	private bool SkipToCreditsCollect;

	/// <summary>
	/// First BOFA entry, taken from the last spin result when one exists, otherwise from the slot
	/// state.
	/// </summary>
	private BalanceOfFortuneAvailable bofa;

	/// <summary>
	/// Kept so DisableButtons can stop the otherwise endless rotation.
	/// </summary>
	private Coroutine rotateOrbsRoutine;


	public override List<string> GetBundleDependencies()
	{
		List<string> bundles = base.GetBundleDependencies();
		bundles.AddRange(new List<string> { "main", SlotsConfig.BUNDLE_COMMON_GARVETRA, ConfigManager.Config.GetBundleForGame("ChinaShores"), ConfigManager.Config.GetBundleForGame("BalanceOfFortunes") });
		return bundles;
	}

	public override void OnViewWillAppear()
	{
		EventManager.OnLockView(true);
		EventManager.OnSuppressPopup(true);
	}

	/// <summary>
	/// Every HUD item is hidden while this bonus is shown.
	/// </summary>
	public override bool IsMainViewHUDItemVisible(MainViewHUDItem.Type type)
	{
		return false;
	}

	public override IEnumerator PrepareView()
	{
		MetaData meta = (MetaData)GameManager.GetInstance().GetMetaData();

		// An empty array means there is no free-spin option, so the view goes straight to
		// collecting credits.
		if (meta.SlotsState.FreeSpinState.Length > 0)
		{
			Freespins = meta.SlotsState.FreeSpinState[0].NumRemainingFreeSpins;
		}
		else
		{
			SkipToCreditsCollect = true;
		}

		if (meta.SlotsState.LastSpinResult != null)
		{
			// Both branches index [0], so the chosen BOFA array needs at least one entry.
			bofa = ((DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaShoresSlotsModels.SpinResult)meta.SlotsState.LastSpinResult).BOFA[0];
		}
		else
		{
			bofa = meta.SlotsState.BOFA[0];
		}

		// Each load is awaited in turn; the collect-button callback reads bofa, which must already
		// be set above. base.PrepareView runs only after all three loads.
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame("BalanceOfFortunes"), "Bonus/Balance", delegate(GameObject prefab)
		{
			scene = InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.MiddleCenter, Vector3.zero);
			bonusCamera = scene.transform.Find("BonusCamera").GetComponent<Camera>();
			// Playing the clip at 1.25x shortens the intro that PlayOpeningAnimation covers with
			// its fixed 6.5 second wait.
			bonusCamera.GetComponent<Animation>().GetComponent<Animation>()["cameraAnim02"].speed = 1.25f;

			WinDialogue = scene.transform.Find("WinDialogue").gameObject;
			viewObjects.Add(scene);

			//Get animations for base
			bofAnimator = scene.transform.Find("Models/scale_doublesided_chains").gameObject.GetComponent<Animator>();
			orbs = scene.transform.Find("Models/orbs_no_animation").gameObject;

			//Start OrbsRotation
			rotateOrbsRoutine = StartCoroutine (RotateOrbsOnBase());

		}, false, false, false, true);

		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame("BalanceOfFortunes"), "Bonus/FreeSpinsButton", delegate(GameObject prefab)
		{		
			// Both buttons start disabled and inactive; PlayOpeningAnimation activates them once
			// the intro ends.
			freeSpinsButton = InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.LowerLeft, new Vector3(-300f, 306f, 0f));
			ScalingButton button = freeSpinsButton.GetComponent<ScalingButton>();
			button.targetObject = gameObject;
			button.SetButtonEnabled(false);

			freeSpinsButton.transform.Find("FSAvailable").GetComponent<tk2dTextMesh>().text = Freespins.ToString();

			freeSpinsButton.SetActive(false);
		}, false, false, false, true);

		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame("BalanceOfFortunes"), "Bonus/CollectButton", delegate(GameObject prefab)
		{
			collectButton = InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.LowerRight, new Vector3(300f, 306f, 0f));
			ScalingButton button = collectButton.GetComponent<ScalingButton>();
			button.targetObject = gameObject;
			button.SetButtonEnabled(false);

			MaxChips = bofa.MaxChips;

			collectButton.transform.Find("Min").GetComponent<tk2dTextMesh>().text = bofa.MinChips.ToString();
			collectButton.transform.Find("Max").GetComponent<tk2dTextMesh>().text = bofa.MaxChips.ToString();

			collectButton.SetActive(false);
		}, false, false, false, true);
		yield return StartCoroutine(base.PrepareView());
	}

	IEnumerator ShowFireworkCelebration()
	{
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(SlotsConfig.BUNDLE_COMMON_GARVETRA, "FX/GarvetraFireworksCelebration01", delegate (GameObject prefab)
		{
			// The fireworks are anchored through the current view's subview rather than this
			// instance, but are still tracked in this view's viewObjects.
			GameObject fireworksEffects = ViewManager.GetInstance().GetViewController().GetSubview().InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.UpperCenter);
			viewObjects.Add(fireworksEffects);
		}, false, false, false, true);
		// The name is stored so ExitBonusGame can stop this sound if the exit comes before the
		// 55.644 second wait ends.
		soundToStop = "garvetra_Win_24";
		SoundManager.GetInstance().PlaySoundEffect("main", "audio/" + soundToStop, 0.5f, 0, false, true);
		yield return new WaitForSeconds(55.644f);
		SoundManager.GetInstance().StopLoopingSoundEffect(soundToStop);
	}

	public override IEnumerator PlayOpeningAnimation()
	{
		if (SkipToCreditsCollect == false)
		{
			bonusCamera.GetComponent<Animation>().Play("cameraAnim02");
			SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalTrans1, 0.5f, 0.0f, false, true);
			SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalBGM_Intro, 0.5f, 4f, false, true, null);
			SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalBGM_Loop, 0.5f, 6.3f, true, true, null);

			// Buttons stay inactive until the intro and music cue finish, so no choice can be made
			// during the camera move.
			yield return new WaitForSeconds(6.5f);

			freeSpinsButton.SetActive(true);
			collectButton.SetActive(true);
			collectButton.GetComponent<ScalingButton>().SetButtonEnabled(true);
			freeSpinsButton.GetComponent<ScalingButton>().SetButtonEnabled(true);
			collectButton.transform.Find("PanelGlowIdle").gameObject.SetActive(true);
			freeSpinsButton.transform.Find("PanelGlowIdle").gameObject.SetActive(true);
		}
		else
		{
			//GET TO CLAIM QUICKLY IF NO FREE SPINS AVAILABLE
			bonusCamera.GetComponent<Animation>().Play("cameraAnim02");
			// One frame passes so the clip is running before its time is moved; jumping to 7.5
			// seconds skips the intro. After 2 more seconds the prize is collected with no player
			// input.
			yield return null;
			bonusCamera.GetComponent<Animation>()["cameraAnim02"].time = 7.5f;
			yield return new WaitForSeconds(2.0f);
			CollectPrize();
		}
	}

	/// <summary>
	/// Null until a fireworks celebration starts; ExitBonusGame stops the sound only when it is
	/// set.
	/// </summary>
	string soundToStop;

	public IEnumerator RotateOrbsOnBase()
	{
		float angle = 0f;
		while (true)
		{
			// The orbs turn at 15 degrees per second about Y; at 60 fps each frame adds 0.25
			// degrees.
			angle += 15f * Time.deltaTime % 360f;
			orbs.transform.rotation = Quaternion.Euler(new Vector3(0, -angle, 0));
			yield return null;
		}
	}

	//ON CLICK FREE SPIN BUTTON
	public void PlayFreeSpins()
	{
		// Disabling first stops the rotation and both buttons, so a second click cannot start
		// another choice. The blue fade and the choreography then run side by side.
		DisableButtons();

		StartCoroutine(LerpOrbsColor(new Color(0f, 0f, 1f)));

		StartCoroutine(DoFreeSpinsCoreography());
	}

	/// <summary>
	/// After a 4 second show, the balance is cleared on the server. Its callback re-reads the
	/// metadata and returns to the game with the current SlotsState, whereas the collect path
	/// passes null.
	/// </summary>
	public IEnumerator DoFreeSpinsCoreography()
	{
		bofAnimator.SetBool("fg_select", true);

		freeSpinsButton.transform.Find("PanelGlowSelected").gameObject.SetActive(true);

		scene.transform.Find("Models/scale_doublesided_chains/Ground/Body/Arm_ALL/Arm_L/Plate_L/TextL/ScalePlaqueGlowIdleFreeGame").gameObject.SetActive(false);
		scene.transform.Find("Models/scale_doublesided_chains/Ground/Body/Arm_ALL/Arm_R/Plate_R/TextR/ScalePlaqueGlowIdleCreditPrize").gameObject.SetActive(false);
		scene.transform.Find("Models/scale_doublesided_chains/Ground/Body/Arm_ALL/Arm_L/Plate_L/TextL/BalanceBigLensFlareFreeGame").gameObject.SetActive(true);
		scene.transform.Find("Models/orbs_no_animation/Ground/Base/Base_End/OrbsGlowBlue").gameObject.SetActive(true);

		yield return new WaitForSeconds(4f);

		DotNetMobileServer.GetInstance().ChinaShores_BalanceOfFortune_Clear (() => {
			DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaShoresGameModels.MetaData meta = (DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaShoresGameModels.MetaData)GameManager.GetInstance ().GetMetaData ();
			EventManager.OnTransitionToGame (ConfigManager.Config.GetGameName ("ChinaShores", CommonConfig.CommonGameTypes.Slots), meta.SlotsState, ViewTransition.Type.BONUSGAME_OUT, false);
		});

		// Runs right after the request is issued, not after its callback.
		WinDialogue.SetActive(false);
	}

	//ON CLICK COLLECT BUTTON
	public void CollectPrize()
	{
		// Reached either from the button or from the automatic path in PlayOpeningAnimation.
		DisableButtons();
		StartCoroutine(LerpOrbsColor(new Color(1f, 0f, 0f)));

		StartCoroutine(CollectBalancePrize());
	}

	/// <summary>
	/// Locks digits right to left into a field as wide as MaxChips, while digits not yet locked are
	/// redrawn at random every 0.04 seconds. Example: MaxChips 50000 (5 wide) and amountText
	/// "1200". The locks run 0, 0, 2, 1, then a padding '0', giving "01200". The first lock comes
	/// after more than 2 seconds, the next two after 1 second each, and later ones after 2.3
	/// seconds.
	/// </summary>
	IEnumerator FakeAmount(tk2dTextMesh text, string amountText)
	{
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalSnareRoll, 0.5f, 0, true, true);

		int maxChars = MaxChips.ToString().Length;
		char[] charValues = MaxChips.ToString().ToCharArray();

		float startTime = Time.time;

		float step = 2f;
		float lastStep = startTime;

		float fakeStep = 0.04f;
		float lastFakeStep = startTime;

		int stepsTaken = 0;
		float currentTime = startTime;
		int charsToSet = maxChars;

		// Starts as MaxChips' digits; only unlocked positions 0..charsToSet-1 are overwritten with
		// noise below.
		while (stepsTaken < maxChars)
		{
			float delta = currentTime - lastStep;
			if (delta > step)
			{
				step = 1f;
				lastStep = currentTime;
				stepsTaken++;
				charsToSet--;
				// Once amountText is used up, the leftover left positions are padded with '0'.
				if (stepsTaken > amountText.Length)
				{
					charValues[maxChars - stepsTaken] = char.Parse("0");
				}
				else
				{
					charValues[maxChars - stepsTaken] = amountText[amountText.Length - stepsTaken];
				}

				// The final lock plays the closing sounds and leaves the loop; the text is written
				// once more after it.
				if (stepsTaken == maxChars)
				{
					//handle sound at the end
					SoundManager.GetInstance().PlaySoundEffect("main", "audio/garvetra_BalHit6", 0.5f);
					SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalExplosionSingle, 0.5f);
					SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalImpactSingle, 0.5f);
					break;
				}
				else if (stepsTaken < 6)
				{
					SoundManager.GetInstance().PlaySoundEffect("main", "audio/garvetra_BalHit" + stepsTaken, 0.5f, 0, false, true);
					if (stepsTaken == 3)
					{
						step = 2.3f;
						SoundManager.GetInstance().StopLoopingSoundEffect(SoundList.garvetra_BalSnareRoll);
						SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalSnareCrescendo, 0.5f);
						SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalSweep, 0.5f);
					}
					else if (stepsTaken > 3)
					{
						step = 2.3f;
						SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalExplosionSingleShort, 0.5f);
						SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalSnareCrescendo, 0.5f);
						SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalSweep, 0.5f);
					}
				}
				else
				{
					step = 2.3f;
					SoundManager.GetInstance().PlaySoundEffect("main", "audio/garvetra_BalHit5", 0.5f, 0, false, true);
					SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalExplosionSingleShort, 0.5f);
					SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalSnareCrescendo, 0.5f);
					SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalSweep, 0.5f);
				}

			}

			if (currentTime - lastFakeStep > fakeStep)
			{
				for (int i = 0; i < charsToSet; i++)
				{
					// Random.Range with int bounds excludes the upper bound, so the noise digits
					// are 0 to 8.
					charValues[i] = char.Parse(UnityEngine.Random.Range(0, 9).ToString());
				}
				text.text = new string(charValues);
				lastFakeStep = currentTime;
			}

			yield return null;

			currentTime = Time.time;
		}

		text.text = new string(charValues);
	}


	//CHANGE COLOR OF ORBS
	IEnumerator LerpOrbsColor(Color finalColor)
	{
		// Blends r, g and b over one second. Mathf.Lerp clamps t, so a last frame that pushes dt
		// past 1 does not overshoot, and the colour is then set to finalColor exactly.
		Transform OrbsToColor = orbs.transform.Find("optimized_scene_mesh/orbs").transform;

		Color startingColor = OrbsToColor.GetComponent<Renderer>().material.color;
		Color updatedColor = new Color();

		float elapsedTime = 0f;
		float dt = 0f;
		float duration = 1f;

		while (elapsedTime < duration)
		{
			elapsedTime += Time.deltaTime;
			dt = elapsedTime / duration;

			updatedColor.r = Mathf.Lerp(startingColor.r, finalColor.r, dt);
			updatedColor.g = Mathf.Lerp(startingColor.g, finalColor.g, dt);
			updatedColor.b = Mathf.Lerp(startingColor.b, finalColor.b, dt);

			OrbsToColor.GetComponent<Renderer>().material.color = updatedColor;

			yield return null;
		}

		OrbsToColor.GetComponent<Renderer>().material.color = finalColor;
	}

	IEnumerator CollectBalancePrize()
	{
		// Mirrors the free-spin choreography with the credit-prize glows, then hides the buttons
		// and zooms the camera after 4 seconds in total.
		bofAnimator.SetBool("cp_select", true); //START SECOND SCENE

		collectButton.transform.Find("PanelGlowSelected").gameObject.SetActive(true);

		scene.transform.Find("Models/scale_doublesided_chains/Ground/Body/Arm_ALL/Arm_R/Plate_R/TextR/BalanceBigLensFlareCreditPrize").gameObject.SetActive(true);
		scene.transform.Find("Models/scale_doublesided_chains/Ground/Body/Arm_ALL/Arm_L/Plate_L/TextL/ScalePlaqueGlowIdleFreeGame").gameObject.SetActive(false);
		scene.transform.Find("Models/scale_doublesided_chains/Ground/Body/Arm_ALL/Arm_R/Plate_R/TextR/ScalePlaqueGlowIdleCreditPrize").gameObject.SetActive(false);
		scene.transform.Find("Models/orbs_no_animation/Ground/Base/Base_End/OrbsGlowRed").gameObject.SetActive(true);

		yield return new WaitForSeconds(3.5f);
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalSweep, 0.5f);

		yield return new WaitForSeconds(0.5f);

		HideButtons();

		bonusCamera.GetComponent<Animation>().Play("cameraZoomInLeft");

		// The automatic path uses the locally stored MoneyLeft with no server call; otherwise a
		// non-final claim supplies the amount.
		if (SkipToCreditsCollect)
		{
			StartCoroutine(FinalAmountAnticipation(bofa.MoneyLeft));
		}
		else 
		{
			DotNetMobileServer.GetInstance().ChinaShores_BalanceOfFortune_Claim(false, response => {
				StartCoroutine(FinalAmountAnticipation(response.MoneyLeft));
			}, () => {
			});
		}

		yield return null;
	}

	IEnumerator FinalAmountAnticipation(decimal amount)
	{
		//wait before showing windialog
		yield return new WaitForSeconds(1f);

		WinDialogue.SetActive(true);

		yield return new WaitForSeconds(0.5f);

		GameObject WinAmount = WinDialogue.transform.FindChild("WinAmount").gameObject;
		WinAmount.SetActive(true);

		// The custom format drops the fraction by rounding: 1234.56 becomes "1235", and zero
		// becomes an empty string, which FakeAmount then shows as all '0' padding.
		string amountText = string.Format("{0:####}", amount);
		UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWin), new Dictionary<string, string>
		{
			{ "st2", "ChinaShores" },
			{ "st3", "Bonus" },
			{ "v", amountText }
		}, null);

		//fake the numbers coming out
		if (SkipToCreditsCollect)
		{
			WinAmount.GetComponent<tk2dTextMesh>().text = amountText;
			yield return new WaitForSeconds(2f);
		}
		else 
		{
			yield return StartCoroutine(FakeAmount(WinAmount.GetComponent<tk2dTextMesh>(), amountText));

			// The celebration is not awaited, so it overlaps the 2 second wait and the exit.
			if (GameManager.GetInstance().GetSpinWinningLevel(amount, false) == "Win_24")
			{
				StartCoroutine(ShowFireworkCelebration());
			}

			yield return new WaitForSeconds(2f);
		}

		// Both paths send this final claim, including the automatic path that made no earlier
		// claim. On success the common events fire, the free-spin state is cleared on the China
		// Shores slot state, and the exit starts.
		DotNetMobileServer.GetInstance().ChinaShores_BalanceOfFortune_Claim(true, response => {
			TriggerCommonDtoEvents.TriggerAllEvents(response.Common);
			MetaData meta = (MetaData)GameManager.GetInstance().GetMetaData();
			DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State state = (DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State)meta.GetState ("SlotsState");
			((DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaShoresSlotsModels.State)state).ClearFreeSpinState ();
			StartCoroutine(ExitBonusGame());
		}, () => {
		});
	}

	/// <summary>
	/// The 5 second wait gives the updated chip display time to show before the transition. The
	/// transition passes null state, unlike the free-spin exit.
	/// </summary>
	private IEnumerator ExitBonusGame()
	{
		EventManager.OnUpdateChipDisplay(true, true);
		yield return new WaitForSeconds(5f);

		if (soundToStop != null)
		{
			SoundManager.GetInstance().StopSoundEffect(soundToStop);
		}

		EventManager.OnTransitionToGame(ConfigManager.Config.GetGameName("ChinaShores", CommonConfig.CommonGameTypes.Slots), null, ViewTransition.Type.BONUSGAME_OUT, false);

		WinDialogue.SetActive(false);
	}

	/// <summary>
	/// Shared by both choices. It stops the orb rotation and background loop, plays the selection
	/// sounds, and turns off both buttons and their idle glows.
	/// </summary>
	void DisableButtons()
	{
		if (rotateOrbsRoutine != null)
		{
			StopCoroutine(rotateOrbsRoutine);
		}
		SoundManager.GetInstance().StopLoopingSoundEffect(SoundList.garvetra_BalBGM_Loop);
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalButton, 0.5f);
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalPickFeat, 0.5f, 1);

		
		collectButton.GetComponent<ScalingButton>().SetButtonEnabled(false);
		collectButton.transform.Find("PanelGlowIdle").gameObject.SetActive(false);
		freeSpinsButton.GetComponent<ScalingButton>().SetButtonEnabled(false);
		freeSpinsButton.transform.Find("PanelGlowIdle").gameObject.SetActive(false);
	}

	public void HideButtons()
	{
		collectButton.SetActive(false);
		freeSpinsButton.SetActive(false);
	}

}
