/*
 * Runs the Balance of Fortune choice screen inside Sparkling Nightlife, where the choice is
 * between the remaining free spins and a chip prize. PrepareView reads the slot state and loads
 * the scene and two buttons, and PlayOpeningAnimation then either reveals the buttons or, when
 * there is no free-spin state, collects the prize by itself. The free-spins path sends a clear
 * request and returns to the slot game with the current slot state. The collect path gets the
 * amount, rolls it out digit by digit, makes a second claim call to settle it and then leaves the
 * bonus. The fields bofa, MaxChips, SkipToCreditsCollect and soundToStop carry data between these
 * steps, so PrepareView must finish before any of the other coroutines run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SparklingNightlifeSlotsModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SparklingNightlifeGameModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SparklingNightlifeBonusModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using DorveRo.Analytics;
using UnityEngine;
using SlotsState = DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SparklingNightlifeSlotsModels.State;


public class SparklingNightlifeBalanceSubView : SubViewController
{
	public GameObject scene;
	public Camera bonusCamera;

	public GameObject freeSpinsButton;
	public GameObject collectButton;

	public GameObject WinDialogue;

	private GameObject orbs;
	private Animator bofAnimator;

	/// <summary>
	/// Copied from bofa.MaxChips, and FakeAmount uses its digit count as the width of the rolling
	/// number.
	/// </summary>
	private long MaxChips;
	
	private int Freespins;
	/// <summary>
	/// Set when the metadata holds no free-spin state, which turns the screen into a collect-only
	/// sequence with no buttons.
	/// </summary>
	private bool SkipToCreditsCollect;

	private BalanceOfFortuneAvailable bofa;

	/// <summary>
	/// Set only by the fireworks celebration, so ExitBonusGame can cut that long sound short; it
	/// stays null otherwise.
	/// </summary>
	private string soundToStop;

	public override List<string> GetBundleDependencies()
	{
		List<string> dependencies = base.GetBundleDependencies();
		// Both game bundles are needed because the scene and buttons load from the
		// BalanceOfFortunes bundle, while the sounds and effects come from the shared Garvetra
		// bundle.
		dependencies.AddRange(new List<string> {
			"main",
			SlotsConfig.BUNDLE_COMMON_GARVETRA,
			ConfigManager.Config.GetBundleForGame("SparklingNightlife"),
			ConfigManager.Config.GetBundleForGame("BalanceOfFortunes")
		});
		return dependencies;
	}


	/// <summary>
	/// The view is locked and popups are held back for the whole bonus sequence.
	/// </summary>
	public override void OnViewWillAppear()
	{
		EventManager.OnLockView(true);
		EventManager.OnSuppressPopup(true);
	}
	/// <summary>
	/// Returning false for every type hides all main HUD items over the bonus scene.
	/// </summary>
	public override bool IsMainViewHUDItemVisible(MainViewHUDItem.Type type)
	{
		return false;
	}

	public override IEnumerator PrepareView()
	{
		var meta = (MetaData)GameManager.GetInstance().GetMetaData();
		// If there is no free-spin entry, Freespins stays 0 and the opening animation skips the
		// choice.
		if(meta.SlotsState.FreeSpinState.Length > 0)
		{
			Freespins = meta.SlotsState.FreeSpinState[0].NumRemainingFreeSpins;
		}
		else
		{
			SkipToCreditsCollect = true;
		}
		// The offer data comes from the last spin result when there is one, or otherwise from the
		// state's own BOFA list; both paths read only the first entry.
		if (meta.SlotsState.LastSpinResult != null)
		{
			bofa = ((DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SparklingNightlifeSlotsModels.SpinResult)meta.SlotsState.LastSpinResult).BOFA[0];
		}
		else
		{
			bofa = meta.SlotsState.BOFA[0];
		}

		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame("BalanceOfFortunes"), "Bonus/Balance", prefab =>
		{
			scene = this.InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.MiddleCenter, Vector3.zero);
			// Later coroutines use the camera, animator, orbs and WinDialogue found here by child
			// path without null checks, so these names must match the scene prefab.
			bonusCamera = scene.transform.Find("BonusCamera").GetComponent<Camera>();
			// The intro camera clip plays at 1.25 times its authored speed.
			bonusCamera.GetComponent<Animation>().GetComponent<Animation>()["cameraAnim02"].speed = 1.25f;

			WinDialogue = scene.transform.Find("WinDialogue").gameObject;

			viewObjects.Add(scene);

			bofAnimator = scene.transform.Find("Models/scale_doublesided_chains").gameObject.GetComponent<Animator>();
			orbs = scene.transform.Find("Models/orbs_no_animation").gameObject;
			StartCoroutine(RotateOrbsOnBase());

		}, false, false, false, true);

		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame("BalanceOfFortunes"), "Bonus/FreeSpinsButton", prefab =>
		{
			freeSpinsButton = this.InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.UpperLeft, new Vector3(-300, 306f, 0));
			ScalingButton sb = freeSpinsButton.GetComponent<ScalingButton>();
			// Both buttons point at this view's object and start disabled and hidden; only the
			// non-skip opening branch turns them on.
			sb.targetObject = gameObject;
			sb.SetButtonEnabled(false);

			freeSpinsButton.transform.Find("FSAvailable").GetComponent<tk2dTextMesh>().text = Freespins.ToString();
			freeSpinsButton.SetActive(false);
		}, false, false, false, true);

		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame("BalanceOfFortunes"), "Bonus/CollectButton", prefab =>
		{
			collectButton = this.InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.UpperRight, new Vector3(300f, 306f, 0));
			ScalingButton sb = collectButton.GetComponent<ScalingButton>();
			sb.targetObject = gameObject;
			sb.SetButtonEnabled(false);

			MaxChips = bofa.MaxChips;
			collectButton.transform.Find("Min").GetComponent<tk2dTextMesh>().text = bofa.MinChips.ToString();
			collectButton.transform.Find("Max").GetComponent<tk2dTextMesh>().text = bofa.MaxChips.ToString();
			collectButton.SetActive(false);
		}, false, false, false, true);

		// The base preparation runs only after all three prefabs have been requested.
		yield return StartCoroutine(Base_ViewController_PrepareView());
	}

	public override IEnumerator PlayOpeningAnimation()
	{
		if(!SkipToCreditsCollect)
		{
			bonusCamera.GetComponent<Animation>().Play("cameraAnim02");
			SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalTrans1, 0.5f);
			SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalBGM_Intro, 0.5f, 4f);

			SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalBGM_Loop, 0.5f, 6.3f, true, true);

			// The buttons stay hidden for 6.5 s, so no pick can happen while the camera move and
			// intro music play.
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
			bonusCamera.GetComponent<Animation>().Play("cameraAnim02");
			// One frame is waited so the clip is running before its time is jumped to 7.5 s, which
			// skips most of the camera move.
			yield return null;
			bonusCamera.GetComponent<Animation>()["cameraAnim02"].time = 7.5f;

			yield return new WaitForSeconds(2f);
			// With no choice to make, the credit prize is collected automatically 2 s later.
			CollectPrize();
		}
	}


	private IEnumerator ShowFireworkCelebration()
	{
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(SlotsConfig.BUNDLE_COMMON_GARVETRA, "FX/GarvetraFireworksCelebration01", (prefab) => {
			GameObject celebration = ViewManager.GetInstance().GetViewController().GetSubview().InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.LowerCenter);
			viewObjects.Add(celebration);
		}, false, false, false, true);

		soundToStop = "garvetra_Win_24";
		SoundManager.GetInstance().PlaySoundEffect("main", "audio/" + soundToStop, 0.5f);
		// The sound is stopped after 55.644 s unless ExitBonusGame has already stopped it.
		yield return new WaitForSeconds(55.644f);
		SoundManager.GetInstance().StopLoopingSoundEffect(soundToStop);
	}


	public IEnumerator RotateOrbsOnBase()
	{
		var angle = 0f;
		while (true)
		{
			// The angle grows by 15 degrees per second; at 60 fps that is 0.25 degrees per frame.
			// The loop never ends by itself.
			angle += (15 * Time.deltaTime) % 360;
			orbs.transform.rotation = Quaternion.Euler(new Vector3(0, -angle, 0));
			yield return null;
		}
	}

	public void PlayFreeSpins()
	{
		// DisableButtons runs first, so the other button can't be picked while the choreography
		// plays.
		DisableButtons();
		StartCoroutine(LerpOrbsColor(new Color(0, 0, 1)));
		StartCoroutine(DoFreeSpinsCoreography());
	}

	public IEnumerator DoFreeSpinsCoreography()
	{
		bofAnimator.SetBool("fg_select", true);
		freeSpinsButton.transform.Find("PanelGlowSelected").gameObject.SetActive(true);
		scene.transform.Find("Models/scale_doublesided_chains/Ground/Body/Arm_ALL/Arm_L/Plate_L/TextL/ScalePlaqueGlowIdleFreeGame").gameObject.SetActive(false);
		scene.transform.Find("Models/scale_doublesided_chains/Ground/Body/Arm_ALL/Arm_R/Plate_R/TextR/ScalePlaqueGlowIdleCreditPrize").gameObject.SetActive(false);
		scene.transform.Find("Models/scale_doublesided_chains/Ground/Body/Arm_ALL/Arm_L/Plate_L/TextL/BalanceBigLensFlareFreeGame").gameObject.SetActive(true);
		scene.transform.Find("Models/orbs_no_animation/Ground/Base/Base_End/OrbsGlowBlue").gameObject.SetActive(true);

		yield return new WaitForSeconds(4f);

		// After the 4 s flourish, the server clear call runs, and its callback returns to the slot
		// game with the current SlotsState.
		DotNetMobileServer.GetInstance().SparklingNightlife_BalanceOfFortune_Clear(() => {
			var meta = (MetaData)GameManager.GetInstance().GetMetaData();

			EventManager.OnTransitionToGame(ConfigManager.Config.GetGameName("SparklingNightlife", CommonConfig.CommonGameTypes.Slots), meta.SlotsState, ViewTransition.Type.BONUSGAME_OUT);
		});
		// This runs right after the request is sent, not in the callback.
		WinDialogue.SetActive(false);
	}

	public void CollectPrize()
	{
		DisableButtons();
		StartCoroutine(LerpOrbsColor(new Color(1, 0, 0)));
		StartCoroutine(CollectBalancePrize());
	}

	private IEnumerator LerpOrbsColor(Color finalColor)
	{
		Transform OrbsToColor = orbs.transform.Find("optimized_scene_mesh/orbs").transform;
		Color startingColor = OrbsToColor.GetComponent<Renderer>().material.color;
		Color updatedColor = new Color();
		float elapsedTime = 0.0f;
		float dt = 0.0f;
		float duration = 1.0f;

		while (elapsedTime < duration) {
			elapsedTime += Time.deltaTime;
			// dt is the fraction of the one-second fade done; for example, after 0.5 s the colour
			// is halfway. Mathf.Lerp clamps dt, so an overshooting last frame can't go past
			// finalColor.
			dt = elapsedTime / duration;

			updatedColor.r = Mathf.Lerp(startingColor.r, finalColor.r, dt);
			updatedColor.g = Mathf.Lerp(startingColor.g, finalColor.g, dt);
			updatedColor.b = Mathf.Lerp(startingColor.b, finalColor.b, dt);
			OrbsToColor.GetComponent<Renderer>().material.color = updatedColor;
			yield return null;
		}

		// Setting finalColor once more makes the orbs end on the exact target.
		OrbsToColor.GetComponent<Renderer>().material.color = finalColor;
	}

	private IEnumerator CollectBalancePrize()
	{
		bofAnimator.SetBool("cp_select", true);
		collectButton.transform.Find("PanelGlowSelected").gameObject.SetActive(true);


		scene.transform.Find("Models/scale_doublesided_chains/Ground/Body/Arm_ALL/Arm_R/Plate_R/TextR/BalanceBigLensFlareCreditPrize").gameObject.SetActive(true);
		scene.transform.Find("Models/scale_doublesided_chains/Ground/Body/Arm_ALL/Arm_L/Plate_L/TextL/ScalePlaqueGlowIdleFreeGame").gameObject.SetActive(false);
		scene.transform.Find("Models/scale_doublesided_chains/Ground/Body/Arm_ALL/Arm_R/Plate_R/TextR/ScalePlaqueGlowIdleCreditPrize").gameObject.SetActive(false);
		scene.transform.Find("Models/orbs_no_animation/Ground/Base/Base_End/OrbsGlowRed").gameObject.SetActive(true);

		// The 3.5 s and 0.5 s waits time the sweep sound and the camera zoom after the scale
		// animation.
		yield return new WaitForSeconds(3.5f);

		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalSweep, 0.5f);
		yield return new WaitForSeconds(0.5f);

		HideButtons();
		bonusCamera.GetComponent<Animation>().Play("cameraZoomInLeft");

		// The collect-only path uses the amount already in bofa. Otherwise a claim call with false
		// fetches MoneyLeft, and the roll-out starts only when it answers.
		if(SkipToCreditsCollect)
		{
			StartCoroutine(FinalAmountAnticipation(bofa.MoneyLeft));
		}
		else
		{
			DotNetMobileServer.GetInstance().SparklingNightlife_BalanceOfFortune_Claim(false, (BalanceClaimResult response) => {
				StartCoroutine(FinalAmountAnticipation(response.MoneyLeft));
			}, () =>
			{
			});
		}

		yield return null;
	}

	private IEnumerator FinalAmountAnticipation(decimal amount)
	{
		yield return new WaitForSeconds(1f);
		WinDialogue.SetActive(true);
		yield return new WaitForSeconds(0.5f);

		GameObject winAmount = WinDialogue.transform.FindChild("WinAmount").gameObject;
		winAmount.SetActive(true);

		// The custom "####" format rounds to whole chips and has no leading zeros; 1234.56 becomes
		// "1235" and 0 becomes an empty string.
		string amountText = amount.ToString("####");

		var analytics = Singleton<UniversalAnalyticsManager>.Instance;
		var paytable = ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWin);
		var additionalParams = new Dictionary<string, string>()
		{
			{"st2", "SparklingNightlife"},
			{"st3", "Bonus"},
			{"v", amountText}
		};
		analytics.LogEventWithParameters(paytable, additionalParams, null);

		// Without a choice the amount is shown at once; otherwise FakeAmount rolls it in first.
		if(SkipToCreditsCollect)
		{
			winAmount.GetComponent<tk2dTextMesh>().text = amountText;
			yield return new WaitForSeconds(2f);
		}
		else
		{
			yield return StartCoroutine(FakeAmount(winAmount.GetComponent<tk2dTextMesh>(), amountText));

			// The fireworks run alongside, not awaited, only when the amount rates as the "Win_24"
			// winning level.
			if(GameManager.GetInstance().GetSpinWinningLevel(amount, false) == "Win_24")
			{
				StartCoroutine(ShowFireworkCelebration());
			}
			yield return new WaitForSeconds(2f);
		}


		// A second claim call, this time with true, comes after the display. Its callback fires
		// the common events, clears the free-spin state and starts the exit.
		DotNetMobileServer.GetInstance().SparklingNightlife_BalanceOfFortune_Claim(true, (BalanceClaimResult response) => {
			TriggerCommonDtoEvents.TriggerAllEvents(response.Common);
			var meta = (MetaData)GameManager.GetInstance().GetMetaData();
			SlotsState state = (SlotsState)meta.GetState("SlotsState");
			
			state.ClearFreeSpinState();

			StartCoroutine(ExitBonusGame());
		}, () =>
		{
		});
	}

	private IEnumerator ExitBonusGame()
	{
		// The chip display is refreshed before the 5 s pause, so the new balance shows while the
		// dialogue is still up.
		EventManager.OnUpdateChipDisplay(true, true);
		yield return new WaitForSeconds(5f);
		if (soundToStop != null)
		{
			SoundManager.GetInstance().StopSoundEffect(soundToStop);
		}
		
		// Unlike the free-spins path, no state is passed back to the slot game here.
		EventManager.OnTransitionToGame(ConfigManager.Config.GetGameName("SparklingNightlife", CommonConfig.CommonGameTypes.Slots), null, ViewTransition.Type.BONUSGAME_OUT);
		WinDialogue.SetActive(false);
	}

	private void DisableButtons()
	{
		StopCoroutine(RotateOrbsOnBase());
		// This stops the looping music started in PlayOpeningAnimation; both picks pass through
		// here.
		SoundManager.GetInstance().StopLoopingSoundEffect(SoundList.garvetra_BalBGM_Loop);
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalButton, 0.5f);

		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalPickFeat, 0.5f, 1f);
		// Both buttons and their idle glows are switched off, so a choice is final.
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

	/// <summary>
	/// Rolls the win amount in from the right. The display starts as MaxChips's digits, and every
	/// 0.04 s the unrevealed left part is refilled with random digits. The first real digit lands
	/// after 2 s, the next two 1 s apart, and each one after that 2.3 s apart. For five digits that
	/// gives reveals at about 2, 3, 4, 6.3 and 8.6 s.
	/// </summary>
	private IEnumerator FakeAmount(tk2dTextMesh text, string amountText)
	{
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalSnareRoll, 0.5f, 0, true);
		var maxChars = MaxChips.ToString().Length;
		char[] charValues = MaxChips.ToString().ToCharArray();
		var startTime = Time.time;
		var step = 2f;
		var lastStep = startTime;
		var fakeStep = 0.04f;
		var lastFakeStep = startTime;
		var stepsTaken = 0;
		var currentTime = startTime;
		var charsToSet = maxChars;
		// The loop runs once per frame until every position of the MaxChips width has been
		// revealed.
		while (stepsTaken < maxChars)
		{
			var delta = currentTime - lastStep;
			// step is the wait before the next reveal and is reset inside each branch below.
			if(delta > step)
			{
				step = 1f;
				lastStep = currentTime;
				stepsTaken += 1;
				charsToSet -= 1;
				// When the amount has fewer digits than MaxChips, the leftover left positions are
				// set to '0'.
				if(stepsTaken > amountText.Length)
				{
					charValues[maxChars-stepsTaken] = '0';
				}
				else
				{
					// Digits are taken from the end of amountText; for example, with "31200" and
					// five positions, the first step sets the last position to '0'.
					charValues[maxChars-stepsTaken] = amountText[amountText.Length-stepsTaken];
				}
				// The last reveal plays the finishing hits and leaves the loop before another
				// random refill can overwrite it.
				if(stepsTaken == maxChars)
				{
					SoundManager.GetInstance().PlaySoundEffect("main", "audio/garvetra_BalHit6", 0.5f);
					SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalExplosionSingle, 0.5f);
					SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalImpactSingle, 0.5f);
					break;
				}
				else if(stepsTaken < 6)
				{
					
					SoundManager.GetInstance().PlaySoundEffect("main", "audio/garvetra_BalHit" + stepsTaken, 0.5f);
					// The third reveal swaps the snare roll for the crescendo and slows later
					// reveals to 2.3 s.
					if(stepsTaken == 3)
					{
						step = 2.3f;
						SoundManager.GetInstance().StopLoopingSoundEffect(SoundList.garvetra_BalSnareRoll);
						SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalSnareCrescendo, 0.5f);
						SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalSweep, 0.5f);
					}
					else if(stepsTaken > 3)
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
					SoundManager.GetInstance().PlaySoundEffect("main", "audio/garvetra_BalHit5", 0.5f);
					SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalExplosionSingleShort, 0.5f);
					SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalSnareCrescendo, 0.5f);
					SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalSweep, 0.5f);
				}

			}
			// Only the first charsToSet positions are randomised; Random.Range with int bounds
			// gives 0 to 8.
			if(currentTime - lastFakeStep > fakeStep)
			{
				for (int i = 0; i < charsToSet; i++)
				{
					charValues[i] = UnityEngine.Random.Range(0, 9).ToString()[0];
				}
				
				text.text = new string(charValues);
				lastFakeStep = currentTime;
			}
			yield return null;
			currentTime = Time.time;
		}
		// The final string is written again after the break, so the last revealed digit shows.
		text.text = new string(charValues);
	}
}
