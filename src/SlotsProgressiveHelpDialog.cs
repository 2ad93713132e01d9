/*
 * Runs the progressive jackpot help dialog on top of SliderDialog. Awake caches child objects by
 * fixed paths, Start attaches a DialogMask, and SetupDialog fills a horizontal slider with one
 * ProgressiveWinner card for each win event that paid more than zero, sets the bet texts and sizes
 * the step-three subsymbol. Once the dialog finishes animating in, coHelpSequence loops without
 * end: it steps the bet up from level 5 with button-press tweens until the bet reaches the
 * progressive minimum, turns the spin button orange, flies section one out and section two in,
 * shows the subsymbol's large effect, then flies both back. The slider drag handler keeps
 * cardIndex within the card range.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DorveRo.MyVegas.Mobile.Meta.Progressive.Models;
using DorveRo.MyVegas.Mobile.Slots.Meta.Progressive;

public class SlotsProgressiveHelpDialog : SliderDialog
{
	/// <summary>
	/// Seconds used by coHelpSequence for the first hold, the press hold, the interval and tween
	/// time of each press, the pause after the target bet is reached, the section fly tweens and
	/// how long the subsymbol effect stays on.
	/// </summary>
	protected const float INITIAL_TUTORIAL_HOLD_TIME = .25f;
	protected const float BET_BUTTON_TUTORIAL_HOLD_TIME = .15f;
	protected const float BET_BUTTON_TUTORIAL_INTERVAL_TIME = .85f;
	protected const float TUTORIAL_END_TIME = 2f;
	protected const float HELP_SECTION_FLY_TIME = .5f;
	protected const float STEP3_TUTORIAL_TIME = 4f;

	/// <summary>
	/// Rebuilt by each SetupDialog call; it holds only winners whose amountWon is above zero, in
	/// event order.
	/// </summary>
	public IList<ProgressiveWinner> Winners { get; private set; }

	private GameObject winnerSlider;
	private GameObject dialogMaskObject;

	/// <summary>
	/// Spacing between winner cards and the slider's CARD_OFFSET; cards start at x -550, so card n
	/// sits at -550 + 300n.
	/// </summary>
	private float winnerObjectWidth = 300;

	private tk2dBaseSprite step2ButtonFill;
	private tk2dTextMesh step2ButtonText;
	private tk2dTextMesh step1Text;

	private GameObject step1GO;
	private SlotsProgressiveSubsymbol step3Symbol;

	private GameObject step1ButtonEffectActive;
	private GameObject step1ButtonEffectIdle;
	private GameObject step2ButtonEffectActive;

	private GameObject helpSection1GO;
	private GameObject helpSection2GO;

	/// <summary>
	/// Spin button fill color: green while the bet climbs, orange once the target bet is reached.
	/// </summary>
	protected Color NORMAL_BUTTON_COLOR = new Color(126f/255, 255f/255, 0f/255, 1f);
	protected Color JACKPOT_BUTTON_COLOR = new Color(250f/255, 175f/255, 25f/255, 1f);

	/// <summary>
	/// shouldCreateLeftRightButtons is cleared before base.Awake runs. Every lookup below uses a
	/// fixed child path that has to match the dialog prefab's hierarchy.
	/// </summary>
	protected override void Awake()
	{
		shouldCreateLeftRightButtons = false;
		base.Awake();

		// Get the reference to the mask object before overwriting it.
		dialogMaskObject = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "Body/InnerTextBackground");

		winnerSlider = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "Body/RecentWinners/WinnersSlider/anchor/ui");
		step2ButtonFill = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "Body/InnerContentArea/HelpSection1/StepTwo/SpinButton/Fill").GetComponent<tk2dBaseSprite>();
		step2ButtonText = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "Body/InnerContentArea/HelpSection1/StepTwo/SpinButton/amount").GetComponent<tk2dTextMesh>();
		step1Text = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "Body/InnerContentArea/HelpSection1/StepOne/BetBox/BetAmount/Text").GetComponent<tk2dTextMesh>();
		step1GO = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "Body/InnerContentArea/HelpSection1/StepOne/BetBox/NP-betLinePlusButton");

		step1ButtonEffectActive = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "Body/InnerContentArea/HelpSection1/StepOne/BetBox/NP-betLinePlusButton/progressiveBetLineActive");
		step1ButtonEffectIdle = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "Body/InnerContentArea/HelpSection1/StepOne/BetBox/NP-betLinePlusButton/progressiveBetLineIdle");
		step2ButtonEffectActive = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "Body/InnerContentArea/HelpSection1/StepTwo/SpinButton/progressiveSpinButtonEffect");

		helpSection1GO = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "Body/InnerContentArea/HelpSection1");
		helpSection2GO = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "Body/InnerContentArea/HelpSection2");

		step3Symbol = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "Body/InnerContentArea/HelpSection2/ProgressiveSubsymbol").GetComponent<SlotsProgressiveSubsymbol>();
	}

	/// <summary>
	/// The mask goes on the cached InnerTextBackground before base.Start. Its callback renames the
	/// created mask object, parents it under that object, sets its local z to 1 and moves it to the
	/// popup layer.
	/// </summary>
	protected override void Start()
	{
		DialogMask mask = dialogMaskObject.AddComponent<DialogMask>();
		StartCoroutine(mask.coCreate(DialogMask.AnchorType.DIALOG, 4f, 4f, 0f, 0f, Vector3.zero, delegate(GameObject maskGO)
		{
			maskGO.name = "UIDialogMask";
			maskGO.transform.parent = mask.transform;
			maskGO.transform.localPosition = new Vector3(maskGO.transform.localPosition.x, maskGO.transform.localPosition.y, 1);
			CameraUtils.SetLayerRecursively(maskGO, LayerMask.NameToLayer(LayerUtil.GetPopupLayerName()));
		}));
		maskScale = new Vector3(0.9f, 1f, 1f);

		base.Start();
	}

	/// <summary>
	/// Events with amountWon of 0 or less are skipped, so the cards stay evenly spaced with no
	/// gaps. Each card is scaled to 0.8, placed at the running x offset, added to cards for the
	/// slider and moved to layer 14; e.g. three paying wins land at x -550, -250 and 50.
	/// </summary>
	public void SetupDialog(ProgressiveDataModelElement progressiveData)
	{
		Winners = new List<ProgressiveWinner>();
		float currentObjectOffsetX = -550f;
		float currentObjectOffsetY = 0f;
		GameObject winnerPrefab = Resources.Load("Prefabs/Meta/Progressives/ProgressiveWinnerObj") as GameObject;
		foreach(ProgressiveWinEventModel progressiveWin in progressiveData.WinEvents)
		{
			if(progressiveWin.amountWon > 0)
			{
				GameObject winnerObject = Instantiate(winnerPrefab) as GameObject;
				winnerObject.transform.parent = this.winnerSlider.transform;
				ProgressiveWinner winner = winnerObject.GetComponent<ProgressiveWinner>();
				Winners.Add(winner);
				winner.SetupWinner(progressiveWin.facebookId, progressiveWin.amountWon);

				winnerObject.transform.localScale = Vector3.one * 0.8f;
				winnerObject.transform.localPosition = new Vector3(currentObjectOffsetX, currentObjectOffsetY, 0);
				currentObjectOffsetX += winnerObjectWidth;
				cards.Add(winnerObject);

				Util.SetLayerRecursively(winnerObject, 14);
			}
		}

		// Scrolls the slider so the card at cardIndex sits in the first slot; e.g. cardIndex 2
		// moves it to x -600.
		winnerSlider.transform.localPosition = new Vector3(cardIndex * (-winnerObjectWidth), 0, -1f);
		SetupSlider();

		long currentStartingBetAmount = MetaControllers.GetInstance().ProgressiveController.GetCurrentBetAmount();
		long currentStartingBetPerLine = MetaControllers.GetInstance().ProgressiveController.GetCurrentBetPerLine();

		long targetBetAmount = MetaControllers.GetInstance().ProgressiveController.getCurrentProgressiveMinBet();

		// When the current bet already meets the progressive minimum, the texts fall back to bet
		// level 5, where coHelpSequence starts; otherwise they show the player's current bet and
		// bet per line.
		if(currentStartingBetAmount >= targetBetAmount)
		{
			currentStartingBetAmount = MetaControllers.GetInstance().ProgressiveController.GetBetAmountForBetLevel(5);
			currentStartingBetPerLine = MetaControllers.GetInstance().ProgressiveController.GetBetPerLineForBetLevel(5);
		}

		tk2dTextMeshUtils.SetText(step1Text, currentStartingBetPerLine.ToString());
		tk2dTextMeshUtils.SetText(step2ButtonText, currentStartingBetAmount.ToString());

		// Width 256 equals the subsymbol's base, so initilize adds no width, and height 300 adds
		// 220 over the base of 80.
		step3Symbol.initilize(SlotsMetaControllers.GetInstance().SlotsProgressiveController.progressiveGameData.colorTop, SlotsMetaControllers.GetInstance().SlotsProgressiveController.progressiveGameData.colorBottom, 256f, 300f, SlotsMetaControllers.GetInstance().SlotsProgressiveController.progressiveLevelData);
	}

	/// <summary>
	/// The scroll bound spans cards.Count - 3 card widths; e.g. 5 cards give a maximum of 600, and
	/// fewer than three give a negative bound.
	/// </summary>
	protected void SetupSlider()
	{
		CARD_OFFSET = winnerObjectWidth;
		SLIDE_SPEED = 6f;
		PAGE_DRAG_THRESHOLD = 50f;
		UpdateSlider();
		slider.SetUIBounds(0f, 0f, ((cards.Count-3)*CARD_OFFSET), 0f);
	}

	/// <summary>
	/// A drag must pass half a card width to move; past that, each further full card width adds one
	/// card, clamped to 0 through cards.Count - 3. E.g. with CARD_OFFSET 300, a drag of +500 leaves
	/// 350, and 350 / 300 = 1, so it moves two cards toward index 0, while +140 moves nothing.
	/// UpdateUI runs in every case.
	/// </summary>
	protected override void OnSliderEndDrag(Slider slider, Vector2 dragOffset)
	{
		if (Mathf.Abs(dragOffset.x) > CARD_OFFSET / 2)
		{
			if (dragOffset.x > 0 && cardIndex > 0)
			{
				int fSwipesToGo = 1;
				int fExtraSwipe = (int)(dragOffset.x - (CARD_OFFSET / 2));
				fSwipesToGo += (fExtraSwipe / (int)CARD_OFFSET);
				if (cardIndex - fSwipesToGo < 0)
				{
					fSwipesToGo = cardIndex;
				}
				cardIndex -= fSwipesToGo;
			}
			else if (dragOffset.x < 0 && (cardIndex < (cards.Count-3)))
			{
				int fSwipesToGo = 1;
				int fExtraSwipe = (int)(Mathf.Abs(dragOffset.x) - (CARD_OFFSET / 2));
				fSwipesToGo += (fExtraSwipe / (int)CARD_OFFSET);
				if (cardIndex + fSwipesToGo > (cards.Count-3))
				{
					fSwipesToGo = (cards.Count-3) - cardIndex;
				}
				cardIndex += fSwipesToGo;
			}
		}
		UpdateUI();
	}

	/// <summary>
	/// Loops without end until the dialog's coroutines stop. Section two starts hidden and parked
	/// two world widths to the right. If bet level 5 already meets the target, the press loop is
	/// skipped and each pass goes straight to the jackpot step.
	/// </summary>
	protected IEnumerator coHelpSequence()
	{
		long targetBetAmount = MetaControllers.GetInstance().ProgressiveController.getCurrentProgressiveMinBet();

		int startingBetLevel = 5; // We are resetting both helpers to this level on open so they should always keep starting from this point unless something changed.
		long startingBetAmount = MetaControllers.GetInstance().ProgressiveController.GetBetAmountForBetLevel(startingBetLevel);
		long startingBetPerLine = MetaControllers.GetInstance().ProgressiveController.GetBetPerLineForBetLevel(startingBetLevel);

		tk2dTextMeshUtils.SetText(step2ButtonText, startingBetAmount.ToString());
		tk2dTextMeshUtils.SetText(step1Text, startingBetPerLine.ToString());

		helpSection2GO.SetActive(false);
		helpSection2GO.transform.position = new Vector3(ScreenUtils.WorldWidth * 2f, helpSection2GO.transform.position.y, helpSection2GO.transform.position.z);

		while(true)
		{
			step2ButtonFill.color = NORMAL_BUTTON_COLOR;
			yield return new WaitForSeconds(INITIAL_TUTORIAL_HOLD_TIME);
			long currentBetAmount = startingBetAmount;
			int iterationCounter = startingBetLevel;
			while(currentBetAmount < targetBetAmount)
			{
				// Each pass acts out one press of the plus button: wait, press tween, tap effect,
				// hold, a bet-increase sound with the release tween, then the texts move to the
				// next level.
				yield return new WaitForSeconds(BET_BUTTON_TUTORIAL_INTERVAL_TIME);

				GoTween buttonPress = step1GO.transform.scaleTo(0.1f, BET_BUTTON_TUTORIAL_INTERVAL_TIME);
				yield return StartCoroutine(buttonPress.waitForCompletion());

				// The tap effect is placed 10 units toward negative z from the button.
				Vector3 pos = new Vector3(step1GO.transform.position.x, step1GO.transform.position.y, step1GO.transform.position.z - 10f);
				EffectsManager.GetInstance().SmallEffectsCtrller.CreateTapEffectAtPosition(pos, 14);

				yield return new WaitForSeconds(BET_BUTTON_TUTORIAL_HOLD_TIME);

				GoTween buttonRelease = step1GO.transform.scaleTo(0.1f, 1.0f);
				SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_bet_increase);

				yield return StartCoroutine(buttonRelease.waitForCompletion());

				// Moves up one level and reads its amounts; e.g. if level 7 is the first whose bet
				// meets the target, two presses are shown, 5 to 6 to 7.
				iterationCounter++;
				currentBetAmount = MetaControllers.GetInstance().ProgressiveController.GetBetAmountForBetLevel(iterationCounter);
				tk2dTextMeshUtils.SetText(step1Text, MetaControllers.GetInstance().ProgressiveController.GetBetPerLineForBetLevel(iterationCounter).ToString());
				tk2dTextMeshUtils.SetText(step2ButtonText, currentBetAmount.ToString());
			}

			// This starts the transition to the 2nd tutorial area
			step1ButtonEffectActive.SetActive(false);
			step1ButtonEffectIdle.SetActive(true);
			step2ButtonEffectActive.SetActive(true);
			SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_prog_activate);
			step2ButtonFill.color = JACKPOT_BUTTON_COLOR;
			yield return new WaitForSeconds(TUTORIAL_END_TIME);

			helpSection2GO.SetActive(true);
			// Section one flies three world widths left while section two slides to local x 0,
			// both with BackIn easing over the fly time.
			helpSection1GO.transform.positionTo(HELP_SECTION_FLY_TIME, new Vector3(-ScreenUtils.WorldWidth * 3, helpSection1GO.transform.position.y, helpSection1GO.transform.position.z)).easeType = GoEaseType.BackIn;
			helpSection2GO.transform.localPositionTo(HELP_SECTION_FLY_TIME, new Vector3(0, helpSection2GO.transform.localPosition.y, helpSection2GO.transform.localPosition.z)).easeType = GoEaseType.BackIn;

			//wait for the section to finish animating in before we start the animation for the jackpot trigger section
			yield return new WaitForSeconds(HELP_SECTION_FLY_TIME);

			// Index 4 picks the large effect pair, and the clones take the subsymbol's own layer.
			step3Symbol.showEffect(4, step3Symbol.gameObject.layer);
			SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_prog_index_05, 1f, 0.5f);
			// While section two shows, section one is hidden, its texts and button effects go back
			// to the starting state, and it is parked two world widths right, ready to fly back
			// in.
			helpSection1GO.SetActive(false);
			tk2dTextMeshUtils.SetText(step1Text, startingBetPerLine.ToString());
			tk2dTextMeshUtils.SetText(step2ButtonText, startingBetAmount.ToString());

			step1ButtonEffectActive.SetActive(true);
			step1ButtonEffectIdle.SetActive(false);
			step2ButtonEffectActive.SetActive(false);

			helpSection1GO.transform.position = new Vector3(ScreenUtils.WorldWidth * 2f, helpSection1GO.transform.position.y, helpSection1GO.transform.position.z);
			yield return new WaitForSeconds(STEP3_TUTORIAL_TIME);

			// Reverse swap: section two flies left and section one returns to local x 0 while
			// hideEffect stops the subsymbol's particles; after the fly time section two is parked
			// and hidden again, so the next pass starts as the first one did.
			helpSection1GO.SetActive(true);

			step2ButtonFill.color = NORMAL_BUTTON_COLOR;
			helpSection2GO.transform.positionTo(HELP_SECTION_FLY_TIME, new Vector3(-ScreenUtils.WorldWidth * 3, helpSection2GO.transform.position.y, helpSection2GO.transform.position.z)).easeType = GoEaseType.BackIn;
			helpSection1GO.transform.localPositionTo(HELP_SECTION_FLY_TIME, new Vector3(0, helpSection1GO.transform.localPosition.y, helpSection1GO.transform.localPosition.z)).easeType = GoEaseType.BackIn;
			step3Symbol.hideEffect();
			yield return new WaitForSeconds(HELP_SECTION_FLY_TIME);

			helpSection2GO.transform.position = new Vector3(ScreenUtils.WorldWidth * 2f, helpSection2GO.transform.position.y, helpSection2GO.transform.position.z);
			helpSection2GO.SetActive(false);
		}
	}

	/// <summary>
	/// Each call starts a fresh instance of the help loop once the open animation has finished.
	/// </summary>
	public override void OnAnimateInComplete()
	{
		base.OnAnimateInComplete();
		StartCoroutine(coHelpSequence());
	}
}
