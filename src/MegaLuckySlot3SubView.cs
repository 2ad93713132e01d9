/*
 * Builds and runs a three-reel slot subview. PrepareView loads the machine background into mpf,
 * adds a MegaLuckySlot3SpinController, builds the reels, the sidebars and the crank spin button,
 * then reports completion. PlayOpeningAnimation scales the machine in, drops the reels, starts the
 * controller's intro and enables the crank. During play the controller calls back into StopSpin,
 * OnSpinComplete and AllCelebrations, which stop reels one after another, play win sounds and pass
 * payouts to the effects managers. The spin cost is held in ticketSpinRequirement; it starts at
 * 100, the server state callback replaces it, and the glow checks and HasTokensToSpin read it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DorveRo.Network;
using DorveRo.Analytics;

public class MegaLuckySlot3SubView : SubViewController
{
	#region Constants
	private const float OPENING_ANIMATION_DELAY = 0.25f;
	/// <summary>
	/// Sizes slotReels and the build loop through NumReels; AvailableSymbolsPerReel needs at least
	/// this many rows.
	/// </summary>
	private const int NUMBER_OF_REELS = 3;
	private const int SYMBOLS_PER_REEL = 13;
	/// <summary>
	/// Given to every reel through SymbolHeight() when CreateReel runs.
	/// </summary>
	private const float SYMBOL_HEIGHT = 328f;
	#endregion

	#region Variables
	[HideInInspector]
	public GameObject mpf;

	[HideInInspector]
	public GameObject HelpButton;

	[HideInInspector]
	public GameObject Celebration01;

	[HideInInspector]
	public GameObject Celebration02;

	[HideInInspector]
	public Animator SymbolsHighlight;

	[HideInInspector]
	public MegaLuckySlot3Reel[] slotReels;

	[HideInInspector]
	public FxCoroutainer coroutainer;

	protected float gameViewXOffset = 0;
	/// <summary>
	/// Stays 100 unless UpdateTicketRequirement receives a non-null server state.
	/// </summary>
	protected int ticketSpinRequirement = 100;	
	protected GameSidebarController sidebarController;
	protected MetaSidebarController metaSideBarController;
	protected string[][] AvailableSymbolsPerReel;
	protected int reelSpacing = 0;
	protected int reelsXOffset = 0;
	protected MegaLuckySlot3SpinController SpinController;
	/// <summary>
	/// The same list instance goes to every reel's CreateReel, so all three reels share one symbol
	/// order.
	/// </summary>
	protected List<string> symbolsAtIndexPosition = new List<string>(new string[]{"CHIPS", "CHIPSTACK", "XP", "XPSTACK", "TICKET", "TICKETSTACK"});

	[HideInInspector]
	public SpinButton spinButton;	
	#endregion
	
	#region Overridden Methods
	/// <summary>
	/// Gets the bundle string that this subview needs to load
	/// </summary>
	/// <returns>The bundle dependencies.</returns>
	public override List<string> GetBundleDependencies()
	{
		// "main" is the bundle PlayOpeningAnimation plays the reels-down sound from; the second
		// entry is the game's own bundle.
		List<string> bundleDependencies = base.GetBundleDependencies();
		bundleDependencies.AddRange(new List<string> { "main", ConfigManager.Config.GetBundleForGame("MegaLuckyMachine2")});
		return bundleDependencies;
	}

	protected virtual void SetupAvailableSymbolsPerReel()
	{
		// One row per reel, read as AvailableSymbolsPerReel[reelIndex] in BuildSlotReels. With
		// fewer rows than reels, that lookup throws for the missing index.
		this.AvailableSymbolsPerReel = new string[][]
		{
			new string[]{"CHIPS", "CHIPSTACK", "XP", "XPSTACK", "TICKET", "TICKETSTACK"}, 
			new string[]{"CHIPS", "CHIPSTACK", "XP", "XPSTACK", "TICKET", "TICKETSTACK"}, 
			new string[]{"CHIPS", "CHIPSTACK", "XP", "XPSTACK", "TICKET", "TICKETSTACK"}, 
		};
	}

	public string GameName()
	{
		return "MegaLuckyMachine2";
	}

	protected int NumReels()
	{
		return NUMBER_OF_REELS;
	}

	public float SymbolHeight()
	{
		return SYMBOL_HEIGHT;
	}

	public void OnSpinStart()
	{

	}

	/// <summary>
	/// WinType 1 plays a small win and 2 plays a large win; any other value plays nothing. The glow
	/// check runs after every spin, whatever the win type. With a balance of 80 and a cost of 100,
	/// the crank's PawGlow and Rays are turned off. Nothing in this method turns them back on.
	/// </summary>
	public void OnSpinComplete(int WinType)
	{
		if(WinType == 1)
		{
			RandomSmallWinSound();
		}
		else if (WinType == 2)
		{
			RandomLargeWinSound();
		}

		if (PlayerProgressManager.GetInstance().tokenBalance < GetSpinCost())
		{
			this.spinButton.transform.Find("Crank/PawGlow").gameObject.SetActive(false);
			this.spinButton.transform.Find("Crank/Rays").gameObject.SetActive(false);
		}
	}

	private void RandomLargeWinSound()
	{
		// Shows the large-win celebration object and plays the highlight animator's "Active" state
		// before the sound.
		Celebration02.SetActive(true);
		this.SymbolsHighlight.Play("Active");
		System.Random rnd2 = new System.Random();
		// Next(0, 4) gives 0 to 3, picking one of four sound entries that must sit consecutively
		// in SoundList from Garvetra_MLM_Award_Large01.
		int rand2 = rnd2.Next(0, 4);
		SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GameID), SoundList.Garvetra_MLM_Award_Large01 + rand2, 0.5f);
		Debug.Log(rand2);
	}

	private void RandomSmallWinSound()
	{
		Celebration01.SetActive(true);
		this.SymbolsHighlight.Play("Active");
		System.Random rnd2 = new System.Random();
		// Picks one of four consecutive entries starting at Garvetra_MLM_Award_Small01, in the
		// same way as the large-win sound.
		int rand2 = rnd2.Next(0, 4);
		SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GameID), SoundList.Garvetra_MLM_Award_Small01 + rand2, 0.5f);
		Debug.Log(rand2);
	}

	public override IEnumerator PrepareView()
	{
		// With spacing 300 and offset -300, BuildSlotReels places the reels at x = -300, 0 and
		// 300.
		reelSpacing = 300;
		reelsXOffset = -300;
		SoundManager.GetInstance().SwitchMusic(ConfigManager.Config.GetBundleForGame(GameID), SoundList.Garvetra_MLM2_MusicLoop, 1f, 0f, 0f, true);
		SetupAvailableSymbolsPerReel();
		yield return StartCoroutine(BuildMPF());
		// The controller has to exist before BuildGameView, because BuildGameView calls Initialize
		// on it first.
		SpinController = this.gameObject.AddComponent<MegaLuckySlot3SpinController>();
		yield return StartCoroutine(BuildGameView(this.mpf.transform, reelsXOffset, 150, reelSpacing));
		yield return StartCoroutine(CreateSpinButton(ConfigManager.Config.GetBundleForGame(GameID), "Prefabs/Slots/MPF/crankPrefab"));
		// Runs only after the background, reels and crank coroutines have each finished.
		InitializationHasCompleted();
	}

	public override void OnViewWillAppear()
	{

	}

	public override IEnumerator PlayOpeningAnimation()
	{
		// Started without waiting, so the scale-up and the fade run alongside the reel drop below.
		StartCoroutine(AnimateMPFToProperScale(this.transform.Find("ViewAnchors/MiddleCenter").gameObject));
		yield return new WaitForSeconds(OPENING_ANIMATION_DELAY);
		yield return null;
		// SkipIntro(0f) is called on each reel in turn, 0.1 s apart, so three reels take 0.3 s to
		// start.
		foreach (MegaLuckySlot3Reel sr in slotReels)
		{
			sr.SkipIntro(0f);
			yield return new WaitForSeconds(0.1f);
		}
		// The tuned 2-second span is split 60/40 around the reels-down sound.
		yield return new WaitForSeconds(ConfigManager.Config.MasterAnimationTuner(2.0f) * 0.6f);

		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_reels_down_transition, 0.9f, 0f);
		yield return new WaitForSeconds(ConfigManager.Config.MasterAnimationTuner(2.0f) * 0.4f);
		// The controller's intro is not awaited; only a fixed 0.5 s passes before analytics and
		// the HUD items.
		StartCoroutine(this.SpinController.PlayOpeningAnimation());		
		yield return new WaitForSeconds(0.5f);
		string subView = GetSubviewName();
		UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Game_Loaded), new Dictionary<string, string>() {{"st2", subView}}, null);
		StartCoroutine(ShowSubViewHUDItems());

		// This is to set up the view for a brand new player, automatically show the MLM help menu once and then set a bool to never do it again 
		if(PlayerProgressManagerBase.GetInstance().tokenBalance == 0)
		{
			// This branch never sets the flag, so a zero-balance player sees the paytable on every
			// visit. The first visit with tokens still shows it once more.
			ShowPaytable();
		}
		else
		{
			if (PlayerPrefs.GetInt("MegaLuckyFirstVisit", 0) == 0 )
			{				
				UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.MegaLucky_TutorialStep), new Dictionary<string, string>() {{"st2", subView}}, null);
				ShowPaytable();
				PlayerPrefs.SetInt("MegaLuckyFirstVisit", 1);
			}
		}

		// CreateSpinButton left the crank disabled, so this is where spinning becomes possible.
		spinButton.SetButtonEnabled(true);
		if (PlayerProgressManager.GetInstance().tokenBalance < GetSpinCost())
		{
			this.spinButton.transform.Find("Crank/PawGlow").gameObject.SetActive(false);
			this.spinButton.transform.Find("Crank/Rays").gameObject.SetActive(false);
		}

		// The base opening animation runs last, after the crank state is settled.
		yield return StartCoroutine(Base_SubViewController_PlayOpeningAnimation());
	}

	protected IEnumerator AnimateMPFToProperScale(GameObject mpfGO)
	{
		// Grows the anchor from the 0.8 set in SetInitialMPFScale to 1 over the tuned 4.5 s, with
		// cubic ease-out.
		mpfGO.transform.scaleTo(ConfigManager.Config.MasterAnimationTuner(4.5f), 1, false).easeType = GoEaseType.CubicOut;
		
		float time = 0;
		// Runs for about 10 seconds of frames. Each frame moves the Fade sprite toward transparent
		// black by time/50, which is about 0.02 at 1 s and 0.2 at 10 s.
		while(time <= 10)
		{
			time += Time.deltaTime;
			this.mpf.transform.Find("Fade").GetComponent<tk2dSprite>().color = Color.Lerp(this.mpf.transform.Find("Fade").GetComponent<tk2dSprite>().color, new Color(0,0,0,0), time/50);
			yield return null;
		}
		yield return null;
	}
	
	protected IEnumerator coAnimateReelsIntoPlace()
	{

		yield return null;
		foreach (MegaLuckySlot3Reel sr in slotReels)
		{
			// Same staggered drop as in PlayOpeningAnimation, but it passes 313 to SkipIntro
			// instead of 0.
			sr.SkipIntro(313f);
			yield return new WaitForSeconds(0.1f);
		}
	}
	
	public void ShowPaytable()
	{
		DialogManager.GetInstance().ShowDialogInAssetBundle(ConfigManager.Config.GetBundleForGame(GameID),  "prefabs/Paytable/MlmHelpDialog",
		(dialog) =>
		{
			// The cast yields null when the loaded dialog is not a MegaLuckyHelpDialog, and then
			// no cost is set.
			MegaLuckyHelpDialog helpDialog = dialog as MegaLuckyHelpDialog;
			if(helpDialog)
				helpDialog.SetTicketCost(100);
		});
	}

	public override IEnumerator PlayClosingAnimation()
	{
		// Each FX group is stopped and awaited in turn. Only then are the coroutainer's remaining
		// coroutines stopped, and sound is cut after the base closing animation.
		yield return coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("WinCelebrations"));
		yield return coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("ReelsFX"));
		coroutainer.StopAllCoroutines();		
		yield return null;		
		yield return Base_SubViewController_PlayClosingAnimation();
		SoundManager.GetInstance().StopAllLoopingSoundEffects();
		SoundManager.GetInstance().StopMusic();
	}
	#endregion
	
	#region Protected Methods
	protected IEnumerator BuildMPF()
	{
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame(GameID), "prefabs/Slots/MPF/MegaLuckySlotSlotsBG", (prefab) =>
		{
			// Every field here is assigned inside the load callback, so they stay unset until the
			// asset has arrived.
			this.mpf = InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.MiddleCenter, new Vector3(6f, -85f, -50f)) ;
			// Scales the MiddleCenter anchor, not mpf itself, to 0.8; AnimateMPFToProperScale
			// later grows that same anchor to 1.
			SetInitialMPFScale(this.transform.Find("ViewAnchors/MiddleCenter").gameObject);
			this.viewObjects.Add(this.mpf);
			Celebration01 = this.mpf.transform.Find("Celebrate/MegaLuckyCelebration01").gameObject;
			Celebration02 = this.mpf.transform.Find("Celebrate/MegaLuckyCelebration02").gameObject;
			SymbolsHighlight = this.mpf.transform.Find("Celebrate/SymbolsHighlight").GetComponent<Animator>();
			// The FX coroutine runner sits on mpf, and KillPaylineCycle and PlayClosingAnimation
			// both use it.
			this.coroutainer = this.mpf.AddComponent<FxCoroutainer>();
		});
	}

	protected void SetInitialMPFScale(GameObject mpfGO)
	{
		mpfGO.transform.localScale = Vector3.one * 0.8f;
	}

	protected IEnumerator BuildGameView(Transform subViewRenderPlaneParent, float xOffset, float yOffset, float reelXSpacing = -657, List<float> specificReelYOffsets = null)
	{
		this.SpinController.Initialize(this);
		this.gameViewXOffset = xOffset;

		int numberOfReels = this.NumReels();		
		slotReels = new MegaLuckySlot3Reel[numberOfReels];
		// Always null here, so the reels are created without recovered symbol positions.
		int[][] recoveredReelsBySymbolIndex = null;
	
		yield return StartCoroutine(BuildSlotReels(numberOfReels, xOffset, yOffset, "prefabs/Slots/Reels/SlotSymbol", recoveredReelsBySymbolIndex, reelXSpacing));		

		sidebarController = this.gameObject.AddComponent<GameSidebarController>();
		sidebarController.Initialize(this, -355);

		metaSideBarController = this.gameObject.AddComponent<MetaSidebarController>();
		metaSideBarController.Initialize(this, -355, 275);

		// Stupid portrait only thing that moves the reels down to match their original position and fit better on the UI
		transform.parent = ViewManager.GetInstance().viewAnchor.transform;
		// Local y takes yOffset, which is 150 from PrepareView; x is fixed at 154.
		transform.localPosition = new Vector3(154, yOffset, 0);

		// HELP BUTTON
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame(GameID), "Prefabs/Slots/MPF/HelpButton", (prefab) =>
		{
			// Adds the help button to the game sidebar with an empty string argument, then renames
			// it.
			this.HelpButton = sidebarController.AddSideItem(prefab, string.Empty);
			this.HelpButton.name = "HelpButton";
			HUDItem item = HelpButton.GetComponent<HUDItem>();
			item.hidingPosition = new Vector3(130, HelpButton.transform.localPosition.y, HelpButton.transform.localPosition.z);
			item.visiblePosition = new Vector3(130, HelpButton.transform.localPosition.y, HelpButton.transform.localPosition.z);

			HelpButton.transform.GetComponent<ScalingButton>().targetObject = this.gameObject;
			HelpButton.GetComponent<ScalingButton>().targetObject = this.gameObject;
		});
	}

	public int getVisibleSymbolsPerReel()
	{
		// One visible symbol per reel, passed to each reel's CreateReel.
		return 1;
	}

	protected IEnumerator BuildSlotReels(int numberOfReels, float xOffset, float yOffset, string slotSymbolPrefab = "prefabs/Slots/Reels/SlotSymbol", int[][] recoveredReelsBySymbolIndex = null, float reelXSpacing = -657)
	{
		GameObject symbolPrefab = null;
		// A single template is instantiated once and handed to every reel. It is destroyed after
		// the loop, so only what CreateReel builds from it remains.
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame(GameID), slotSymbolPrefab, (go) => 
		{ 
			symbolPrefab = (GameObject) GameObject.Instantiate(go);
		});
		symbolPrefab.transform.localScale = new Vector3(1f, 1f, 1f);
		for (int reelIndex = 0; reelIndex < numberOfReels; reelIndex++) 
		{
			GameObject swGo = new GameObject("SlotReel-" + reelIndex);
			swGo.transform.parent = viewAnchors.middleCenter.transform;
			if(reelIndex == 0)
			{
				// For reel 0 this gives xOffset + 0, the same value the general formula would
				// give.
				swGo.transform.localPosition = new Vector3((xOffset + reelIndex), yOffset, 0f);
			}
			else
			{
				swGo.transform.localPosition = new Vector3((xOffset + (reelIndex * reelSpacing)), yOffset, 0f);
			}

			MegaLuckySlot3Reel sr = swGo.AddComponent<MegaLuckySlot3Reel>();			
			slotReels[reelIndex] = sr;			
			// Gives each reel its index, its own row of available symbols and the shared yOffset.
			sr.CreateReel(this, symbolPrefab, symbolsAtIndexPosition, this.getVisibleSymbolsPerReel(), reelIndex, this.SymbolHeight(), AvailableSymbolsPerReel[reelIndex], null, null, yOffset);
			viewObjects.Add(swGo);	
		}

		GameObject.Destroy(symbolPrefab);
	}


	public IEnumerator KillPaylineCycle()
	{
		// Stops running FX coroutines first, then starts both stop routines without waiting for
		// them.
		coroutainer.StopAllCoroutines();
		coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("WinCelebrations"));
		coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("ReelsFX"));
		yield return null;
	}

	public List<GameObject> GetViewObjects()
	{
		return this.viewObjects;
	}

	protected IEnumerator CreateSpinButton(string bundle, string prefabPath)
	{
		float SPIN_BUTTON_VISIBLE_X = 450;
		float SPIN_BUTTON_VISIBLE_Y = 50;
		float SPIN_BUTTON_VISIBLE_Z = -100;

		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(bundle, prefabPath, (prefab) =>
		{
			// Anchored to MiddleCenter at the local position (450, 50, -100).
			GameObject spinButtonGO = this.InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.MiddleCenter , new Vector3(SPIN_BUTTON_VISIBLE_X , SPIN_BUTTON_VISIBLE_Y, SPIN_BUTTON_VISIBLE_Z));
			this.viewObjects.Add(spinButtonGO);
			// Uses the MegaLuckySlotCrank on the prefab if there is one, otherwise adds a new one.
			spinButton = spinButtonGO.GetComponent<MegaLuckySlotCrank>();
			if (this.spinButton == null)
			{
				this.spinButton = spinButtonGO.AddComponent<MegaLuckySlotCrank>();
			}

			ScalingButton scalingButton = spinButtonGO.GetComponent<ScalingButton>();
			if (scalingButton != null)
			{
				scalingButton.viewCamera = CameraManager.GetInstance().ActiveCamera();
				scalingButton.targetObject = this.gameObject;
				scalingButton.messageName = "SpinButtonPressed";
				scalingButton.SetButtonEnabled(false);
			}

			// Fetches the machine state; on success UpdateTicketRequirement gets the cost. The
			// failure callback is empty, so the cost stays at 100.
			DotNetMobileServer.GetInstance().MegaLuckyMachine3_GetState(this.UpdateTicketRequirement, () => { });
		});
		// Runs after the load, so spinButton must have been set in the callback; it stays disabled
		// until PlayOpeningAnimation.
		spinButton.SetButtonEnabled(false);
	}

	public int GetSpinCost()
	{
		return ticketSpinRequirement;
	}

	public bool HasTokensToSpin()
	{
		return PlayerProgressManager.GetInstance().SpendTokens(ticketSpinRequirement, true, true, true);
	}

	public virtual IEnumerator StopSpin(int[] reelsBySymbolIndex, IMegaLuckyMachineSpinResult spinResult)
	{
		// Expects one symbol index per reel, reel i taking reelsBySymbolIndex[i]. The reels stop
		// left to right, VariableReelStopTime apart, so 3 reels at 0.3 s take 0.9 s.
		for (int i = 0; i < slotReels.Length; i++)
		{
			MegaLuckySlot3Reel sr = slotReels[i];
			int[] current = new int[] { reelsBySymbolIndex[i] };
			// The reel's own stop coroutine is not awaited, so this method can end before the last
			// reel has settled.
			this.StartCoroutine(sr.StopSpin(current));
			SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GameID), SoundList.Garvetra_MLM_Index, 1f, 0f);
			yield return new WaitForSeconds(this.SpinController.VariableReelStopTime);
		}

		// Centres the stereo pan on the sound manager's AudioSource after the last reel stop.
		SoundManager.GetInstance().GetComponent<AudioSource>().panStereo = 0.0f;

	}

	public virtual IEnumerator AllCelebrations(string type, long totalWinnings)
	{
		// The type and amount are added to the event only for a positive win whose type is not
		// "None"; otherwise only the subview name is logged.
		if (totalWinnings > 0 && type != "None") 
		{
			UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWin), new Dictionary<string, string>() {{ "st2", GetSubviewName() }, { "st3", type }, { "v", totalWinnings.ToString() } }, null);
		}
		else 
		{
			UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWin), new Dictionary<string, string>() {{ "st2", GetSubviewName() }}, null);
		}

		switch (type)
		{
		case "Credits":
			// Only "Credits" is awaited, and it registers the claim with ChipMeter first. "XP" and
			// "Premium" start their effects and return at once, and any other type adds no effect.
			yield return this.StartCoroutine(EffectsManager.GetInstance<SlotsEffectsManager>().coAllPaylineWinMedium(totalWinnings, GameName(), false, -309f, ChipMeter.instance.AddClaim(totalWinnings), this.viewAnchors.middleCenter.transform.position, 16));
			break;
		case "XP":
			EffectsManager.GetInstance().CreateXPChips(this.viewAnchors.middleCenter.transform.position, totalWinnings, 16);
			break;
		case "Premium":
			EffectsManager.GetInstance().CreateTokenChipsWithClaim(this.viewAnchors.middleCenter.transform.position, TokenMeter.instance.AddClaim(totalWinnings), totalWinnings, 16);
			break;
		}
	}

	public override string GetSubviewName()
	{
		// Analytics "st2" values use this name, while GameName() returns "MegaLuckyMachine2".
		return "MegaLuckyMachine3";
	}
	#endregion

	public void UpdateTicketRequirement(IMegaLuckyMachineState stateResult)
	{		
		// A null state leaves both the cost and the crank label unchanged.
		if(stateResult != null)
		{
			this.ticketSpinRequirement = stateResult.PremiumCostPerSpin;
			
			// Keeps the crank's displayed ticket cost in step with the new requirement.
			this.spinButton.GetComponent<MegaLuckySlotCrank>().ChangeTicketText(this.ticketSpinRequirement);
		}
	}
}
