/*
 * Runs the Balance of Fortune bonus for China Mystery, where the player chooses between free spins
 * and a credit prize. PrepareView reads the bonus state from game metadata and loads the scene and
 * both choice buttons. PlayOpeningAnimation then reveals the buttons, or picks the credit prize by
 * itself when there are no free spins. PlayFreeSpins and CollectPrize both run DisableButtons
 * first, then start their own coroutine chain. Those chains make server calls and end by moving
 * back to the slots game.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaMysterySlotsModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaMysteryGameModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaMysteryBonusModels;
using DorveRo.Analytics;

public class ChinaMysteryBalanceSubView : SubViewController
{
	public GameObject scene;
	public Camera bonusCamera;
	public GameObject freeSpinsButton;
	public GameObject collectButton;
	public GameObject WinDialogue;

	/// <summary>
	/// Orbs model found in the loaded scene; RotateOrbsOnBase spins it and LerpOrbsColor tints it.
	/// </summary>
	protected GameObject orbs;
	protected Animator bofAnimator;
	/// <summary>
	/// Copied from bofa in PrepareView; its digit count sets how many digits FakeAmount rolls.
	/// </summary>
	protected long MaxChips;

	/// <summary>
	/// Remaining free spins from the first FreeSpinState entry, shown on the free spins button.
	/// </summary>
	protected int Freespins;
	/// <summary>
	/// Set when the metadata has no free spin state; the view then skips the choice and collects
	/// the credit prize by itself.
	/// </summary>
	protected bool SkipToCreditsCollect;

	/// <summary>
	/// Bonus data that supplies the min, max and remaining money used by the prize path.
	/// </summary>
	protected BalanceOfFortuneAvailable bofa;

	/// <summary>
	/// Handle kept so DisableButtons can stop the endless orb rotation.
	/// </summary>
	protected Coroutine rotateOrbsRoutine;

	/// <summary>
	/// Adds the shared main bundle and the bundles for both games to the base list, so the prefabs
	/// loaded in PrepareView can be found.
	/// </summary>
	public override List<string> GetBundleDependencies()
	{
		var bundles = base.GetBundleDependencies();
		bundles.AddRange(new List<string>()
		{
			"main",
			ConfigManager.Config.GetBundleForGame("Chinamystery"),
			ConfigManager.Config.GetBundleForGame("BalanceOfFortunes")
		});
		
		return bundles;
	}

	public override void OnViewWillAppear()
	{
		//Mask the UI while the transition is happening.
		EventManager.OnLockView(true);

		//Destroy currently opened popups and make sure we don't open anymore.
		EventManager.OnSuppressPopup(true);
	}

	/// <summary>
	/// Returns false for every type, so every main view HUD item is hidden during the bonus.
	/// </summary>
	public override bool IsMainViewHUDItemVisible(MainViewHUDItem.Type type)
	{
		return false;
	}
		
	public override IEnumerator PrepareView()
	{
		MetaData metaData = (MetaData)GameManager.GetInstance().GetMetaData();
		// An empty FreeSpinState array means there is no free spin choice to offer.
		if(metaData.SlotsState.FreeSpinState.Length > 0)
		{
			Freespins = metaData.SlotsState.FreeSpinState[0].NumRemainingFreeSpins;
		}
		else
		{
			SkipToCreditsCollect = true;
		}

		if(metaData.SlotsState.LastSpinResult != null)
		{
			// Takes the first BOFA entry from the last spin; the else branch reads it from the
			// slots state instead.
			bofa = ((SpinResult)metaData.SlotsState.LastSpinResult).BOFA[0];
		}
		else //In case of the reconnect.
		{
			bofa = metaData.SlotsState.BOFA[0];
		}

		// Each asset load is awaited in turn, so scene, orbs and camera exist before the buttons
		// are built.
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame("BalanceOfFortunes"), "Bonus/Balance", prefab => 
			{
				scene = InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.MiddleCenter, Vector3.zero);
				bonusCamera = scene.transform.Find("BonusCamera").GetComponent<Camera>();
				// Speeds the opening camera clip up by 1.25, which the fixed waits in
				// PlayOpeningAnimation are timed against.
				bonusCamera.GetComponent<Animation>().GetComponent<Animation>()["cameraAnim02"].speed = 1.25f;
				WinDialogue = scene.transform.Find("WinDialogue").gameObject;
				viewObjects.Add(scene);

				bofAnimator = scene.transform.Find("Models/scale_doublesided_chains").gameObject.GetComponent<Animator>();
				orbs = scene.transform.Find("Models/orbs_no_animation").gameObject;

				// Rotation starts as soon as the scene exists and runs until DisableButtons stops
				// it.
				rotateOrbsRoutine = StartCoroutine(RotateOrbsOnBase());
			});

		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame("BalanceOfFortunes"), "Bonus/FreeSpinsButton", prefab =>
			{
				freeSpinsButton = InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.UpperCenter, new Vector3(-300, 306, 0));

				ScalingButton scalingButton = freeSpinsButton.GetComponent<ScalingButton>();
				scalingButton.targetObject = gameObject;
				// Both buttons start disabled and inactive; PlayOpeningAnimation turns them on
				// once the camera move is done.
				scalingButton.SetButtonEnabled(false);
				freeSpinsButton.transform.Find("FSAvailable").GetComponent<tk2dTextMesh>().text = Freespins.ToString();
				freeSpinsButton.SetActive(false);
			});	

		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame("BalanceOfFortunes"), "Bonus/CollectButton", prefab =>
			{
				collectButton = InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.UpperRight, new Vector3(300, 306, 0));

				ScalingButton scalingButton = collectButton.GetComponent<ScalingButton>();
				scalingButton.targetObject = gameObject;
				scalingButton.SetButtonEnabled(false);

				// MaxChips must be set before FakeAmount runs, because it sizes the rolling number
				// from it.
				MaxChips = bofa.MaxChips;		

				collectButton.transform.Find("Min").GetComponent<tk2dTextMesh>().text = bofa.MinChips.ToString();
				collectButton.transform.Find("Max").GetComponent<tk2dTextMesh>().text = bofa.MaxChips.ToString();
				collectButton.SetActive(false);
			});	

		// Base preparation runs only after all three prefabs have loaded.
		yield return StartCoroutine(Base_ViewController_PrepareView());
	}

	/// <summary>
	/// Logs a bonus enter event with the game name and the bonus name.
	/// </summary>
	public override IEnumerator PlayOpeningAnimation()
	{
		UniversalAnalyticsManager analyticsMgr = Singleton<UniversalAnalyticsManager>.Instance;
		CommonTrackingEvent enterBonus = ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Game_BonusEnter);
		Dictionary<string, string> analyticsParameters = new Dictionary<string, string> {
			{ "st2", GetGameName() },
			{ "st3", "BalanceOfFortune" }
		};
		analyticsMgr.LogEventWithParameters(enterBonus, analyticsParameters);

		// With free spins, the intro music is layered at 0, 4 and 6.3 seconds and the buttons
		// unlock after a 6.5 second wait.
		if(!SkipToCreditsCollect)
		{
			bonusCamera.GetComponent<Animation>().Play("cameraAnim02");
			SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GameID), SoundList.chinamystery_BalTrans1, 0.5f, 0f);
			SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GameID), SoundList.chinamystery_BalBGM_Intro, 0.5f, 4f);
			SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GameID), SoundList.chinamystery_BalBGM_Loop, 0.5f, 6.3f, true);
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
			// Waits one frame after Play, then jumps the clip to 7.5 seconds so the camera lands
			// at once at its end position.
			bonusCamera.GetComponent<Animation>().Play("cameraAnim02");
			yield return null;
			bonusCamera.GetComponent<Animation>()["cameraAnim02"].time = 7.5f;

			yield return new WaitForSeconds(2f);
			// Picks the credit prize with no player input, 2 seconds after the camera jump.
			CollectPrize();
		}
	}

	public IEnumerator RotateOrbsOnBase()
	{
		float angle = 0;
		while(true)
		{
			// Adds 15 times the frame time, about 15 degrees per second; the negative Y angle
			// turns the orbs about the vertical axis.
			angle += 15 * Time.deltaTime % 360;
			orbs.transform.rotation = Quaternion.Euler(new Vector3(0,-angle,0));
			yield return null;
		}
	}

	/// <summary>
	/// Handles the free spins choice: it locks out a second pick, fades the orbs to blue and runs
	/// the free spins sequence.
	/// </summary>
	public void PlayFreeSpins()
	{
		DisableButtons();
		StartCoroutine(LerpOrbsColor(new Color(0, 0, 1)));
		StartCoroutine(DoFreeSpinsCoreography());
	}

	/// <summary>
	/// Selects the free game side of the scale, swaps the idle glows for the selected ones, and
	/// then waits 4 seconds before calling the server.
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

		// The move back to slots happens only in the server callback and passes the current
		// SlotsState.
		DotNetMobileServer.GetInstance().ChinaMystery_BalanceOfFortune_Clear(() => 
			{
				MetaData metaData = (MetaData)GameManager.GetInstance().GetMetaData();
				EventManager.OnTransitionToGame(ConfigManager.Config.GetGameName("Chinamystery", CommonConfig.CommonGameTypes.Slots), metaData.SlotsState, ViewTransition.Type.BONUSGAME_OUT);
			});
		// Runs right after the request is sent, not after its callback.
		WinDialogue.SetActive(false);

	}

	/// <summary>
	/// Handles the credit prize choice, on a button press or when PlayOpeningAnimation picks it; it
	/// locks out a second pick and fades the orbs to red.
	/// </summary>
	public void CollectPrize()
	{
		DisableButtons();
		StartCoroutine(LerpOrbsColor(new Color(1, 0, 0)));
		StartCoroutine(CollectBalancePrize());
	}

	/// <summary>
	/// Tints the orb material toward finalColor over one second. For example, going from red
	/// (1,0,0) to blue (0,0,1), at 0.5 s the color is (0.5,0,0.5).
	/// </summary>
	IEnumerator LerpOrbsColor(Color finalColor)
	{
		Transform OrbsToColor = orbs.transform.Find("optimized_scene_mesh/orbs").transform;
		Color startingColor = OrbsToColor.GetComponent<Renderer>().material.color;
		Color updatedColor = new Color();
		float elapsedTime = 0f;
		float dt = 0f;
		float duration = 1f;

		while(elapsedTime < duration)
		{
			elapsedTime += Time.deltaTime;
			// dt can pass 1 on the last frame; Mathf.Lerp clamps it, so the color never goes past
			// the target.
			dt = (elapsedTime/duration);
			updatedColor.r = Mathf.Lerp(startingColor.r, finalColor.r, dt);
			updatedColor.g = Mathf.Lerp(startingColor.g, finalColor.g, dt);
			updatedColor.b = Mathf.Lerp(startingColor.b, finalColor.b, dt);
			OrbsToColor.GetComponent<Renderer>().material.color = updatedColor;
			yield return null;
		}
		// Sets the exact target color once the loop ends.
		OrbsToColor.GetComponent<Renderer>().material.color = finalColor;
	}

	/// <summary>
	/// Shows the credit prize selection for 4 seconds in all (3.5 s, then the sweep sound, then 0.5
	/// s) before hiding the buttons and zooming the camera.
	/// </summary>
	IEnumerator CollectBalancePrize()
	{
		bofAnimator.SetBool("cp_select", true);
		collectButton.transform.Find("PanelGlowSelected").gameObject.SetActive(true);
		scene.transform.Find("Models/scale_doublesided_chains/Ground/Body/Arm_ALL/Arm_R/Plate_R/TextR/BalanceBigLensFlareCreditPrize").gameObject.SetActive(true);
		scene.transform.Find("Models/scale_doublesided_chains/Ground/Body/Arm_ALL/Arm_L/Plate_L/TextL/ScalePlaqueGlowIdleFreeGame").gameObject.SetActive(false);
		scene.transform.Find("Models/scale_doublesided_chains/Ground/Body/Arm_ALL/Arm_R/Plate_R/TextR/ScalePlaqueGlowIdleCreditPrize").gameObject.SetActive(false);
		scene.transform.Find("Models/orbs_no_animation/Ground/Base/Base_End/OrbsGlowRed").gameObject.SetActive(true);
		yield return new WaitForSeconds(3.5f);		

		SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GameID), SoundList.chinamystery_BalSweep, 0.5f);
		yield return new WaitForSeconds(0.5f);

		HideButtons();
		bonusCamera.GetComponent<Animation>().Play("cameraZoomInLeft");
		// Without free spins, the amount comes straight from bofa and no claim is sent here;
		// otherwise Claim(false) returns the amount to show.
		if(SkipToCreditsCollect)
		{
			StartCoroutine(FinalAmountAnticipation(bofa.MoneyLeft));
		}
		else
		{
			DotNetMobileServer.GetInstance().ChinaMystery_BalanceOfFortune_Claim(false, delegate(BalanceClaimResult response)
				{
					StartCoroutine(FinalAmountAnticipation(response.MoneyLeft));
				},
				delegate
				{
				});
		}
		yield return null;
	}

	/// <summary>
	/// Shows the win dialog and the amount, logs the win, and then sends Claim(true). On the free
	/// spins path this is the second claim, after Claim(false); on the skip path it is the only
	/// one.
	/// </summary>
	IEnumerator FinalAmountAnticipation(decimal amount)
	{
		yield return new WaitForSeconds(1f);
		WinDialogue.SetActive(true);

		yield return new WaitForSeconds(0.5f);

		GameObject winAmount = WinDialogue.transform.FindChild("WinAmount").gameObject;
		winAmount.SetActive(true);
		// The "####" format rounds the decimal to a whole number with no separators, for example
		// 12345.6 gives "12346"; zero gives an empty string.
		string amountText = amount.ToString("####");
		
		UniversalAnalyticsManager analyticsMgr = Singleton<UniversalAnalyticsManager>.Instance;
		SlotsTrackingEvent roundWin = ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWin);
		Dictionary<string, string> analyticsParameters = new Dictionary<string, string> {
			{ "st2", GetGameName() },
			{ "st3", "Bonus" },
			{ "v", amountText }
		};
		analyticsMgr.LogEventWithParameters(roundWin, analyticsParameters);

		// On the skip path the amount appears at once; otherwise FakeAmount rolls digits before it
		// settles.
		if(SkipToCreditsCollect)
		{
			winAmount.GetComponent<tk2dTextMesh>().text = amountText;
			yield return new WaitForSeconds(2f);
		}
		else
		{
			yield return StartCoroutine(FakeAmount(winAmount.GetComponent<tk2dTextMesh>(), amountText));
			yield return new WaitForSeconds(2f);
		}

		DotNetMobileServer.GetInstance().ChinaMystery_BalanceOfFortune_Claim(true, delegate(BalanceClaimResult response)
		{
			//Since the balance does not work like other bonus games, we need to manually trigger the DTO event(s).
			TriggerCommonDtoEvents.TriggerAllEvents(response.Common);
			MetaData metaData = (MetaData)GameManager.GetInstance().GetMetaData();
			DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State slotsState = (DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State) metaData.GetState("SlotsState");
			((DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaMysterySlotsModels.State)slotsState).ClearFreeSpinState();
			StartCoroutine(ExitBonusGame());
		},
		delegate
		{
		});
	}

	/// <summary>
	/// Refreshes the chip display and waits 5 seconds before leaving.
	/// </summary>
	IEnumerator ExitBonusGame()
	{
		EventManager.OnUpdateChipDisplay(true, true);
		yield return new WaitForSeconds(5f);
		// Passes null as the state here, unlike the free spins exit, which passes SlotsState.
		EventManager.OnTransitionToGame(ConfigManager.Config.GetGameName("Chinamystery", CommonConfig.CommonGameTypes.Slots), 
			null, ViewTransition.Type.BONUSGAME_OUT);
		WinDialogue.SetActive(false);
	}

	/// <summary>
	/// Run at the start of both choices: it stops orb rotation and the looping music, plays the
	/// pick sounds, and disables both buttons and their idle glows.
	/// </summary>
	void DisableButtons()
	{
		if(rotateOrbsRoutine != null)
		{
			StopCoroutine(rotateOrbsRoutine);
		}
		SoundManager.GetInstance().StopLoopingSoundEffect(SoundList.chinamystery_BalBGM_Loop);
		SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GameID), SoundList.chinamystery_BalButton, 0.5f);
		SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GameID), SoundList.chinamystery_BalPickFeat, 0.5f, 1f);

		collectButton.GetComponent<ScalingButton>().SetButtonEnabled(false);
		collectButton.transform.Find("PanelGlowIdle").gameObject.SetActive(false);

		freeSpinsButton.GetComponent<ScalingButton>().SetButtonEnabled(false);
		freeSpinsButton.transform.Find("PanelGlowIdle").gameObject.SetActive(false);
	}

	/// <summary>
	/// Hides both buttons completely, where DisableButtons only makes them unclickable.
	/// </summary>
	public void HideButtons()
	{
		collectButton.SetActive(false);
		freeSpinsButton.SetActive(false);
	}

	/// <summary>
	/// Shows amountText one digit at a time from the right, while the unrevealed digits on the left
	/// flicker at random every 0.04 seconds.
	/// </summary>
	IEnumerator FakeAmount(tk2dTextMesh text, string amountText)
	{
		SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GameID), SoundList.chinamystery_BalSnareRoll, 0.5f, 0f, true);

		// The display is always as wide as MaxChips; for example, MaxChips 50000 gives 5 digits.
		int maxChars = MaxChips.ToString().Length;
		char[] charValues = MaxChips.ToString().ToCharArray();
		// The first digit shows after 2 seconds; steps 1 and 2 then wait 1 second, and steps from
		// 3 on wait 2.3 seconds.
		float startTime = Time.time, step = 2,lastStep = startTime, fakeStep = 0.04f, lastFakeStep = startTime;
		int stepsTaken = 0;
		float currentTime = startTime;
		int charsToSet = maxChars;

		//Since the actual number does not have the same number of digits as the max chips, we have to cut off the string as we go.
		while(stepsTaken < maxChars)
		{
			float delta = currentTime - lastStep;
			if(delta > step) //The step defines how long it takes for a single digit to pop in. Think of each step as a digit.
			{
				step = 1f;
				lastStep = currentTime;
				stepsTaken += 1;
				--charsToSet;

				// When the width is larger than amountText, the extra left positions are filled
				// with '0'. For example, with 50000 and "1200", steps 1 to 4 set "0","0","2","1"
				// from the right, step 5 sets '0' and the result is "01200".
				if(stepsTaken > amountText.Length)
				{
					charValues[maxChars-stepsTaken] = '0';
				}
				else
				{
					charValues[maxChars-stepsTaken] = amountText[amountText.Length - stepsTaken];
				}

				// The last step plays its own hit sound and ends the loop at once.
				if(stepsTaken == maxChars)
				{
					SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GameID), "audio/chinamystery_BalHit6", 0.5f);
					SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GameID), SoundList.chinamystery_BalExplosionSingle, 0.5f, 0f);
					SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GameID), SoundList.chinamystery_BalImpactSingle, 0.5f, 0f);
					break;
				}
				else if(stepsTaken < 6)
				{
					// Steps 1 to 5 play the numbered hit sound; from step 3 on, each step also
					// plays the crescendo and sweep sounds.
					SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GameID), "audio/chinamystery_BalHit" + stepsTaken, 0.5f);

					if(stepsTaken == 3)
					{
						step = 2.3f;
						SoundManager.GetInstance().StopLoopingSoundEffect(SoundList.chinamystery_BalSnareRoll);
						SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GameID), SoundList.chinamystery_BalSnareCrescendo, 0.5f, 0f);
						SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GameID), SoundList.chinamystery_BalSweep, 0.5f, 0f);

					}
					else if(stepsTaken > 3)
					{
						step = 2.3f;
						SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GameID), SoundList.chinamystery_BalExplosionSingleShort, 0.5f,0f);
						SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GameID), SoundList.chinamystery_BalSnareCrescendo, 0.5f, 0f);
						SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GameID), SoundList.chinamystery_BalSweep, 0.5f, 0f);
					}
				}
				else
				{
					step = 2.3f;
					SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GameID), "audio/chinamystery_BalHit5", 0.5f, 0f);
					SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GameID), SoundList.chinamystery_BalExplosionSingleShort, 0.5f, 0f);
					SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GameID), SoundList.chinamystery_BalSnareCrescendo, 0.5f, 0f);
					SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GameID), SoundList.chinamystery_BalSweep, 0.5f, 0f);
				}
			}

			if(currentTime - lastFakeStep > fakeStep)
			{
				for(int i =0; i < charsToSet;++i)
				{
					// Only indices before charsToSet are randomized, so digits already revealed
					// stay fixed; Random.Range with ints excludes 9, so digits are 0 to 8.
					charValues[i] = Random.Range(0, 9).ToString()[0];
				}
				text.text = new string(charValues);
				lastFakeStep = currentTime;
			}
			yield return null;
			currentTime = Time.time;
		}
		// Writes the final digits, because the loop can break before the flicker update runs
		// again.
		text.text = new string(charValues);
	}

    /// <summary>
    /// Game name sent as the "st2" analytics value; subclasses can override it.
    /// </summary>
    protected virtual string GetGameName()
    {
        return "ChinaMystery";
    }
}
