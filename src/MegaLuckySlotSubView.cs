/*
 * Builds and runs a three-reel slot mini-game view. PrepareView loads the machine frame, adds the
 * spin controller, builds the reels and sidebars, then loads the crank spin button, in that order
 * because each later step uses objects the earlier ones create. PlayOpeningAnimation scales the
 * frame in, drops the reels, starts the controller's opening, logs analytics and may show the
 * paytable. StopSpin lands the reels one after another on given symbol indices. AllCelebrations
 * logs the win and plays chip, XP or token effects. ticketSpinRequirement starts at 5 and is
 * replaced by server state; it is the spin cost that decides whether the crank glow stays on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using IMegaLuckyMachineSpinResult = DorveRo.Network.IMegaLuckyMachineSpinResult;
using IMegaLuckyMachineState = DorveRo.Network.IMegaLuckyMachineState;
using System;
using DorveRo.Analytics;

public class MegaLuckySlotSubView : SubViewController
{
	/// <summary>
	/// Pause after the frame scale tween starts, before the reels begin dropping in.
	/// </summary>
	private const float OPENING_ANIMATION_DELAY = .25f;
	private const int NUMBER_OF_REELS = 3;
	private const int SYMBOLS_PER_REEL = 13;

	/// <summary>
	/// Passed to every reel through SymbolHeight() when CreateReel builds it.
	/// </summary>
	private const float SYMBOL_HEIGHT = 328f;

	protected float gameViewXOffset;
	protected GameSidebarController sidebarController;
	protected MetaSidebarController metaSideBarController;
	public GameObject mpf;
	public GameObject HelpButton;
	public GameObject Celebration01;
	public GameObject Celebration02;
	public Animator SymbolsHighlight;
	public MegaLuckySlotReel [] slotReels;
	public FxCoroutainer coroutainer;
	protected string[][] AvailableSymbolsPerReel;
	protected int reelSpacing;
	protected int reelsXOffset;
	protected MegaLuckySlotSpinController SpinController;

	/// <summary>
	/// Default cost until UpdateTicketRequirement replaces it with the server's PremiumCostPerSpin;
	/// if the state request gives null or fails, 5 stays in use.
	/// </summary>
	protected int ticketSpinRequirement = 5;

	public SpinButton spinButton;

	/// <summary>
	/// Same six names, in the same order, as each row of AvailableSymbolsPerReel; every reel
	/// receives this list in CreateReel.
	/// </summary>
	protected List<string> symbolsAtIndexPosition = new List<string>(){"CHIPS", "CHIPSTACK", "XP", "XPSTACK", "TICKET", "TICKETSTACK"};

	public override List<string> GetBundleDependencies()
	{
		// Keeps the base dependencies and adds the shared "main" bundle plus this game's
		// configured bundle.
		List<string> bundles = base.GetBundleDependencies();
		bundles.AddRange(new List<string>()
		{
			"main",
			ConfigManager.Config.GetBundleForGame("MegaLuckyMachine")
		});
		return bundles;
	}

	/// <summary>
	/// Must run before BuildSlotReels, which reads one row per reel index; fewer rows than
	/// NumReels() would throw there.
	/// </summary>
	protected virtual void SetupAvailableSymbolsPerReel()
	{
		AvailableSymbolsPerReel = new string[][] {
			new string[] {"CHIPS", "CHIPSTACK", "XP", "XPSTACK", "TICKET", "TICKETSTACK"},
			new string[] {"CHIPS", "CHIPSTACK", "XP", "XPSTACK", "TICKET", "TICKETSTACK"},
			new string[] {"CHIPS", "CHIPSTACK", "XP", "XPSTACK", "TICKET", "TICKETSTACK"}
		};
	}

	public string GameName()
	{
		return "MegaLuckyMachine";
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
	/// WinType 1 plays the small celebration and 2 the large one; any other value plays nothing but
	/// still runs the balance check.
	/// </summary>
	public void OnSpinComplete(int WinType)
	{
		if(WinType == 1){
			RandomSmallWinSound();
		}else if(WinType == 2){
			RandomLargeWinSound();
		}

		// Example: balance 3 with cost 5 hides the crank's glow and rays; nothing in this class
		// turns them back on.
		if(PlayerProgressManager.GetInstance().tokenBalance < GetSpinCost())
		{
			spinButton.transform.Find("Crank/PawGlow").gameObject.SetActive(false);
			spinButton.transform.Find("Crank/Rays").gameObject.SetActive(false);
		}
	}

	void RandomLargeWinSound(){
		Celebration02.SetActive(true);
		SymbolsHighlight.Play("Active");
		// Next(0, 4) returns 0 to 3, so k offsets the SoundList value to pick one of four
		// large-award sounds starting at Large01.
		System.Random r = new System.Random();
		int k = r.Next(0, 4);

		SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GameID), SoundList.Garvetra_MLM_Award_Large01 + k, 0.5f, 0, false, true);
		Debug.Log(k);
	}

	void RandomSmallWinSound(){
		Celebration01.SetActive(true);
		SymbolsHighlight.Play("Active");
		System.Random r = new System.Random();
		// Same pick as the large win, over four entries starting at the small-award sound.
		int k = r.Next(0, 4);

		SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GameID), SoundList.Garvetra_MLM_Award_Small01 + k, 0.5f, 0, false, true);
		Debug.Log(k);
	}

	public override IEnumerator PrepareView()
	{
		// With spacing 300 and offset -300, BuildSlotReels places the three reels at x -300, 0 and
		// 300.
		reelSpacing = 300;
		reelsXOffset = -300;

		SoundManager.GetInstance().SwitchMusic(ConfigManager.Config.GetBundleForGame(GameID), SoundList.Garvetra_MLM_MusicLoop, 0.5f, 0f, 0f, true);

		SetupAvailableSymbolsPerReel();
		yield return StartCoroutine(BuildMPF());
		// Added before BuildGameView, which calls SpinController.Initialize first thing.
		SpinController = gameObject.AddComponent<MegaLuckySlotSpinController>();
		yield return StartCoroutine(BuildGameView(mpf.transform, reelsXOffset, 150, reelSpacing));
		yield return StartCoroutine(CreateSpinButton(ConfigManager.Config.GetBundleForGame(GameID), "Prefabs/Slots/MPF/crankPrefab"));
		// Signalled only after the crank exists, since the opening and spin paths use spinButton.
		InitializationHasCompleted();
	}

	public override void OnViewWillAppear(){}


	public override IEnumerator PlayOpeningAnimation()
	{
		// Not awaited, so the ten-second fade loop runs alongside the rest of the opening.
		StartCoroutine(AnimateMPFToProperScale(transform.Find("ViewAnchors/MiddleCenter").gameObject));
		yield return new WaitForSeconds(OPENING_ANIMATION_DELAY);
		yield return null;

		for(int i = 0; i < slotReels.Length; i++)
		{
			MegaLuckySlotReel sr = slotReels[i];

			// Drops each reel in turn, 0.1 s apart; coAnimateReelsIntoPlace does the same with 313
			// instead of 0.
			sr.SkipIntro(0);

			yield return new WaitForSeconds(0.1f);
		}

		// The tuned two-second span is split 60/40 around the reels-down transition sound.
		yield return new WaitForSeconds(ConfigManager.Config.MasterAnimationTuner(2f) * .6f);
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_reels_down_transition, .9f);
		yield return new WaitForSeconds(ConfigManager.Config.MasterAnimationTuner(2f) * .4f);
		StartCoroutine(SpinController.PlayOpeningAnimation());
		yield return new WaitForSeconds(0.5f);

		Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.MegaLucky_InfoView), new Dictionary<string, string>
		{
			{"st2", GetSubviewName()}
		});

		StartCoroutine(ShowSubViewHUDItems());

		// With zero tokens the paytable opens on every visit and the first-visit flag is left at
		// 0; otherwise it opens once, and the flag is set to 1.
		if(PlayerProgressManagerBase.GetInstance().tokenBalance == new decimal(0))
		{
			ShowPaytable();
		}
		else if(PlayerPrefs.GetInt("MegaLuckyFirstVisit", 0) == 0)
		{
			Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.MegaLucky_InfoClick), new Dictionary<string, string>
			{
				{"st2", GetSubviewName()}
			});

			ShowPaytable();
			PlayerPrefs.SetInt("MegaLuckyFirstVisit", 1);
		}
		// The crank stays disabled from CreateSpinButton until this point in the opening.
		spinButton.SetButtonEnabled(true);
		if(PlayerProgressManager.GetInstance().tokenBalance < GetSpinCost())
		{
			spinButton.transform.Find("Crank/PawGlow").gameObject.SetActive(false);
			spinButton.transform.Find("Crank/Rays").gameObject.SetActive(false);
		}

		yield return StartCoroutine(Base_SubViewController_PlayOpeningAnimation());
	}
		


	protected IEnumerator AnimateMPFToProperScale(GameObject mpfGO)
	{
		// Scales the anchor from the 0.8 set in SetInitialMPFScale to 1 over the tuned duration,
		// easing out.
		var tween = mpfGO.transform.scaleTo(ConfigManager.Config.MasterAnimationTuner(4.5f), 1f, false);
		tween.easeType = GoEaseType.CubicOut;
		float time = 0f;
		// Runs for about ten seconds. Each frame moves the Fade sprite toward transparent black by
		// time/50, so the step grows from almost 0 up to about 0.2 per frame.
		while(time <= 10f)
		{
			time += Time.deltaTime;
			mpf.transform.Find("Fade").GetComponent<tk2dSprite>().color = Color.Lerp(mpf.transform.Find("Fade").GetComponent<tk2dSprite>().color, new Color(0f, 0f, 0f, 0f), time/50f);
			yield return null;
		}
		yield return null;
	}

	protected IEnumerator coAnimateReelsIntoPlace()
	{
		yield return null;
		for(int i = 0; i < slotReels.Length; i++)
		{
			MegaLuckySlotReel sr = slotReels[i];
			sr.SkipIntro(313);
			yield return new WaitForSeconds(0.1f);
		}
	}

	public void ShowPaytable()
	{
		// The callback receives the created dialog; the cast yields null for any other dialog
		// type, so SetTicketCost runs only on a MegaLuckyHelpDialog.
		DialogManager.GetInstance().ShowDialogInAssetBundle(ConfigManager.Config.GetBundleForGame(GameID), "prefabs/Paytable/MlmHelpDialog", delegate(Dialog dialog) {

			MegaLuckyHelpDialog dlg = dialog as MegaLuckyHelpDialog; 
			if(dlg){
			 dlg.SetTicketCost(5);
			}
		});
	}

	public override IEnumerator PlayClosingAnimation() 
	{ 
		// Both FX groups are stopped and awaited first. Only then are the coroutainer's remaining
		// coroutines killed, before the base close runs and sound stops.
		yield return coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("WinCelebrations"));
		yield return coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("ReelsFX"));  
		coroutainer.StopAllCoroutines();
		yield return null;
		yield return Base_SubViewController_PlayClosingAnimation();
		SoundManager.GetInstance().StopAllLoopingSoundEffects();
		SoundManager.GetInstance().StopMusic();
	}

	protected IEnumerator BuildMPF()
	{
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame(GameID), "prefabs/Slots/MPF/MegaLuckySlotSlotsBG", delegate(GameObject prefab)
			{
				// The prefab must contain the Celebrate children looked up below, or Find returns
				// null and the following lines throw.
				mpf = InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.MiddleCenter, new Vector3(6, -85, -50));
				// Shrinks the middle-center anchor, not the frame, to 0.8; AnimateMPFToProperScale
				// scales that same anchor back up.
				SetInitialMPFScale(transform.Find("ViewAnchors/MiddleCenter").gameObject);
				viewObjects.Add(mpf);
				Celebration01 = mpf.transform.Find("Celebrate/MegaLuckyCelebration01").gameObject;
				Celebration02 = mpf.transform.Find("Celebrate/MegaLuckyCelebration02").gameObject;
				SymbolsHighlight = mpf.transform.Find("Celebrate/SymbolsHighlight").GetComponent<Animator>();
				// FX coroutines run on this component, so StopAllCoroutines on it leaves the
				// view's own coroutines untouched.
				coroutainer = mpf.AddComponent<FxCoroutainer>();
			}); 
	}

	protected void SetInitialMPFScale(GameObject mpfGO)
	{
		mpfGO.transform.localScale = Vector3.one * .8f;
	}

	protected IEnumerator BuildGameView(Transform subViewRenderPlaneParent, float xOffset, float yOffset, float reelXSpacing = -657, List<float> specificReelYOffsets = null)
	{
		SpinController.Initialize(this);
		gameViewXOffset = xOffset;
		int numberOfReels = NumReels();
		slotReels = new MegaLuckySlotReel[numberOfReels];
		// Always null here, so reels are built without recovered positions.
		int[][] recoveredReelsBySymbolIndex = null;
		yield return StartCoroutine(BuildSlotReels(numberOfReels, xOffset, yOffset, "prefabs/Slots/Reels/SlotSymbol", recoveredReelsBySymbolIndex, reelXSpacing));

		sidebarController = gameObject.AddComponent<GameSidebarController>();
		sidebarController.Initialize(this, -355.0f);

		metaSideBarController = gameObject.AddComponent<MetaSidebarController>();
		metaSideBarController.Initialize(this, -355.0f, 275);
		transform.parent = ViewManager.GetInstance().viewAnchor.transform;
		// Reparents the whole view under the view anchor and shifts it 154 to the right.
		transform.localPosition = new Vector3(154f, yOffset, 0.0f);
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame(GameID), "Prefabs/Slots/MPF/HelpButton", delegate(GameObject prefab)
			{
				HelpButton = sidebarController.AddSideItem(prefab);
				HelpButton.name = "HelpButton";
				var hud = HelpButton.GetComponent<HUDItem>();
				// Hiding and visible positions are identical, so HUD show/hide never moves the
				// help button horizontally.
				hud.hidingPosition = new Vector3(130, HelpButton.transform.localPosition.y, HelpButton.transform.localPosition.z);
				hud.visiblePosition = new Vector3(130, HelpButton.transform.localPosition.y, HelpButton.transform.localPosition.z);
				HelpButton.transform.GetComponent<ScalingButton>().targetObject = gameObject;
				HelpButton.GetComponent<ScalingButton>().targetObject = gameObject;
			});
	}

	public int getVisibleSymbolsPerReel()
	{
		return 1;
	}


	protected IEnumerator BuildSlotReels(int numberOfReels, float xOffset, float yOffset, string slotSymbolPrefab = "prefabs/Slots/Reels/SlotSymbol", int[][] recoveredReelsBySymbolIndex = null, float reelXSpacing = -657)
	{
		GameObject symbolPrefab = null;

		yield return AssetBundleManager.GetAssetFromBundle(ConfigManager.Config.GetBundleForGame(GameID), slotSymbolPrefab, delegate (GameObject go) {
			// A scene instance serves as the template for every reel and is destroyed once all
			// reels are built.
			symbolPrefab = GameObject.Instantiate(go) as GameObject;
		});
		symbolPrefab.transform.localScale = new Vector3(1f, 1f, 1f);

		for(int i = 0; i < numberOfReels; i++)
		{
			GameObject swGO = new GameObject("SlotReel-" + i);
			swGO.transform.parent = viewAnchors.middleCenter.transform;
			// For i = 0 both branches give xOffset. Spacing comes from the reelSpacing field; the
			// reelXSpacing parameter is not used here.
			if(i == 0){
				swGO.transform.localPosition = new Vector3(xOffset + i, yOffset, 0);
			}else{
				swGO.transform.localPosition = new Vector3(xOffset + (i * reelSpacing), yOffset, 0);
			}
			MegaLuckySlotReel sr = swGO.AddComponent<MegaLuckySlotReel>();
			slotReels[i] = sr; 
			// Each reel shows one visible symbol and takes its own row of available symbols.
			sr.CreateReel(this, symbolPrefab, symbolsAtIndexPosition, getVisibleSymbolsPerReel(), i, SymbolHeight(), AvailableSymbolsPerReel[i], null, null, yOffset);
			viewObjects.Add(swGO);
		}

		Destroy(symbolPrefab);
	}

	public IEnumerator KillPaylineCycle()
	{
		// Existing coroutines are killed before the two stop coroutines start; the reverse order
		// would kill the stops. The stops are not awaited.
		coroutainer.StopAllCoroutines();
		coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("WinCelebrations"));
		coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("ReelsFX"));
		yield return null;
	}

	public List<GameObject> GetViewObjects()
	{
		return viewObjects;
	}

	/// spinButton prefab contains both the spin button and the winmeter. They're children.

	protected IEnumerator CreateSpinButton(string bundle, string prefabPath)
	{
		// Position of the crank relative to the middle-center anchor.
		float SPIN_BUTTON_VISIBLE_X = 450; 
		float SPIN_BUTTON_VISIBLE_Y = 50; 
		float SPIN_BUTTON_VISIBLE_Z = -100;
		yield return AssetBundleManager.GetAssetFromBundle(bundle, prefabPath, delegate (GameObject prefab) {
			GameObject spinButtonGO = InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.MiddleCenter, new Vector3(SPIN_BUTTON_VISIBLE_X, SPIN_BUTTON_VISIBLE_Y, SPIN_BUTTON_VISIBLE_Z));
			viewObjects.Add(spinButtonGO);
			spinButton = spinButtonGO.GetComponent<MegaLuckySlotCrank>();
			if(spinButton == null)
			{
				spinButton = spinButtonGO.AddComponent<MegaLuckySlotCrank>();
			}
			var scalingButton = spinButtonGO.GetComponent<ScalingButton>();

			if(scalingButton != null)
			{
				scalingButton.viewCamera = CameraManager.GetInstance().ActiveCamera();
				scalingButton.targetObject = gameObject;
				scalingButton.messageName = "SpinButtonPressed";
				scalingButton.SetButtonEnabled(false);
			}

			// The state request is asynchronous and its failure callback does nothing, so the cost
			// can change after the view is already shown.
			DotNetMobileServer.GetInstance().MegaLuckyMachine_GetState((stateResult) => {
				UpdateTicketRequirement(stateResult);
			},
			() => {
				});

		});
		// Runs after the load completes; spinButton is null here if the prefab callback never ran.
		spinButton.SetButtonEnabled(false);
	}

	public int GetSpinCost()
	{
		return ticketSpinRequirement;
	}

	public bool HasTokensToSpin()
	{
		// Returns SpendTokens' result for the current cost rather than only comparing it against
		// the balance.
		return PlayerProgressManager.GetInstance().SpendTokens(ticketSpinRequirement);
	}

	public virtual IEnumerator StopSpin(int[] reelsBySymbolIndex, IMegaLuckyMachineSpinResult spinResult) 
	{
		// reelsBySymbolIndex needs at least one entry per reel. Each reel's stop coroutine is
		// started without waiting, and the loop pauses VariableReelStopTime between reels, so the
		// reels land in sequence.
		for(int i = 0; i < slotReels.Length; i++)
		{
			MegaLuckySlotReel sr = slotReels[i];
			int[] tmp = {reelsBySymbolIndex[i]};
			StartCoroutine(sr.StopSpin(tmp));
			SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GameID), SoundList.Garvetra_MLM_Index, 1f);
			yield return new WaitForSeconds(SpinController.VariableReelStopTime);
		}

		// Centres the sound manager's stereo pan once all stops are issued.
		SoundManager.GetInstance().GetComponent<AudioSource>().panStereo = 0;
	}

	public virtual void AllCelebrations(string type, long totalWinnings) 
	{
		// A win with a type is logged with its type and amount; everything else is logged with the
		// subview name only.
		if(totalWinnings > 0 && type != "None")
		{
			Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters(
				ConfigManager.GetAnalytics<SlotsAnalyticsConfig>()
				.GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWin), new Dictionary<string, string>
				{
					{"st2", GetSubviewName()},
					{"st3", type},
					{"v", totalWinnings.ToString()}
				});
		}
		else
		{
			Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters(
				ConfigManager.GetAnalytics<SlotsAnalyticsConfig>()
				.GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWin), new Dictionary<string, string>
				{
					{"st2", GetSubviewName()}
				});

		}
		// Any type other than these three, including "None", triggers no effect.
		switch(type)
		{
			case "Credits":
				StartCoroutine(EffectsManager.GetInstance<SlotsEffectsManager>().coAllPaylineWinMedium(totalWinnings, GameName(),
					false, -309, ChipMeter.instance.AddClaim(totalWinnings), viewAnchors.middleCenter.transform.position,
					16, true, 1f));
				break;
			case "XP":
				EffectsManager.GetInstance().CreateXPChips(viewAnchors.middleCenter.transform.position, totalWinnings, 16);
				break;
			case "Premium":
				EffectsManager.GetInstance().CreateTokenChipsWithClaim(viewAnchors.middleCenter.transform.position, TokenMeter.instance.AddClaim(totalWinnings), totalWinnings, 16);
				break;
		}
	}

	public override string GetSubviewName()
	{
		return "MegaLuckyMachine";
	}

	public void UpdateTicketRequirement(IMegaLuckyMachineState stateResult)
	{
		if(stateResult != null)
		{
			ticketSpinRequirement = stateResult.PremiumCostPerSpin;
			// Updates the crank's displayed ticket cost to match the server value.
			spinButton.GetComponent<MegaLuckySlotCrank>().ChangeTicketText(ticketSpinRequirement);
		}
	}
}
