/*
 * Runs the Balance of Fortune bonus, where the player picks free spins or a credit prize on a
 * scale scene. PrepareView reads the offer and remaining free spins from the game metadata, then
 * loads the scene and two buttons that stay hidden and disabled. PlayOpeningAnimation reveals the
 * buttons, or collects the prize at once when no free spin state exists. Free spins clear the
 * bonus on the server and return to the slot game. The credit path claims the amount, rolls digits
 * toward it, claims again and exits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.MayanChiefBonusModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.MayanChiefGameModels;
using DorveRo.Analytics;

public class MayanChiefBalanceSubView : SubViewController 
{
	public GameObject scene;
	public Camera bonusCamera;
	public GameObject freeSpinsButton;
	public GameObject collectButton;
	public GameObject WinDialogue;
	
	private GameObject orbs;
	private Animator bofAnimator;
	/// <summary>
	/// Copied from bofa when the collect button loads; FakeAmount uses its digit count as the width
	/// of the rolling number.
	/// </summary>
	private long MaxChips;	
	private int Freespins;
	/// <summary>
	/// Set when the metadata holds no free spin state; it skips the pick, plays a shortened intro
	/// and takes the prize from bofa.MoneyLeft instead of asking the server.
	/// </summary>
	private bool SkipToCreditsCollect = false;
	private DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.MayanChiefSlotsModels.BalanceOfFortuneAvailable bofa;
	private Coroutine rotateOrbsRoutine;

	/// <summary>
	/// All three prefabs in PrepareView come from the BalanceOfFortunes bundle listed here.
	/// </summary>
	public override List<string> GetBundleDependencies()
	{
		var bundleDependencies = base.GetBundleDependencies();
		bundleDependencies.AddRange(new List<string>()
		{
			"main",
			ConfigManager.Config.GetBundleForGame ("MayanChief"),
			ConfigManager.Config.GetBundleForGame ("BalanceOfFortunes")
		});
		return bundleDependencies;
	}
	
	public override void OnViewWillAppear()
	{
		EventManager.OnLockView(true);
		EventManager.OnSuppressPopup(true);
	}
	
	/// <summary>
	/// Returns false for every type, so no main view HUD item shows during the bonus.
	/// </summary>
	public override bool IsMainViewHUDItemVisible(MainViewHUDItem.Type type)
	{
		return false;
	}
	
	public override IEnumerator PrepareView()
	{		
		MetaData meta = (MetaData)GameManager.GetInstance().GetMetaData();	
		// Only the first free spin state entry is read; its remaining count is written on the free
		// spins button.
		if(meta.SlotsState.FreeSpinState.Length > 0)
		{
			Freespins = meta.SlotsState.FreeSpinState[0].NumRemainingFreeSpins;
		}
		else
		{
			SkipToCreditsCollect = true;
		}
		
		if(meta.SlotsState.LastSpinResult != null) //coming from Slot gameplay
		{
			// Only the first offer is used on either path.
			bofa = ((DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.MayanChiefSlotsModels.SpinResult)meta.SlotsState.LastSpinResult).BOFA[0];
		}
		else //Coming from MysteryGift
		{
			bofa = meta.SlotsState.BOFA[0]; 
		}
		
							
		// Each yield waits for its load to finish, and the collect button callback reads bofa, so
		// bofa must be set above before these loads.
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame ("BalanceOfFortunes"), "Bonus/Balance",(prefab) => {
				
				scene = InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.MiddleCenter, Vector3.zero);
				bonusCamera = scene.transform.Find("BonusCamera").GetComponent<Camera>();	
				bonusCamera.GetComponent<Animation>().GetComponent<Animation>()["cameraAnim02"].speed = 1.25f;
				WinDialogue = scene.transform.Find("WinDialogue").gameObject;
				viewObjects.Add(scene);	
				bofAnimator =  scene.transform.Find("Models/scale_doublesided_chains").gameObject.GetComponent<Animator>();			
				orbs = scene.transform.Find("Models/orbs_no_animation").gameObject;
				// The orbs spin until DisableButtons stops this coroutine when a pick is made.
				rotateOrbsRoutine = StartCoroutine(RotateOrbsOnBase());						
		});
		
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame("BalanceOfFortunes"), "Bonus/FreeSpinsButton",(prefab) => {
			
				freeSpinsButton = InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.UpperLeft, new Vector3(-300.0f, 306.0f, 0.0f));	
				ScalingButton btn = freeSpinsButton.GetComponent<ScalingButton>();
	            btn.targetObject = this.gameObject;
	            btn.SetButtonEnabled(false);	
			
				freeSpinsButton.transform.Find("FSAvailable").GetComponent<tk2dTextMesh>().text = Freespins.ToString();
				
				// Both buttons stay hidden and disabled until PlayOpeningAnimation finishes the
				// intro.
				freeSpinsButton.SetActive(false);
			});
		
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame("BalanceOfFortunes"), "Bonus/CollectButton",(prefab) => {
			
				collectButton = InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.UpperRight, new Vector3(300.0f, 306.0f, 0.0f));
				
	            ScalingButton btn = collectButton.GetComponent<ScalingButton>();
	            btn.targetObject = this.gameObject;
	            btn.SetButtonEnabled(false);
			
				MaxChips = bofa.MaxChips;
				collectButton.transform.Find("Min").GetComponent<tk2dTextMesh>().text = bofa.MinChips.ToString();
				collectButton.transform.Find("Max").GetComponent<tk2dTextMesh>().text = bofa.MaxChips.ToString();
			
				collectButton.SetActive(false);
			});
		
		yield return StartCoroutine (Base_ViewController_PrepareView());
	}

	public override IEnumerator PlayOpeningAnimation()
	{		
		((UniversalAnalyticsManager)Singleton<UniversalAnalyticsManager>.Instance).LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Game_BonusEnter), new Dictionary<string, string>() {{ "st2", GetGameName() }, { "st3", "BalanceOfFortune" }}, null);
		
		// Normal path: the intro sounds start at 0, 4 and 6.3 seconds, the last one looping; after
		// 6.5 seconds both buttons are shown, enabled and given their idle glow.
		if(!SkipToCreditsCollect)
		{
			bonusCamera.GetComponent<Animation>().Play("cameraAnim02");
			SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalTrans1, 0.5f, 0f, false, true, null, null);			
			SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalBGM_Intro, 0.5f, 4f, false, true, null, null);		
			SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalBGM_Loop, 0.5f, 6.3f, true, true, null, null);	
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
			// Skip path: the camera animation starts, jumps to 7.5 seconds one frame later so only
			// its tail plays, and the prize is collected two seconds after that with no player
			// input.
			bonusCamera.GetComponent<Animation>().Play("cameraAnim02");
			yield return null;
			bonusCamera.GetComponent<Animation>()["cameraAnim02"].time = 7.5f;
			yield return new WaitForSeconds(2.0f);
			CollectPrize();
		}
	}
	
	public IEnumerator RotateOrbsOnBase()
	{
		// The angle grows by 15 degrees per second of frame time and is applied as a negative Y
		// rotation.
		float angle = 0.0f;		
		while (true)
        {			
			angle += (10.0f * 1.5f)*Time.deltaTime % 360.0f;			
			orbs.transform.rotation = Quaternion.Euler(new Vector3(0.0f,-angle,0.0f));
			yield return null;
        }
	}
	
	/// <summary>
	/// PlayFreeSpins and CollectPrize are the two pick handlers. Each first calls DisableButtons to
	/// stop the orb spin and loop music and disable both buttons. It then tints the orbs blue or
	/// red while its choreography runs.
	/// </summary>
	public void PlayFreeSpins()
	{
		DisableButtons();
		StartCoroutine(LerpOrbsColor(new Color(0.0f,0.0f,1.0f)));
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
		
		// After 4 seconds the bonus is cleared on the server. Only the success callback returns to
		// the slot game, passing the current slots state. WinDialogue is hidden as soon as the
		// request is sent, not when it completes.
		yield return new WaitForSeconds(4.0f);
		DotNetMobileServer.GetInstance().MayanChief_BalanceOfFortune_Clear(()=>{			
			MetaData meta = (MetaData)GameManager.GetInstance().GetMetaData();	
			EventManager.OnTransitionToGame(ConfigManager.Config.GetGameName("MayanChief", CommonConfig.CommonGameTypes.Slots), meta.SlotsState, ViewTransition.Type.BONUSGAME_OUT, false);
		});
		
		WinDialogue.SetActive(false);
	}
	
	public void CollectPrize()
	{
		DisableButtons();
		StartCoroutine(LerpOrbsColor(new Color(1.0f,0.0f,0.0f)));
		StartCoroutine(CollectBalancePrize());
	}
	
	/// <summary>
	/// Blends the orb material colour from its current value to finalColor over one second; dt =
	/// elapsed / 1, so at 0.5 seconds each channel is halfway, and the final assignment sets the
	/// exact target after dt passes 1.
	/// </summary>
	private IEnumerator LerpOrbsColor(Color finalColor)
	{
		Transform OrbsToColor = orbs.transform.Find("optimized_scene_mesh/orbs").transform;
		
		var startingColor = OrbsToColor.GetComponent<Renderer>().material.color;
		
		Color updatedColor = new Color();
        
		float elapsedTime = 0.0f;
		float dt = 0.0f;
	
        float duration = 1.0f;
		
        while (elapsedTime < duration)
        {
            elapsedTime += Time.deltaTime;
            dt = elapsedTime / duration;
			
			updatedColor.r =  Mathf.Lerp(startingColor.r, finalColor.r, dt);
            updatedColor.g =  Mathf.Lerp(startingColor.g, finalColor.g, dt);
            updatedColor.b =  Mathf.Lerp(startingColor.b, finalColor.b, dt);
			
            OrbsToColor.GetComponent<Renderer>().material.color = updatedColor;
			
            yield return null;
        }    
		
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
		
		// The sweep sound plays at 3.5 seconds, and the buttons hide and the camera zooms at 4
		// seconds.
		yield return new WaitForSeconds(3.5f);	
		
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalSweep, 0.5f, 0f, false, true, null, null);
		
		yield return new WaitForSeconds(0.5f);
		
		HideButtons();
		bonusCamera.GetComponent<Animation>().Play("cameraZoomInLeft");
		
		// The normal path requests the amount with a claim call passing false; the skip path uses
		// bofa.MoneyLeft without a request. The failure callback is empty, so nothing further
		// starts if the request fails.
		if(!SkipToCreditsCollect)
		{
			DotNetMobileServer.GetInstance().MayanChief_BalanceOfFortune_Claim(false, (BalanceClaimResult response) => {			
				StartCoroutine(FinalAmountAnticipation(response.MoneyLeft));
			}, () => {				
			});
		}		
		else
		{
			StartCoroutine(FinalAmountAnticipation(bofa.MoneyLeft));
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
		// "####" rounds to a whole number with no separators, so 1234.6 becomes "1235", and zero
		// becomes an empty string; this text is logged, shown and passed to FakeAmount.
		string amountText = amount.ToString("####");

		((UniversalAnalyticsManager)Singleton<UniversalAnalyticsManager>.Instance).LogEventWithParameters(ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWin), new Dictionary<string, string>() {{ "st2", GetGameName() }, { "st3", "Bonus" }, { "v", amountText }}, null);
		
		// The skip path shows the amount at once; the normal path rolls the digits first.
		if(SkipToCreditsCollect)
		{	
			winAmount.GetComponent<tk2dTextMesh>().text = amountText;
			yield return new WaitForSeconds(2.0f);
		}
		else
		{
			yield return (StartCoroutine(FakeAmount(winAmount.GetComponent<tk2dTextMesh>(), amountText)));
			yield return new WaitForSeconds(2.0f);
		}
		// A second claim call, passing true, runs only after the amount is shown. On success it
		// fires the common events, clears the free spin state and exits the bonus.
		DotNetMobileServer.GetInstance().MayanChief_BalanceOfFortune_Claim(true, (BalanceClaimResult response) => {			
			TriggerCommonDtoEvents.TriggerAllEvents(response.Common);	

			MetaData meta = (MetaData)GameManager.GetInstance().GetMetaData();				
			var state = (DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.MayanChiefSlotsModels.State)(DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State) meta.GetState ("SlotsState");
			state.ClearFreeSpinState(); //Clear FreeSpins after bonus  

			StartCoroutine(ExitBonusGame());
		}, () => {
		});			
	}
	
	private IEnumerator ExitBonusGame()
	{
		// Refreshes the chip display and waits 5 seconds. It then returns to the slot game with a
		// null state, unlike the free spins path, which passes the current slots state.
		EventManager.OnUpdateChipDisplay(true, true);
        yield return new WaitForSeconds(5.0f);
		EventManager.OnTransitionToGame(ConfigManager.Config.GetGameName("MayanChief", CommonConfig.CommonGameTypes.Slots), null, ViewTransition.Type.BONUSGAME_OUT, false);
		
		WinDialogue.SetActive(false);
	}
	
	private void DisableButtons()
	{		        
		// The null check lets a repeat call skip stopping the orb rotation.
		if (rotateOrbsRoutine != null)
		{
			StopCoroutine(rotateOrbsRoutine);
			rotateOrbsRoutine = null;
		}
		
		SoundManager.GetInstance().StopLoopingSoundEffect(SoundList.garvetra_BalBGM_Loop);
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalButton, 0.5f, 0f, false, true, null, null);
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalPickFeat, 0.5f, 1f, false, true, null, null);
				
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
	 /// Locks the digits of amountText from right to left into a string as wide as MaxChips, while
	 /// the unlocked left positions re-randomize every 0.04 seconds, with a sound on each lock.
	 /// </summary>
	 private IEnumerator FakeAmount(tk2dTextMesh text, string amountText)
	{
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalSnareRoll, 0.5f, 0f, true, true, null, null);
		
		int maxChars = MaxChips.ToString().Length;
		char[] charValues = MaxChips.ToString().ToCharArray();
		
		float startTime = Time.time;
        float step = 2.0f; //Time step in seconds for each fake number to arrive
        float lastStep = startTime;
		
		float fakeStep = 0.04f; //Time step in seconds for each digit to be randomized
		float lastFakeStep = startTime;
		
		int stepsTaken = 0;
		float currentTime = startTime;
		
		int charsToSet = maxChars;
		
		while (stepsTaken < maxChars)
		{
			float timeElapsed = currentTime - lastStep;
			
			// Locks come after more than 2 seconds, then after 1 second each for the next two,
			// then every 2.3 seconds from the third lock on.
			if (timeElapsed > step)
			{
				step = 1f;
				lastStep = currentTime;
				
				stepsTaken++;
				charsToSet = charsToSet - 1;
				
				// Example: MaxChips 50000 and amountText "1200" lock positions 4 to 1 as '0', '0',
				// '2', '1'; the fifth step exceeds the text length, so position 0 gets '0' and
				// "01200" shows. Longer amounts keep only their rightmost digits.
				if(stepsTaken > amountText.Length)
				{
					charValues[maxChars - stepsTaken] = '0';	
				}
				else
				{
					charValues[maxChars - stepsTaken] = amountText[amountText.Length - stepsTaken];
				}
				
				
				
				// The last lock plays the hit, explosion and impact sounds and leaves the loop.
				if(stepsTaken == maxChars)
				{					
					SoundManager.GetInstance().PlaySoundEffect("main", "audio/garvetra_BalHit6", 0.5f, 0f, false, true, null, null);
					SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalExplosionSingle, 0.5f, 0f, false, true, null, null);
					SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalImpactSingle, 0.5f, 0f, false, true, null, null);
					break;
				}
				else
				{
					// Locks one to five play the hit sound with their own number, and later locks
					// reuse BalHit5; the third lock swaps the looping snare roll for a crescendo.
					if(stepsTaken < 6)
					{						
						SoundManager.GetInstance().PlaySoundEffect("main", "audio/garvetra_BalHit"+stepsTaken, 0.5f, 0f, false, true, null, null);
							
						if(stepsTaken == 3)
						{
							step = 2.3f;
							SoundManager.GetInstance().StopLoopingSoundEffect(SoundList.garvetra_BalSnareRoll);
							SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalSnareCrescendo, 0.5f, 0f, false, true, null, null);
							SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalSweep, 0.5f, 0f, false, true, null, null);	
						}
						else if(stepsTaken > 3)
						{
							step = 2.3f;
							SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalExplosionSingleShort, 0.5f, 0f, false, true, null, null);
							SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalSnareCrescendo, 0.5f, 0f, false, true, null, null);
							SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalSweep, 0.5f, 0f, false, true, null, null);	
						}						
					}
					else
					{
						step = 2.3f;
						
						SoundManager.GetInstance().PlaySoundEffect("main", "audio/garvetra_BalHit5", 0.5f, 0f, false, true, null, null);
						SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalExplosionSingleShort, 0.5f, 0f, false, true, null, null);
						SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalSnareCrescendo, 0.5f, 0f, false, true, null, null);
						SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalSweep, 0.5f, 0f, false, true, null, null);						
					}
				}
			}
			
			// Only the leftmost charsToSet positions are re-randomized, so the locked digits on
			// the right stay fixed.
			if (currentTime - lastFakeStep > fakeStep)
			{
				for(int i = 0; i < charsToSet; i++)
				{
					charValues[i] = UnityEngine.Random.Range(0, 9).ToString()[0];
				}
				
				text.text = new string(charValues);
				
				lastFakeStep = currentTime;
			}
			
			yield return null;
            currentTime = Time.time;
		}
		
		// The break skips the loop's own text update, so this line shows the fully locked digits.
		text.text = new string (charValues);
	}
	
	/// <summary>
	/// This name is sent as st2 in both analytics events.
	/// </summary>
	protected virtual string GetGameName()
	{
		return "MayanChief";
	}
}
