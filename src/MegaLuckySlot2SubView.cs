/*
 * Runs a three-reel slot machine screen: it loads its assets, builds the reels, plays the intro,
 * stops the reels on server results and shows win celebrations. PrepareView sets the steps in
 * order. It builds the background, adds the spin controller, builds the reels, sidebars and help
 * button, and creates the crank spin button. Then it reports that setup is complete. BuildMPF must
 * run before the reels and effects, because it fills mpf, the celebration objects and coroutainer,
 * which later steps use. ticketSpinRequirement starts at 100 and is replaced by the server state;
 * GetSpinCost, HasTokensToSpin and the crank glow checks read it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
using DorveRo.Network;

public class MegaLuckySlot2SubView : SubViewController
{
	/// <summary>
	/// Wait after starting the MPF scale-in and before the reel intros begin in
	/// PlayOpeningAnimation.
	/// </summary>
	private const float OPENING_ANIMATION_DELAY = 0.25f; // seconds

	private const int NUMBER_OF_REELS = 3;
	private const int SYMBOLS_PER_REEL = 13;
	/// <summary>
	/// Passed to every reel's CreateReel together with that reel's own symbol list from
	/// AvailableSymbolsPerReel.
	/// </summary>
	protected List<string> symbolsAtIndexPosition = new List<string>
	{
		"CHIPS",
		"CHIPSTACK",
		"XP",
		"XPSTACK",
		"TICKET",
		"TICKETSTACK"
	};
	private const float SYMBOL_HEIGHT = 328.0f; //Used to determine where to position the symbol.

#pragma warning disable 0414
	protected float gameViewXOffset;
#pragma warning restore 0414
	
#pragma warning disable 0649
	protected GameSidebarController sidebarController;
	protected MetaSidebarController metaSideBarController;
	public GameObject mpf;
	public GameObject HelpButton;

	public GameObject Celebration01;
	public GameObject Celebration02;
	public Animator SymbolsHighlight;
	public MegaLuckySlot2Reel[] slotReels;
	public FxCoroutainer coroutainer;
	// Each reel has a separate array of the symbols available on that reel.
	// The array index corresponds to reel index.
	// So for example, AvailableSymbolsPerReel[0] holds the symbols for the first reel, AvailableSymbolsPerReel[1] the symbols for the 2nd reel, etc.
	protected string[][] AvailableSymbolsPerReel;
	/// <summary>
	/// Set in PrepareView to 300 and used by BuildSlotReels. Reel i sits at xOffset + i *
	/// reelSpacing, so with xOffset -300 the three reels land at x = -300, 0 and 300.
	/// </summary>
	protected int reelSpacing;
	protected int reelsXOffset;
	protected MegaLuckySlot2SpinController SpinController;
	public SpinButton spinButton;
#pragma warning restore 0649
	/// <summary>
	/// Starts at 100 and is overwritten by UpdateTicketRequirement once the server state arrives;
	/// GetSpinCost and HasTokensToSpin both read it.
	/// </summary>
	protected int ticketSpinRequirement = 100;

	/// <summary>
	/// Adds the shared "main" bundle and this game's bundle to the base list. The reels-down sound
	/// in PlayOpeningAnimation is loaded from "main".
	/// </summary>
	public override List<string> GetBundleDependencies()
	{
		List<string> additionalBundleDependancies = base.GetBundleDependencies(); //MainBundle and behavior assets;
		additionalBundleDependancies.AddRange(new List<string>() { "main", ConfigManager.Config.GetBundleForGame("MegaLuckyMachine2") });
		return additionalBundleDependancies;
	}

	/// <summary>
	/// Must supply at least NumReels() rows, because BuildSlotReels reads
	/// AvailableSymbolsPerReel[i] for each reel index.
	/// </summary>
	protected virtual void SetupAvailableSymbolsPerReel()
	{
		var reels = new string[][]{
				new string[]{"CHIPS","CHIPSTACK", "XP", "XPSTACK", "TICKET", "TICKETSTACK"},
				new string[]{"CHIPS","CHIPSTACK", "XP", "XPSTACK", "TICKET", "TICKETSTACK"},
				new string[]{"CHIPS","CHIPSTACK", "XP", "XPSTACK", "TICKET", "TICKETSTACK"}
			};

		AvailableSymbolsPerReel = reels;

	}

	//Explicitly setting the Key for animation system.
	public string GameName()
	{
		return "MegaLuckyMachine2";
	}

	//Call this to get the total number of reels.
	protected int NumReels()
	{
		return NUMBER_OF_REELS;
	}

	//Used to determine where to position the symbol.
	public float SymbolHeight()
	{
		return SYMBOL_HEIGHT;
	}

	public void OnSpinStart()
	{
		// Do nothing.
	}
    
	/// <summary>
	/// WinType 1 plays the small celebration and 2 the large one; any other value plays nothing.
	/// Afterwards the crank glow is turned off if the balance can no longer pay for a spin.
	/// </summary>
	public void OnSpinComplete(int WinType)
	{
        if (WinType == 1)
        {
            RandomSmallWinSound();
        }
        else if (WinType == 2)
        {
            RandomLargeWinSound();
        }
        if (PlayerProgressManager.GetInstance().tokenBalance < GetSpinCost())
        {
            spinButton.transform.Find("Crank/PawGlow").gameObject.SetActive(false);
            spinButton.transform.Find("Crank/Rays").gameObject.SetActive(false);
        }

    }

    private void RandomLargeWinSound()
    {
        Celebration02.SetActive(true);
        SymbolsHighlight.Play("Active");
        System.Random rnd = new System.Random();
        int next = rnd.Next(0, 4);
        // The offset next (0 to 3) is added to the Large01 enum value, so next = 2 plays the third
        // large-win clip, at volume 0.5.
        SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GameID), SoundList.Garvetra_MLM_Award_Large01 + next, 0.5f);
        Debug.Log(next);
    }

    private void RandomSmallWinSound()
    {
        Celebration01.SetActive(true);
        SymbolsHighlight.Play("Active");
        System.Random rnd = new System.Random();
        int next = rnd.Next(0, 4);
        // Same offset scheme as the large win: rnd.Next(0, 4) yields 0 to 3, so the four small-win
        // clips must be consecutive in SoundList starting at Garvetra_MLM_Award_Small01.
        SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GameID), SoundList.Garvetra_MLM_Award_Small01 + next, 0.5f);
        Debug.Log(next);
    }

    /// <summary>
    /// Each build step is awaited, so later steps can use objects made by earlier ones.
    /// </summary>
    public override IEnumerator PrepareView()
	{
		reelSpacing = 300;
		reelsXOffset = -300 ;
		SoundManager.GetInstance().SwitchMusic(ConfigManager.Config.GetBundleForGame(GameID), SoundList.Garvetra_MLM2_MusicLoop, 1, 0, 0, true);
		SetupAvailableSymbolsPerReel();

		// Must come before BuildGameView, which is handed mpf.transform as its parent.
		yield return StartCoroutine(BuildMPF());

		//gets the spin controller
		SpinController = gameObject.AddComponent<MegaLuckySlot2SpinController>();

		// SpinController was added just above because BuildGameView calls
		// SpinController.Initialize first.
		yield return StartCoroutine(BuildGameView(mpf.transform, reelsXOffset, 150f, reelSpacing));

		//Set our spin button
		yield return StartCoroutine(CreateSpinButton(ConfigManager.Config.GetBundleForGame(GameID), "Prefabs/Slots/MPF/crankPrefab"));

		// Reports that setup is complete, after the spin button exists.
		InitializationHasCompleted();
	}

	public override void OnViewWillAppear()
	{
	}

	// Basic scale-in animation for MPF and background, alpha animation for background, followed by symbol scale-in animations.
	public override IEnumerator PlayOpeningAnimation()
	{
		// Not awaited, so the background scale-in and fade run alongside the reel intros below.
		StartCoroutine(AnimateMPFToProperScale(transform.Find("ViewAnchors/MiddleCenter").gameObject));
		yield return new WaitForSeconds(OPENING_ANIMATION_DELAY);
		yield return null;

		// Reel intros are staggered 0.1 s apart, so three reels take 0.3 s.
		foreach (MegaLuckySlot2Reel sr in slotReels)
		{
			sr.SkipIntro();
			yield return new WaitForSeconds(0.1f);
		}

		// The tuned 2 s duration is split 60/40 around the transition sound, so the sound plays at
		// 60% of the wait.
		yield return new WaitForSeconds(ConfigManager.Config.MasterAnimationTuner(2.0f) * .6f);
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_reels_down_transition, .9f, 0.0f);
		yield return new WaitForSeconds(ConfigManager.Config.MasterAnimationTuner(2.0f) * .4f);

		StartCoroutine(SpinController.PlayOpeningAnimation());
		yield return new WaitForSeconds(0.5f);

		var tracker = DorveRo.Analytics.UniversalAnalyticsManager.Instance;
		var trackingParams = new Dictionary<string, string>();
					trackingParams.Add("st2", GetSubviewName());

		tracker.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(DorveRo.Analytics.TrackingCommon.Game_Loaded), trackingParams);

		StartCoroutine(ShowSubViewHUDItems());
		
			// Start of ticket check
		if (PlayerProgressManagerBase.GetInstance().tokenBalance == 0)
		{
			ShowPaytable();
		}
		else if (PlayerPrefs.GetInt("MegaLuckyFirstVisit", 0) == 0)
		{
			var trackingParams2 = new Dictionary<string, string>();
			trackingParams2.Add("st2", GetSubviewName());

			tracker.LogEventWithParameters(
				ConfigManager.Analytics.GetCommonTrackingEvent(DorveRo.Analytics.TrackingCommon.MegaLucky_TutorialStep),
				trackingParams2);

			ShowPaytable();

			PlayerPrefs.SetInt("MegaLuckyFirstVisit", 1);
		}


		// The button stays disabled from CreateSpinButton until here, which is after any paytable
		// dialog has been requested.
		spinButton.SetButtonEnabled(true);
		if (PlayerProgressManager.GetInstance().tokenBalance < GetSpinCost())
		{
			spinButton.transform.Find("Crank/PawGlow").gameObject.SetActive(false);
			spinButton.transform.Find("Crank/Rays").gameObject.SetActive(false);
		}
		yield return StartCoroutine(Base_SubViewController_PlayOpeningAnimation());
	}

	protected IEnumerator AnimateMPFToProperScale(GameObject mpfGO)
	{
		// Grows the anchor from the 0.8 scale set in SetInitialMPFScale to 1 over the tuned 4.5 s,
		// easing out.
		GoTween scaleTween = mpfGO.transform.scaleTo(ConfigManager.Config.MasterAnimationTuner(4.5f), 1f, false); // animate the scale down over time.
		scaleTween.easeType = GoEaseType.CubicOut;

		// Each frame moves the fade colour a fraction time/50 of the way toward transparent black.
		// At time = 5 s that fraction is 0.1, so the fade slows as it nears zero alpha and stops
		// after 10 s.
		float time = 0;

		// Run color animation on the BG fade image, fading it to transparent.
		while (time <= 10.0f)
		{
			time += Time.deltaTime;
			mpf.transform.Find("Fade").GetComponent<tk2dSprite>().color = Color.Lerp(mpf.transform.Find("Fade").GetComponent<tk2dSprite>().color, new Color(0f, 0f, 0f, 0f), time / 50);

			yield return null;
		}

		yield return null;
	}

	/// <summary>
	/// Waits one frame, then skips each reel's intro with argument 313, 0.1 s apart.
	/// </summary>
	protected IEnumerator coAnimateReelsIntoPlace()
	{
		yield return null;
		foreach (MegaLuckySlot2Reel sr in slotReels)
		{
			sr.SkipIntro(313);
			yield return new WaitForSeconds(0.1f);
		}
	}

	/// <summary>
	/// The callback receives the loaded dialog. The as-cast gives null for any other dialog type,
	/// and then SetTicketCost is skipped.
	/// </summary>
	public void ShowPaytable()
	{
		DialogManager.GetInstance().ShowDialogInAssetBundle(ConfigManager.Config.GetBundleForGame(GameID), "prefabs/Paytable/MlmHelpDialog", delegate (Dialog d)
		{
			MegaLuckyHelpDialog game = d as MegaLuckyHelpDialog;
			if (game)
			{
				game.SetTicketCost(100);
			}
		});
	}

	/// <summary>
	/// Both FX groups are stopped and awaited before the rest of coroutainer's coroutines are
	/// cancelled, so the stop routines finish first. Sound and music stop only after the base
	/// closing animation.
	/// </summary>
	public override IEnumerator PlayClosingAnimation()
	{
		yield return coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("WinCelebrations"));
		yield return coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("ReelsFX"));
		coroutainer.StopAllCoroutines();
		yield return null;
		yield return Base_SubViewController_PlayClosingAnimation();

		SoundManager.GetInstance().StopAllLoopingSoundEffects();
		SoundManager.GetInstance().StopMusic();
	}

	//Acts as both the background and shelf. It helps us keep the win effects consistent.
	protected IEnumerator BuildMPF()
	{
		// The callback fills mpf, both celebration objects, SymbolsHighlight and coroutainer by
		// child path. The prefab must contain these Celebrate children, or Find returns null and
		// the lookups throw.
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame(GameID), "prefabs/Slots/MPF/MegaLuckySlotSlotsBG",
		   delegate (GameObject prefab)
		   {
			   mpf = InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.MiddleCenter, new Vector3(6f, -85f, -50f));
			   // Shrinks the MiddleCenter anchor to 0.8 so AnimateMPFToProperScale can grow it
			   // back to full size.
			   SetInitialMPFScale(transform.Find("ViewAnchors/MiddleCenter").gameObject);
			   viewObjects.Add(mpf);
               Celebration01 = mpf.transform.Find("Celebrate/MegaLuckyCelebration01").gameObject;
               Celebration02 = mpf.transform.Find("Celebrate/MegaLuckyCelebration02").gameObject;
               SymbolsHighlight = mpf.transform.Find("Celebrate/SymbolsHighlight").GetComponent<Animator>();
			   // FX coroutines run on this separate component, so KillPaylineCycle and
			   // PlayClosingAnimation can cancel them all without stopping this view's own
			   // coroutines.
			   coroutainer = mpf.AddComponent<FxCoroutainer>();
		   });
	}

	protected void SetInitialMPFScale(GameObject mpfGO)
	{
		mpfGO.transform.localScale = Vector3.one * 0.8f;
	}

	//Param: Transform - this will be the "parent" for viewObjects. This object will probably be renderplane, but in some cases like Main Game it's actually the MainGamePlane prefab.
	protected IEnumerator BuildGameView(Transform subViewRenderPlaneParent, float xOffset, float yOffset, float reelXSpacing = -657, List<float> specificReelYOffsets = null)
	{
		// Needs SpinController already added, which PrepareView does just before calling this.
		SpinController.Initialize(this);
		gameViewXOffset = xOffset;

		int numberOfReels = NumReels();
		slotReels = new MegaLuckySlot2Reel[numberOfReels];

		// Null means the reels are built without recovered symbol positions.
		int[][] recoveredReelsBySymbolIndex = null;

		yield return StartCoroutine(BuildSlotReels(numberOfReels, xOffset, yOffset, slotSymbolPrefab:"prefabs/Slots/Reels/SlotSymbol", recoveredReelsBySymbolIndex: recoveredReelsBySymbolIndex, reelXSpacing : reelXSpacing));

		// Both sidebars start at y = -355 and need this view passed in to initialise.
		sidebarController = gameObject.AddComponent<GameSidebarController>();
		sidebarController.Initialize(this, StartingY: -355f);

		metaSideBarController = gameObject.AddComponent<MetaSidebarController>();
		metaSideBarController.Initialize(this, StartingY: -355f, spacing: 275f);

		// The view is reparented under the global view anchor and moved to x = 154 at the given
		// yOffset.
		transform.parent = ViewManager.GetInstance().viewAnchor.transform;
		transform.localPosition = new Vector3(154f, yOffset, 0);

		// Loaded after the sidebar controller exists, because the button is added as a sidebar
		// item.
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame(GameID), "Prefabs/Slots/MPF/HelpButton",
			delegate (GameObject prefab)
			{
				HelpButton = sidebarController.AddSideItem(prefab ,string.Empty );
				HelpButton.name = "HelpButton";
				var hud = HelpButton.GetComponent<HUDItem>();

				hud.hidingPosition = new Vector3(130f, HelpButton.transform.localPosition.y, HelpButton.transform.localPosition.z);
				hud.visiblePosition = new Vector3(130f, HelpButton.transform.localPosition.y, HelpButton.transform.localPosition.z);


				// Points the button's messages at this view.
				HelpButton.transform.GetComponent<ScalingButton>().targetObject = gameObject;
				HelpButton.GetComponent<ScalingButton>().targetObject = gameObject;

			});
	}

	/// <summary>
	/// One visible symbol per reel. StopSpin matches this by giving each reel a single-element stop
	/// array.
	/// </summary>
	public int getVisibleSymbolsPerReel()
	{
		return 1;
	}


	protected IEnumerator BuildSlotReels(int numberOfReels, float xOffset, float yOffset, string slotSymbolPrefab = "prefabs/Slots/Reels/SlotSymbol", int[][] recoveredReelsBySymbolIndex = null, float reelXSpacing = -657)
	{
		// A temporary instance of the prefab, reset to unit scale, is handed to every reel's
		// CreateReel and destroyed once all reels are built.
		GameObject symbolPrefab = null;
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame(GameID), slotSymbolPrefab,
		   delegate (GameObject go)
		   {
			   symbolPrefab = Instantiate(go);
		   });
		symbolPrefab.transform.localScale = new Vector3(1f, 1f, 1f);

		for (int i = 0; i < numberOfReels; i++)
		{
			GameObject swGo = new GameObject("SlotReel-" + i);
			swGo.transform.parent = viewAnchors.middleCenter.transform;

			if (i == 0)
			{
				swGo.transform.localPosition = new Vector3(xOffset + i, yOffset, 0);
			}
			else
			{
				swGo.transform.localPosition = new Vector3(xOffset + (i * reelSpacing), yOffset, 0);
			}
			
			MegaLuckySlot2Reel sr = swGo.AddComponent<MegaLuckySlot2Reel>();
			slotReels[i] = sr;
			// Reel i gets AvailableSymbolsPerReel[i], its index i and the shared SymbolHeight of
			// 328.
			sr.CreateReel(this, symbolPrefab, symbolsAtIndexPosition, getVisibleSymbolsPerReel(), i, SymbolHeight(), AvailableSymbolsPerReel[i], null, null, yOffset);
			viewObjects.Add(swGo);
		}

		GameObject.Destroy(symbolPrefab);
	}

	/// <summary>
	/// Cancels coroutainer's coroutines first, then starts the FX stop routines on it. The reverse
	/// order would cancel the stop routines themselves.
	/// </summary>
	public IEnumerator KillPaylineCycle()
	{
		coroutainer.StopAllCoroutines();
		coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("WinCelebrations"));
		coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("ReelsFX"));
		yield return null;
	}

	public List<GameObject> GetViewObjects()
	{
		return viewObjects;
	}

	/// <summary>
	/// Places the crank at (450, 50, -100) on the middle-centre anchor and uses its
	/// MegaLuckySlotCrank, adding one if it is missing. It wires any ScalingButton to send
	/// "SpinButtonPressed" to this view.
	/// </summary>
	protected IEnumerator CreateSpinButton(string bundle, String prefabPath)
	{
		float SPIN_BUTTON_VISIBLE_X = 450f;
		float SPIN_BUTTON_VISIBLE_Y = 50f;
		float SPIN_BUTTON_VISIBLE_Z = -100f;

		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(bundle, prefabPath,
		   delegate (GameObject prefab)
		   {
			   GameObject spinButtonGameObject = InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.MiddleCenter, new Vector3(SPIN_BUTTON_VISIBLE_X, SPIN_BUTTON_VISIBLE_Y, SPIN_BUTTON_VISIBLE_Z));
			   viewObjects.Add(spinButtonGameObject);
			   spinButton = spinButtonGameObject.GetComponent<MegaLuckySlotCrank>();
			   if (spinButton == null)
			   {
				   spinButton = spinButtonGameObject.AddComponent<MegaLuckySlotCrank>();
			   }

			   ScalingButton spinScalingButton = spinButtonGameObject.GetComponent<ScalingButton>();
			   if (spinScalingButton != null)
			   {
				   spinScalingButton.viewCamera = CameraManager.GetInstance().ActiveCamera();
				   spinScalingButton.targetObject = gameObject;
				   spinScalingButton.messageName = "SpinButtonPressed";
				   spinScalingButton.SetButtonEnabled(false);
			   }
               

				//immediately try to get the ticket requirement
			DotNetMobileServer.GetInstance().MegaLuckyMachine2_GetState(this.UpdateTicketRequirement, ()=> {
			});
		   }
		);
		// Kept disabled until PlayOpeningAnimation enables it.
		spinButton.SetButtonEnabled(false);
	}

	public int GetSpinCost()
	{
		return ticketSpinRequirement;
	}

	/// <summary>
	/// Spends ticketSpinRequirement tokens rather than only checking the balance, returning whether
	/// the spend succeeded. Each call deducts again and shows the roll-up or the insufficient-funds
	/// display.
	/// </summary>
	public bool HasTokensToSpin()
	{
		return PlayerProgressManager.GetInstance().SpendTokens(ticketSpinRequirement, rollupDisplay: true, playRollUpSound: true, showInsufficientFunds: true);
	}


	/// <summary>
	/// Takes one stop index per reel. Each reel's stop coroutine is started but not awaited, and
	/// the next reel starts after SpinController.VariableReelStopTime, so the method returns before
	/// the last reel finishes stopping.
	/// </summary>
	public virtual IEnumerator StopSpin(int[] reelsBySymbolIndex, IMegaLuckyMachineSpinResult spinResult)
	{

		// Kick off each reel's spin stop, then wait a semi-random amount of time between each reel's spin start.
		for (int i = 0; i < slotReels.Length; i++)
		{
			MegaLuckySlot2Reel sr = slotReels[i];

			int[] reelStop = new int[]
			{
				reelsBySymbolIndex[i],
			};

			StartCoroutine(sr.StopSpin(reelStop));

			SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GameID), SoundList.Garvetra_MLM_Index);
			yield return new WaitForSeconds(SpinController.VariableReelStopTime);
		}
		// After the last reel is released, stereo pan is reset to centre on the sound manager's
		// AudioSource.
		SoundManager.GetInstance().GetComponent<AudioSource>().panStereo = 0.0f;
	}

	// Attempt to decouple M2 from the symbol ID's that are hard-coded into presentation.
	public virtual void AllCelebrations(string type, long totalWinnings)
	{
		// A real win logs its type and amount. "None" or zero winnings log only the subview name
		// under the same reel-win event.
		if (totalWinnings > 0 && type != "None")
		{
			var tracker = DorveRo.Analytics.UniversalAnalyticsManager.Instance;
			var trackingParams = new Dictionary<string, string>();
						trackingParams.Add("st2", GetSubviewName());
						trackingParams.Add("st3", type);
						trackingParams.Add("v", totalWinnings.ToString());
			tracker.LogEventWithParameters(ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWin), trackingParams);
		}
		else
		{
			var tracker = DorveRo.Analytics.UniversalAnalyticsManager.Instance;
			var trackingParams = new Dictionary<string, string>();
						trackingParams.Add("st2", GetSubviewName());
			tracker.LogEventWithParameters(ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWin), trackingParams);
		}
		// "Credits" plays the chip effect with a ChipMeter claim, "XP" spawns XP chips, and
		// "Premium" spawns token chips with a TokenMeter claim. Any other type shows no effect.
		switch (type)
		{
			case "Credits":
				StartCoroutine(EffectsManager.GetInstance<SlotsEffectsManager>().coAllPaylineWinMedium(totalWinnings, GameName(), false, -309, ChipMeter.instance.AddClaim(totalWinnings), viewAnchors.middleCenter.transform.position, 16, true));
				break;
			case "XP":
				EffectsManager.GetInstance().CreateXPChips(viewAnchors.middleCenter.transform.position, totalWinnings, 16);
				break;
			case "Premium":
				EffectsManager.GetInstance().CreateTokenChipsWithClaim(viewAnchors.middleCenter.transform.position, TokenMeter.instance.AddClaim(totalWinnings), totalWinnings, 16);
				break;
		}
	}

	public override string GetSubviewName(){
		return "MegaLuckyMachine2";
	}
	/// <summary>
	/// Server callback: a null state keeps the previous requirement. Otherwise the cost per spin
	/// and the crank's label are updated together.
	/// </summary>
	public void UpdateTicketRequirement(IMegaLuckyMachineState stateResult)
	{
	   if (stateResult != null)
		{
			ticketSpinRequirement = stateResult.PremiumCostPerSpin;
			spinButton.GetComponent<MegaLuckySlotCrank>().ChangeTicketText(ticketSpinRequirement);
		}
	}
}
