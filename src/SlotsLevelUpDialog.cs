/*
 * Slots level-up dialog that, after the base dialog content, shows what the current level unlocks:
 * a new game card or the MLM card, plus a line-bet or auto-spin amount. Awake finds and hides each
 * award panel and subscribes to asset-bundle cache clean-up, which OnDestroy undoes. Awake also
 * starts a timed auto-dismiss when dialogs should auto-dismiss or the slot view is auto-spinning.
 * Pressing a card starts the matching view transition. OnOk may stop auto-spin and queue the MLM
 * education dialog before the base close logic runs.
 */
using System;
using System.Collections;
using DorveRo.Analytics;
using UnityEngine;

public class SlotsLevelUpDialog : LevelUpDialog
{
	protected const float GAME_CARD_SCALE_SPEED = 1.5f;

	private GameObject gameUnlockAwardObject;
	private GameObject gameUnlockText;
	private GameObject gameCardObject;
	private ProgressCard gameCard;

	private GameObject slmUnlockAwardObject;
	private GameObject slmUnlockText;
	private GameObject slmCardObject;

	private GameObject autoSpinUnlockAwardObject;
	private tk2dTextMesh autoSpinNumberText;

	private GameObject lineBetUnlockAwardObject;
	private tk2dTextMesh lineBetAmountText;

	/// <summary>
	/// Target scale for the game card pop-in; the MLM card scales to one instead.
	/// </summary>
	protected Vector3 GAME_CARD_SCALE = new Vector3(0.75f, 0.75f, 1f);

	protected override void Awake()
	{
		base.Awake();

		// Child game object references. Game unlock...
		gameUnlockAwardObject = GameObjectUtils.GetChildGameObjectByName(BodyObject, "InnerContentArea/ChangeableAward/GameUnlockAward");
		gameCardObject = GameObjectUtils.GetChildGameObjectByName(gameUnlockAwardObject, "GameCard");
		gameUnlockText = GameObjectUtils.GetChildGameObjectByName(gameUnlockAwardObject, "NewGameLabelText");
		gameCard = gameCardObject.GetComponent<ProgressCard>();
		// Each award panel starts inactive; DisplayUnlockedItem turns on only the ones that apply
		// to this level.
		gameUnlockAwardObject.SetActive(false);

		// Child game object references. SLM unlock...
		slmUnlockAwardObject = GameObjectUtils.GetChildGameObjectByName(BodyObject, "InnerContentArea/ChangeableAward/SLMUnlockAward");
		slmCardObject = GameObjectUtils.GetChildGameObjectByName(slmUnlockAwardObject, "SLMCard");
		slmUnlockText = GameObjectUtils.GetChildGameObjectByName(gameUnlockAwardObject, "SLMLabelText");
		slmUnlockAwardObject.SetActive(false);

		// Child game object references. AutoSpin unlock...
		autoSpinUnlockAwardObject = GameObjectUtils.GetChildGameObjectByName(BodyObject, "InnerContentArea/ChangeableAward/AutoSpinUnlockAward");
		autoSpinNumberText = GameObjectUtils.GetChildGameObjectByName(autoSpinUnlockAwardObject, "FakeAutoSpinButton/Text").GetComponent<tk2dTextMesh>();
		autoSpinUnlockAwardObject.SetActive(false);

		lineBetUnlockAwardObject = GameObjectUtils.GetChildGameObjectByName(BodyObject, "InnerContentArea/ChangeableAward/LineBetUnlockAward");
		lineBetAmountText = GameObjectUtils.GetChildGameObjectByName(lineBetUnlockAwardObject, "BetBox/BetAmount/Text").GetComponent<tk2dTextMesh>();
		lineBetUnlockAwardObject.SetActive(false);

		// Listen for the deletion of cached AB
		EventManager.AssetBundleCacheClean += RefreshGameCard;

		// Auto dismiss if we're in auto spin mode.
		SlotsSubView currentView = ViewManager.GetInstance().GetViewController().GetSubview() as SlotsSubView;
		// Either condition starts DismissDialog, which closes the dialog through OnOk after 3.5
		// seconds without user input.
		if (DialogManager.GetInstance().shouldAutoDismissDialogs ||
			(currentView != null && currentView.CurrentSpinController != null && currentView.CurrentSpinController.IsAutoSpinMode()))
		{
			StartCoroutine(DismissDialog());
		}
	}

	protected override void OnDestroy()
	{
		// Matches the subscription in Awake so a destroyed dialog is no longer called on cache
		// clean-up.
		EventManager.AssetBundleCacheClean -= RefreshGameCard;
		base.OnDestroy();
	}

	// Display - Game Unlock
	private void DisplayGameUnlock()
	{
		string gameId = GameManager.GetInstance().GetGameUnlockedAtLevel(currentLevel);
		// Starts at zero scale and is tweened to GAME_CARD_SCALE over 1.5 seconds with a bounce;
		// the tween is created paused, then played through EffectsManager.ForceTweenPlay.
		gameUnlockAwardObject.transform.localScale = Vector3.zero;
		gameUnlockAwardObject.SetActive(true);
		gameCard.Init(GameManager.GetInstance().GetGameCard(gameId));
		gameCard.DownloadIfRequired();

		ScalingButton button = gameCardObject.GetComponent<ScalingButton>();
		// The game id stored in Tag is read back by GameCardPressed to choose the game to launch.
		button.ButtonPressedEvent += GameCardPressed;
		button.Tag = gameId;

		GoTween tween = gameUnlockAwardObject.transform.scaleTo(GAME_CARD_SCALE_SPEED, GAME_CARD_SCALE);
		tween.easeType = GoEaseType.BounceOut;
		tween.pause();
		EffectsManager.GetInstance().ForceTweenPlay(tween);
	}

	// Display - MLM Unlock
	private void DisplayMLMUnlock()
	{
		slmUnlockAwardObject.transform.localScale = Vector3.zero;
		slmUnlockAwardObject.SetActive(true);

		ScalingButton button = slmCardObject.GetComponent<ScalingButton>();
		button.ButtonPressedEvent +=MLMCardPressed;

		GoTween tween = slmUnlockAwardObject.transform.scaleTo(GAME_CARD_SCALE_SPEED, Vector3.one);
		tween.easeType = GoEaseType.BounceOut;
		tween.pause();
		EffectsManager.GetInstance().ForceTweenPlay(tween);
	}

	/// Handler for when a cached AB is deleted.  Only the Game card uses ABs in this view.
	private void RefreshGameCard()
	{
		this.gameCard.Refresh();
	}

	// Display - AutoSpin Unlock
	private void DisplayAutoSpinUnlock()
	{
		int autoSpinAmmount = GameManager.GetInstance().GetAutoSpinUnlockedAtLevel(currentLevel);
		tk2dTextMeshUtils.SetText(autoSpinNumberText, autoSpinAmmount.ToString());
		autoSpinUnlockAwardObject.SetActive(true);

		// Hide new game text
		if (gameUnlockText != null && gameUnlockText.activeSelf)
		{
			gameUnlockText.SetActive(false);
		}
		// Hide SLM text
		if (slmUnlockText != null && slmUnlockText.activeSelf)
		{
			slmUnlockText.SetActive(false);
		}

		// Log event
		var universalAnalyticsManager = Singleton<UniversalAnalyticsManager>.Instance;
		var trackingEvent = ConfigManager.Analytics.GetCommonTrackingEvent(DorveRo.Analytics.TrackingCommon.LevelUp_AutoSpinUnlock);
		// The unlocked amount is sent as parameter "v"; the line-bet method logs the same way
		// under its own tracking event.
		var contextSets = new System.Collections.Generic.Dictionary<string, string> { { "v", autoSpinAmmount.ToString() } };
		universalAnalyticsManager.LogEventWithParameters(trackingEvent, contextSets, null);
	}

	// Display - LineBet Unlock
	private void DisplayLineBetUnlock()
	{
		long lineBetAmount = GameManager.GetInstance().GetLineBetUnlockedAtLevel(currentLevel);
		tk2dTextMeshUtils.SetText(lineBetAmountText, lineBetAmount.ToString());
		lineBetUnlockAwardObject.SetActive(true);
		
		// Hide new game text
		if (gameUnlockText != null && gameUnlockText.activeSelf)
		{
			gameUnlockText.SetActive(false);
		}
		// Hide SLM text
		if (slmUnlockText != null && slmUnlockText.activeSelf)
		{
			slmUnlockText.SetActive(false);
		}

		// Log event
		var universalAnalyticsManager = Singleton<UniversalAnalyticsManager>.Instance;
		var trackingEvent = ConfigManager.Analytics.GetCommonTrackingEvent(DorveRo.Analytics.TrackingCommon.LevelUp_LineUnlock);
		var contextSets = new System.Collections.Generic.Dictionary<string, string> { { "v", lineBetAmount.ToString() } };
		universalAnalyticsManager.LogEventWithParameters(trackingEvent, contextSets, null);
	}

	private IEnumerator DismissDialog() {
		float elapsedTime = 0;
		float duration = 3.5f;

		// Time is summed from TimeManager.DeltaTime each frame, so the 3.5-second wait follows
		// that clock rather than real time.
		while (elapsedTime < duration) {
			elapsedTime += TimeManager.GetInstance().DeltaTime;
			yield return null;
		}

		this.OnOk();
	}

	// Base Override - Display the rewward information specific to this unlock
	protected override void DisplayUnlockedItem()
	{
		base.DisplayUnlockedItem();

		// Game unlock takes priority over MLM, and line bet over auto-spin, so at most two panels
		// show: one card and one amount.
		if (GameManager.GetInstance().IsGameUnlockedAtLevel(currentLevel)) 
		{
			DisplayGameUnlock();
		} 
		else if(GameManager.GetInstance().IsMLMUnlockedAtLevel(currentLevel))
		{
			DisplayMLMUnlock();
		}

		if (GameManager.GetInstance().IsLineBetUnlockedAtLevel(currentLevel))
		{
			DisplayLineBetUnlock();
		}
		else if(GameManager.GetInstance().IsAutoSpinUnlockedAtLevel(currentLevel))
		{
			DisplayAutoSpinUnlock();
		}
	}

	// Begin Transition - User Clicked Continue Playing
	public void GameCardPressed(BaseButton button)
	{
		// A card that cannot launch yet triggers its download instead. Once it can launch, the id
		// is saved as the last played game and input is turned off before the transition, so a
		// second press does not start another.
		if (gameCard.IsLaunchable())
		{
			PlayerPrefs.SetString("lastplayedgame", (string)button.Tag);
			button.IsAcceptingInput = false;
			EventManager.OnTransitionToGame((string)button.Tag, null, ViewTransition.Type.GAME, false);
		}
		else
		{
			this.gameCard.DownloadIfRequired();
		}
	}

	// Begin Transition - User Clicked Continue Playing
	public void MLMCardPressed(BaseButton button)
	{
		// Unity appends "(Clone)" to instantiated object names, so this detects that the MLM view
		// is already open; all dialogs are then dismissed instead of transitioning again.
		if (ViewManager.GetInstance().GetViewController().GetSubview().name == "MegaLuckyMachine(Clone)")
		{
			button.IsAcceptingInput = false;
			DialogManager.GetInstance().DismissAllDialogs();
			return;
		}
		button.IsAcceptingInput = false;
		EventManager.OnTransitionToMegaLuckyMachine("MegaLuckyMachine", ViewTransition.Type.MEGALUCKYMACHINE);
	}

	// Base Override - User clicked the 'Ok' button
	public override void OnOk() 
	{
		// Check if slotslevelupdialog needs to throw MLM Education before showing the dialog
		if (PlayerProgressManager.GetInstance().IsInPromoGroupOfSubstringPromoID("MLMABTest", "ForceMLMOnLevel") && GameManager.GetInstance().IsMLMFirstUnlockedAtLevel(currentLevel)) 
		{
			// Check if the current slot view is in AutoSpin
			SlotsSubView currentView = ViewManager.GetInstance().GetViewController().GetSubview() as SlotsSubView;
			// This block runs only for players in the matching promo group on the level where MLM
			// first unlocks. Auto-spin is stopped first. Then, unless the MLM view is current, the
			// education dialog opens with its close button hidden and forceToMLM set.
			if (currentView != null && currentView.CurrentSpinController != null && currentView.CurrentSpinController.IsAutoSpinMode())
			{
				// Stop current spin controller
				currentView.CurrentSpinController.StopAutoSpin(false);
			}

			if (ViewManager.GetInstance().GetViewController().GetSubview().name != "MegaLuckyMachine(Clone)")
			{
				DialogManager.GetInstance().ShowDialogInAssetBundle("main", "prefabs/Dialogs/MLMEducationDialog", x=> 
					{
					x.closeButton.SetActive(false);
					(x as MegaLuckyMachineEducationDialog).forceToMLM = true;
					}, DialogManager.DialogTagEnum.None, null, false);
			}
		}
		// base.OnOk runs in every case, after any education dialog has been requested.
		base.OnOk();
	}
}
