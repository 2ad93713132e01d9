/*
 * Drives a HUD widget that tracks bingo balls collected toward a bingo round. It has three parts:
 * a bet banner that fades in and out with slot spins and bet changes, a sliding arm (bar, meter
 * wedge and progress bar) that opens while a ball is added, and a ticket odometer that bursts
 * particles when the prize changes. Boolean flags and stored coroutine handles stop overlapping
 * fades and slides and let a later request restart the hold timer. SetupBingoAccumulator must
 * supply the controller before Update, coShow or any state method runs, because they all read
 * Controller.
 */
using System.Collections;
using UnityEngine;

public class BingoAccumulator : MetaHUDItem
{
	/// <summary>
	/// Banner alpha tweens use fadeTransitionTime. betBannerHoldTime is the delay before both the
	/// banner fade-out and the bar auto-close.
	/// </summary>
	private const float fadeTransitionTime = 0.4f;
	private const float betBannerHoldTime = 6f;
	/// <summary>
	/// Open and close slides both last armTransitionTime. Each waits 0.25 - 0.15 = 0.1 s and then
	/// fades the description over 0.15 s, so the text fade ends when the slide ends.
	/// </summary>
	private const float armTransitionTime = 0.25f;
	private const float armHoldOpenTime = 6f;

	/// <summary>
	/// Starting at -1 means the first UpdateAccumulatorState sees a mismatch with any non-negative
	/// hopper count, so it loads the count and refreshes the ball sprites.
	/// </summary>
	private int BingoBallCount = -1;

	/// <summary>
	/// showing is true after a fade-in finishes. fadingIn and fadingOut are true while a tween
	/// runs. fadeInBetBanner returns early while showing or fadingIn is set.
	/// </summary>
	private bool betBannerIsShowing;

	private bool betBannerIsFadingIn;

	private bool betBannerIsFadingOut;

	/// <summary>
	/// Holds the pending delayed fade-out, so a repeat fade-in can restart the hold timer and a
	/// fade-out can cancel it.
	/// </summary>
	private Coroutine WaitToFade;

	/// <summary>
	/// SpinStartHandler starts a fade-out only when this is null. It is set to null only in
	/// fadeInBetBanner, when a fade-in interrupts a fade-out that is running.
	/// </summary>
	private Coroutine FadeOutCoroutine;

	/// <summary>
	/// Bar flags follow the banner's pattern. showBar and hideBar each wait while the opposite
	/// transition is in progress.
	/// </summary>
	private bool barIsOpen;

	private bool barIsOpening;

	private bool barIsClosing;

	/// <summary>
	/// Pending auto-close started by showBar. hideBar cancels it so a manual close and the timer
	/// don't both run.
	/// </summary>
	private Coroutine WaitToClose;

	/// <summary>
	/// Open positions and scales come from the scene layout in SetupBingoAccumulator. Closed
	/// positions are the open ones shifted right on x.
	/// </summary>
	private Vector3 openMeterPos;

	private Vector3 closedMeterPos;

	private Vector3 openDescTextPos;

	private Vector3 closedDescTextPos;

	private Vector3 openBarScale;

	/// <summary>
	/// Closed scales have zero x, so the bar sprites collapse horizontally and keep their height.
	/// </summary>
	private Vector3 closedBarScale;

	private Vector3 openBarFillScale;

	private Vector3 closedBarFillScale;

	private Vector3 openBarCountFillScale;

	private Vector3 closedBarCountFillScale;

	private Vector3 openBarShadowScale;

	private Vector3 closedBarShadowScale;

	private Vector3 openProgressPos;

	private Vector3 closedProgressPos;

	public tk2dSprite BingoLogo;

	public GameObject SpecialEffectObject;

	public OdometerWidgetController TicketOdometer;

	public tk2dSlicedSprite BetBanner;

	public tk2dTextMesh BetBannerText;

	public tk2dSprite BetBannerArrow;

	public ProgressBarController ProgressBar;

	public GameObject ProgressMeterSprite;

	public tk2dTextMesh descriptionText;

	public Animator AccumAnimator;

	public tk2dSlicedSprite AccumArmSprite;

	public GameObject roundel;

	public GameObject bar;

	public GameObject barFill;

	public GameObject barCountFill;

	public GameObject barShadow;

	public GameObject meter;

	public GameObject meterFill;

	public WheelWedge meterWedge;

	public ParticleSystem bubbleEffect;

	public ParticleSystem coinGlowEffect;

	public ParticleSystem coinPulseEffect;

	public ParticleSystem TicketChangeEffect;

	/// <summary>
	/// UpdateUIState activates a leading share of these ball objects in list order.
	/// </summary>
	public System.Collections.Generic.List<GameObject> BallList;

	private ScalingButton ButtonComponent;

	private BingoController Controller;

	/// <summary>
	/// Latches true the first time Update sees the event is over, and is never cleared.
	/// </summary>
	private bool bingoEventNowOver = false;

	/// <summary>
	/// Last bet qualification. While it is true, a finished paid spin does not bring the banner
	/// back.
	/// </summary>
	private bool betLevelReached = false;

	/// <summary>
	/// Set elsewhere. BingoBetLevel plays qualify or non-qualify sounds only once it is true.
	/// </summary>
	public bool viewInitComplete = false;

	public BingoAccumulator()
	{
		BallList = new System.Collections.Generic.List<GameObject>();
	}

	/// <summary>
	/// Every static event subscribed here is unsubscribed in OnDestroy, so a destroyed widget gets
	/// no spin or view-lock callbacks.
	/// </summary>
	private void Awake()
	{
		ButtonComponent = GetComponent<ScalingButton>();
		ButtonComponent.ButtonPressedEvent += BingoAccumulatorPressed;
		SpecialEffectObject.SetActive(false);
		EventManager.UnlockView += OnUnlockView;
		EventManager.LockView += OnLockView;
		SlotsEventManager.SpinComplete += SpinCompleteHandler;
		SlotsEventManager.SpinStart += SpinStartHandler;
	}

	private void Update()
	{
		// Polled every frame. The flag makes this block run once. The banner fades in without a
		// scheduled fade-out, and SpinStartHandler skips fading once the event is over, so the
		// message stays up.
		if (!bingoEventNowOver && Controller.IsBingoEventOver())
		{
			bingoEventNowOver = true;
			BingoLogo.color = Color.gray;
			tk2dTextMeshUtils.SetText(BetBannerText, "EVENT IS NOW OVER!");
			UpdateAccumulatorState();
			betLevelReached = false;
			StartCoroutine(fadeInBetBanner(false));
		}
	}

	private void OnDestroy()
	{
		EventManager.UnlockView -= OnUnlockView;
		EventManager.LockView -= OnLockView;
		SlotsEventManager.SpinComplete -= SpinCompleteHandler;
		SlotsEventManager.SpinStart -= SpinStartHandler;
	}

	private void SpinStartHandler()
	{
		// The banner hides at the start of every spin unless a tracked fade-out already exists or
		// the event is over.
		if (FadeOutCoroutine == null && !bingoEventNowOver)
		{
			FadeOutCoroutine = StartCoroutine(fadeOutBetBanner());
		}
	}

	private void SpinCompleteHandler(bool isFreeSpin)
	{
		// The "bet more" reminder comes back after a paid spin only while the bet does not
		// qualify.
		if (!betLevelReached && !isFreeSpin && !bingoEventNowOver)
		{
			StartCoroutine(fadeInBetBanner());
		}
	}

	/// <summary>
	/// In free game mode nothing runs, including the base HUD show.
	/// </summary>
	protected override IEnumerator coShow()
	{
		if (!Controller.IsSlotInFreeGameMode())
		{
			Controller.SetCurrentGameBetIndexFromPopsicleState();
			StartCoroutine(fadeInBetBanner());
			yield return StartCoroutine(Base_Show_HUDItem());
		}
	}

	/// <summary>
	/// Runs hideBar after the delay unless StopCoroutine cancels it through WaitToClose.
	/// </summary>
	private IEnumerator WaitToHideBar(float time)
	{
		yield return new WaitForSeconds(time);
		StartCoroutine(hideBar());
	}

	/// <summary>
	/// Calling while open only restarts the auto-close timer, and only when waitAndHide is set.
	/// Calling while opening does nothing. Accumulate passes false because it closes the bar
	/// itself.
	/// </summary>
	private IEnumerator showBar(bool waitAndHide = true)
	{
		if(barIsOpen || barIsOpening)
		{
			if(barIsOpen && waitAndHide)
			{
				if(WaitToClose != null)
				{
					StopCoroutine(WaitToClose);
				}
				
				WaitToClose = StartCoroutine(WaitToHideBar(betBannerHoldTime));
			}
					
			yield break;
		}
		
		// Set before waiting, so a second showBar during the wait also returns early.
		barIsOpening = true;
		
		while(barIsClosing)
		{
			yield return null;
		}

		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_settings_button_toggle, 0.5f, 0, false, true, null, null);

		// move meter
		meter.transform.localPositionTo(armTransitionTime, openMeterPos);

		// grow bar sprites
		Go.to(bar.GetComponent<tk2dSlicedSprite>(), armTransitionTime, new GoTweenConfig().vector3Prop("scale", openBarScale));
		Go.to(barFill.GetComponent<tk2dSlicedSprite>(), armTransitionTime, new GoTweenConfig().vector3Prop("scale", openBarFillScale));
		Go.to(barCountFill.GetComponent<tk2dSlicedSprite>(), armTransitionTime, new GoTweenConfig().vector3Prop("scale", openBarCountFillScale));
		Go.to(barShadow.GetComponent<tk2dSlicedSprite>(), armTransitionTime, new GoTweenConfig().vector3Prop("scale", openBarShadowScale));

		// move arm description
		descriptionText.transform.localPositionTo(armTransitionTime, openDescTextPos);

		// move progress bar
		ProgressBar.gameObject.SetActive(true);
		ProgressBar.gameObject.transform.localPositionTo(armTransitionTime, openProgressPos);
		ProgressBar.TweenProgressBarAlpha(1f, armTransitionTime);

		// activate progress meter
		ProgressMeterSprite.SetActive(true);

		// wait coroutine to hide
		if(waitAndHide)
		{
			WaitToClose = StartCoroutine(WaitToHideBar(betBannerHoldTime));
		}

		// barIsOpen becomes true only after this 0.25 s sequence ends, so hideBar returns
		// immediately if called before then.
		yield return new WaitForSeconds(armTransitionTime - 0.15f);
		yield return StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(descriptionText, 1f, 0.15f));

		// start special effects
		toggleBarEffects(true);
		
		barIsOpen = true;
		barIsOpening = false;
	}

	/// <summary>
	/// The handle goes into FadeOutCoroutine, so a spin start during this fade does not start a
	/// second fade-out.
	/// </summary>
	private IEnumerator waitToFadeOutBanner(float time)
	{
		yield return new WaitForSeconds(time);
		FadeOutCoroutine = StartCoroutine(fadeOutBetBanner());
	}

	/// <summary>
	/// With waitToFadeOut false, no hold timer is scheduled and the banner stays visible until
	/// something fades it out.
	/// </summary>
	private IEnumerator fadeInBetBanner(bool waitToFadeOut=true)
	{
		if(betBannerIsShowing || betBannerIsFadingIn)
		{
			if(betBannerIsShowing && waitToFadeOut)
			{
				if(WaitToFade != null)
				{
					StopCoroutine(WaitToFade);
				}

				WaitToFade = StartCoroutine(waitToFadeOutBanner(betBannerHoldTime));
			}

			yield break;
		}

		betBannerIsFadingIn = true;

		// An interrupted fade-out is stopped and its flag cleared, so its completion cannot later
		// mark the banner hidden.
		if(betBannerIsFadingOut)
		{
			if(FadeOutCoroutine != null)
			{
				StopCoroutine(FadeOutCoroutine);
				FadeOutCoroutine = null;
			}

			betBannerIsFadingOut = false;
		}

		if(waitToFadeOut)
		{
			WaitToFade = StartCoroutine(waitToFadeOutBanner(betBannerHoldTime));
		}

		// betBannerIsShowing is set only after the full 0.4 s tween.
		yield return StartCoroutine(tweenBetBannerAlpha(1f, fadeTransitionTime));
		
		betBannerIsShowing = true;
		betBannerIsFadingIn = false;
	}

	/// <summary>
	/// Cancels any pending hold timer first, so it cannot start a second fade-out later.
	/// </summary>
	private IEnumerator fadeOutBetBanner()
	{
		betBannerIsFadingOut = true;
		
		if (WaitToFade != null)
		{
			StopCoroutine(WaitToFade);
			WaitToFade = null;
		}

		yield return StartCoroutine(tweenBetBannerAlpha(0f, fadeTransitionTime));

		betBannerIsFadingOut = false;
		betBannerIsShowing = false;
	}

	/// <summary>
	/// The tweens run on the controller's MonoBehaviour, so StopCoroutine on this component does
	/// not halt them. All three use the same duration; the wait is on the banner sprite only.
	/// </summary>
	private IEnumerator tweenBetBannerAlpha(float alpha, float time)
	{
		// tween sprites
		Controller.StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(BetBannerText, alpha, time));
		Controller.StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(BetBannerArrow, alpha, time));
		yield return Controller.StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(BetBanner, alpha, time));
	}

	/// <summary>
	/// Changes alpha at once and keeps each sprite's RGB.
	/// </summary>
	private void setBetBannerAlpha(float alpha)
	{
		// instant set
		tk2dSpriteUtils.SetTextAlpha(BetBannerText, alpha);
		BetBanner.color = new Color(BetBanner.color.r, BetBanner.color.g, BetBanner.color.b, alpha);
		BetBannerArrow.color = new Color(BetBannerArrow.color.r, BetBannerArrow.color.g, BetBannerArrow.color.b, alpha);
	}

	/// <summary>
	/// Nonzero fills clamp up to 0.08 and values strictly between 0.93 and 1 clamp down to 0.93.
	/// Exactly 0, and 1 or more, pass through. The wedge spans fill × 84 degrees. The fill is
	/// rotated by -(228 + angle/2): 0.5 gives 42° at -249°, and 0.03 becomes 0.08, giving 6.72° at
	/// -231.36°.
	/// </summary>
	private void setMeterFill(float fillAmount)
	{
		if(fillAmount != 0f)
		{
			if(fillAmount < 0.08f)
			{
				fillAmount = 0.08f;
			}
			else if(fillAmount > 0.93f && fillAmount < 1f)
			{
				fillAmount = 0.93f;
			}
		}

		float wAngle = fillAmount * 84f;
		
		meterWedge.angle = wAngle;
		meterFill.transform.eulerAngles = new Vector3(0f, 0f, -(228f + wAngle / 2f));
		
		meterWedge.Build();
	}

	private void SetProgressMeterAndIndicator()
	{
		// Float division, so a zero BallsToCollectBeforePlaying gives Infinity or NaN, not an
		// exception. Example: 3 of 10 gives 0.3, the indicator at 0.3 × MeterPixelWidth and the
		// text "3/10 Bingo Balls".
		float playProgress = (float)BingoBallCount / Controller.Config.BallsToCollectBeforePlaying;
		
		// set progress meter
		ProgressBar.SetProgressMeter(playProgress);
		
		// set meter fill
		setMeterFill(playProgress);

		// move indicator
		ProgressMeterSprite.transform.localPosition = new Vector3(playProgress * ProgressBar.MeterPixelWidth, 0f, -1f);

		tk2dTextMeshUtils.SetText(descriptionText, BingoBallCount.ToString() + "/" + Controller.Config.BallsToCollectBeforePlaying.ToString() + " Bingo Balls");
	}

	/// <summary>
	/// The flash finishes first. The indicator slide and the growing bar then run together over
	/// 0.35 s, while the wedge jumps at once.
	/// </summary>
	private IEnumerator accumulateAnimations()
	{
		// flash progress bar
		yield return StartCoroutine(ProgressBar.coFlashMeter(3, 0.5f));
		
		float currentPlayProgress = (float)BingoBallCount / Controller.Config.BallsToCollectBeforePlaying;
		
		// move indicator meter
		GoTween meterTween = ProgressMeterSprite.transform.localPositionTo(0.35f, new Vector3(currentPlayProgress * ProgressBar.MeterPixelWidth, 0f, -1f));
		meterTween.easeType = GoEaseType.Linear;
		meterTween.play();

		// set meter fill
		setMeterFill(currentPlayProgress);

		tk2dTextMeshUtils.SetText(descriptionText, BingoBallCount.ToString() + "/" + Controller.Config.BallsToCollectBeforePlaying.ToString() + " Bingo Balls");

		// grow meter bar
		yield return StartCoroutine(ProgressBar.TweenMeterProgress(currentPlayProgress, 0.35f));
	}

	/// <summary>
	/// The whole widget acts as a button that opens the progress dialog.
	/// </summary>
	private void BingoAccumulatorPressed(BaseButton button)
	{
		SoundManager.GetInstance().PlaySoundEffect(Controller.AssetConfig.SFX_OpenDialog, 1f);
		Controller.ShowBingoProgressDialog();
	}

	private void SetBingoNotReadyState()
	{
		SpecialEffectObject.SetActive(false);
		AccumAnimator.Play("AccumulatorBallIdle", -1);
	}

	private void SetBingoReadyState()
	{
		SpecialEffectObject.SetActive(true);
		AccumAnimator.Play("Accumulatorballanim", -1);
	}

	// set UI state to accumulated ball count
	private void UpdateUIState()
	{
		// Uses the hopper count, not BingoBallCount. With 5 balls listed, 10 needed and 3 in the
		// hopper, 1.5 rounds up to 2 visible.
		int visibleBallCount = Mathf.CeilToInt((float)BallList.Count / Controller.Config.BallsToCollectBeforePlaying * Controller.Hopper.GetHopperCount());

		for (int i = 0; i < BallList.Count; i++)
		{
			BallList[i].SetActive(i < visibleBallCount);
		}
	}

	/// <summary>
	/// Shrinks to 0.9 over 0.2 s, then returns to 1 after a 0.25 s delay. The effect instance is
	/// parented here and destroyed 1.5 s later.
	/// </summary>
	private void accumulatorHitEffect()
	{
		GoTween goTween = base.transform.scaleTo(0.2f, 0.9f);
		goTween.easeType = GoEaseType.CircOut;

		GoTween goTween2 = base.transform.scaleTo(0.2f, 1f);
		goTween2.easeType = GoEaseType.CircOut;
		goTween2.delay = 0.25f;

		// ball hit effect
		var effect = Instantiate(Controller.AssetConfig.AccumulatorHitEffect);
		effect.transform.SetParent(base.transform);
		effect.transform.localScale = Vector3.one;
		effect.transform.localPosition = new Vector3(0f, 0f, -2f);
		
		Destroy(effect, 1.5f);
	}

	/// <summary>
	/// Only emission is toggled, so particles already alive finish their lifetime.
	/// </summary>
	private void toggleBarEffects(bool activate)
	{
		var bubbleEmitter = bubbleEffect.emission;
		var coinGlowEmitter = coinGlowEffect.emission;
		var coinPulseEmitter = coinPulseEffect.emission;

		// turn on meter bubbles
		bubbleEmitter.enabled = activate;

		// turn on coin glow
		coinGlowEmitter.enabled = activate;

		// turn on bling
		coinPulseEmitter.enabled = activate;
	}

	/// <summary>
	/// Captures the open layout from the current scene state, then collapses everything. A second
	/// call would record the collapsed layout as open.
	/// </summary>
	public void SetupBingoAccumulator(BingoController ctrl)
	{
		// store component refs
		tk2dSlicedSprite barSprite = bar.GetComponent<tk2dSlicedSprite>();
		tk2dSlicedSprite barFillSprite = barFill.GetComponent<tk2dSlicedSprite>();
		tk2dSlicedSprite barCountFillSprite = barCountFill.GetComponent<tk2dSlicedSprite>();
		tk2dSlicedSprite barShadowSprite = barShadow.GetComponent<tk2dSlicedSprite>();

		// store open scales
		openBarScale = barSprite.scale;
		openBarFillScale = barFillSprite.scale;
		openBarCountFillScale = barCountFillSprite.scale;
		openBarShadowScale = barShadowSprite.scale;

		// set closed scales
		closedBarScale = new Vector3(0f, 1f, 1f);
		closedBarFillScale = new Vector3(0f, 1f, 1f);
		closedBarCountFillScale = new Vector3(0f, 1f, 1f);
		closedBarShadowScale = new Vector3(0f, 1f, 1f);	

		// set sprites, scale
		barSprite.scale = closedBarScale;
		barFillSprite.scale = closedBarFillScale;
		barCountFillSprite.scale = closedBarCountFillScale;
		barShadowSprite.scale = closedBarShadowScale;

		// store open meter position
		openMeterPos = meter.transform.localPosition;
		
		// store closed meter position
		closedMeterPos = new Vector3(meter.transform.localPosition.x + 382f, meter.transform.localPosition.y, meter.transform.localPosition.z);
		
		// move meter
		meter.transform.localPosition = closedMeterPos;

		// store open text position
		openDescTextPos = descriptionText.transform.localPosition;
		
		// store closed text position
		closedDescTextPos = new Vector3(descriptionText.transform.localPosition.x + 370f, descriptionText.transform.localPosition.y, descriptionText.transform.localPosition.z);
		
		// move text
		descriptionText.transform.localPosition = closedDescTextPos;

		// instantly hide description text
		tk2dSpriteUtils.AlphaTo(descriptionText, 0f);

		// store open progress bar position
		openProgressPos = ProgressBar.transform.localPosition;

		// store closed progress bar position
		closedProgressPos = new Vector3(ProgressBar.transform.localPosition.x + 498f, ProgressBar.transform.localPosition.y, ProgressBar.transform.localPosition.z);

		// move progress bar
		ProgressBar.transform.localPosition = closedProgressPos;

		// get controller reference
		Controller = ctrl;

		// update accumulator state and UI
		UpdateAccumulatorState();
		SetProgressMeterAndIndicator();

		// instantialize odometer
		TicketOdometer.SetupOdometer(ctrl.GetExactPrizeValue());

		// hide description
		tk2dSpriteUtils.AlphaTo(descriptionText, 0f);

		// hide progress bar
		ProgressBar.SetProgressBarAlpha(0f);

		// hide progress indicator
		ProgressMeterSprite.SetActive(false);

		// special effects off
		toggleBarEffects(false);
	}

	// proc add to accumulator
	public IEnumerator Accumulate()
	{
		// Runs only when the hopper already holds more balls than shown. Each call adds one ball,
		// so several pending balls need repeated calls. The sequence is: open the bar, count the
		// ball, play effects, wait 1.5 s, close.
		if (BingoBallCount < Controller.Hopper.GetHopperCount() && transform != null)
		{
			yield return StartCoroutine(showBar(false));
			
			BingoBallCount++;
			UpdateUIState();
			
			// play effects
			accumulatorHitEffect();
			yield return StartCoroutine(accumulateAnimations());

			// add pause
			yield return new WaitForSeconds(1.5f);

			yield return StartCoroutine(hideBar());

			// start play flow
			if (Controller.Config.PlayersCanLose && Controller.Hopper.GetBallThresholdNeededToPlay() == BingoBallCount)
			{
				SoundManager.GetInstance().PlaySoundEffect(Controller.AssetConfig.SFX_Ready, 1f);
				yield return new WaitForSeconds(0.5f);
				Controller.FinishBingoPlayFlow();
			}
		}
	}

	/// <summary>
	/// Syncs only the ball sprites. It leaves the meter, text and odometer untouched, unlike
	/// ResetAccumulatorState.
	/// </summary>
	public void UpdateAccumulatorState()
	{
		if (BingoBallCount != Controller.Hopper.GetHopperCount())
		{
			BingoBallCount = Controller.Hopper.GetHopperCount();
			UpdateUIState();
		}
	}

	/// <summary>
	/// A full resync, including the meter, the text and an animated odometer update.
	/// </summary>
	public void ResetAccumulatorState()
	{
		BingoBallCount = Controller.Hopper.GetHopperCount();
		UpdateUIState();
		SetProgressMeterAndIndicator();
		BingoPrizeAmountChanged(Controller.GetCurrentPrizeValue());
	}

	public void BingoBetLevel(bool reached, bool playSound=true)
	{
		// Once the event is over, this shows the over message and returns without changing
		// betLevelReached or the ready animation.
		if (bingoEventNowOver)
		{
			BingoLogo.color = Color.gray;
			tk2dTextMeshUtils.SetText(BetBannerText, "EVENT IS NOW OVER!");
			
			if(playSound)
			{
				StartCoroutine(fadeInBetBanner());
			}
			
			return;
		}

		// only play sounds if view has been open
		// and there was a change in bet state
		if(viewInitComplete)
		{
			// Plays a sound only when qualification changes, and only after viewInitComplete is
			// set.
			if (playSound && betLevelReached != reached && !reached)
			{
				//sfx hasn't reached the bet level
				SoundManager.GetInstance().PlaySoundEffect(Controller.AssetConfig.SFX_NonQualifyBet, 1f);
			}
			else if (playSound && betLevelReached != reached && reached)
			{
				//sfx has reached the bet level
				SoundManager.GetInstance().PlaySoundEffect(Controller.AssetConfig.SFX_QualifyingBet, 1f);
			}
		}

		betLevelReached = reached;

		if (reached)
		{
			SetBingoReadyState();
			BingoLogo.color = Color.white;
			tk2dTextMeshUtils.SetText(BetBannerText, "BIGGER BETS TO WIN A BIGGER PRIZE!");
		}
		else
		{
			SetBingoNotReadyState();
			BingoLogo.color = Color.gray;
			tk2dTextMeshUtils.SetText(BetBannerText, "BET MORE TO EARN BINGO BALLS!");
		}

		// playSound also decides whether the banner fades in. Passing false updates the text
		// silently.
		if (playSound)
		{
			StartCoroutine(fadeInBetBanner());
		}
	}

	public void BingoPrizeAmountChanged(decimal newPrizeAmount)
	{
		StartCoroutine(coBingoPrizeChangedEffect(newPrizeAmount));
	}

	/// <summary>
	/// delta is the truncated prize difference × 3, clamped to 4..15. A difference of 2.7 gives 6,
	/// 10 gives 15, and any negative gives 4. A difference outside the short range makes the cast
	/// throw OverflowException.
	/// </summary>
	System.Collections.IEnumerator coBingoPrizeChangedEffect(decimal newPrizeAmount)
	{
		// set odometer
		decimal deltaValue = newPrizeAmount - TicketOdometer.CurrentValue;

		// determine delta coins to emit
		short delta = (short)System.Math.Truncate(deltaValue);
		delta *= 3; // adjust as needed
		
		// set min max
		if(delta > 15)
		{
			delta = 15;
		}
		else if(delta < 4)
		{
			delta = 4;
		}
		
		// update odometer anims
		TicketOdometer.ChangeOdometerValue(newPrizeAmount);

		// turn on effect
		TicketChangeEffect.gameObject.SetActive(true);
		
		// change bursts
		ParticleSystem.Burst[] bursts = new ParticleSystem.Burst[1];
		// A single burst at time 0 emits exactly delta particles.
		bursts[0] = new ParticleSystem.Burst(0f, delta, delta);
		TicketChangeEffect.emission.SetBursts(bursts);
		
		// start emitter
		TicketChangeEffect.Play();

		// wait
		yield return new WaitForSeconds(1.5f);

		// stop emitter and turn off
		TicketChangeEffect.Stop();
		TicketChangeEffect.gameObject.SetActive(false);
	}

	/// <summary>
	/// Does nothing unless fully open and not already closing. It waits out an opening, then
	/// cancels the pending auto-close.
	/// </summary>
	public IEnumerator hideBar()
	{
		if(!barIsOpen || barIsClosing)
		{
			yield break;
		}
		
		barIsClosing = true;
		
		while(barIsOpening)
		{
			yield return null;
		}
		
		if(WaitToClose != null)
		{
			StopCoroutine(WaitToClose);
			WaitToClose = null;
		}
		
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_settings_button_toggle, 0.5f, 0, false, true, null, null);
		
		// move meter
		meter.transform.localPositionTo(armTransitionTime - 0.0125f, closedMeterPos);

		// shrink bar sprites
		Go.to(bar.GetComponent<tk2dSlicedSprite>(), armTransitionTime, new GoTweenConfig().vector3Prop("scale", closedBarScale));
		Go.to(barFill.GetComponent<tk2dSlicedSprite>(), armTransitionTime, new GoTweenConfig().vector3Prop("scale", closedBarFillScale));
		Go.to(barCountFill.GetComponent<tk2dSlicedSprite>(), armTransitionTime, new GoTweenConfig().vector3Prop("scale", closedBarCountFillScale));
		Go.to(barShadow.GetComponent<tk2dSlicedSprite>(), armTransitionTime, new GoTweenConfig().vector3Prop("scale", closedBarShadowScale));
		
		// move arm description
		descriptionText.transform.localPositionTo(armTransitionTime, closedDescTextPos);

		// move progress bar
		ProgressBar.gameObject.transform.localPositionTo(armTransitionTime, closedProgressPos);
		ProgressBar.TweenProgressBarAlpha(0f, armTransitionTime - 0.10f);

		// deactivate progress meter
		ProgressMeterSprite.SetActive(false);

		// special effects off
		toggleBarEffects(false);
		
		// wait coroutine to hide
		yield return new WaitForSeconds(armTransitionTime - 0.15f);
		yield return StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(descriptionText, 0f, 0.15f));
		// Sets alpha to zero again after the tween. The progress bar is deactivated only after the
		// slide, so it stays visible while sliding.
		tk2dSpriteUtils.AlphaTo(descriptionText, 0f);
		
		ProgressBar.gameObject.SetActive(false);

		barIsOpen = false;
		barIsClosing = false;
	}

	/// <summary>
	/// Disables the button whatever shouldLockButton says. OnUnlockView re-enables it.
	/// </summary>
	public void OnLockView(bool shouldLockButton)
	{
		ButtonComponent.SetButtonEnabled(false);
	}

	public void OnUnlockView()
	{
		ButtonComponent.SetButtonEnabled(true);
	}
}
