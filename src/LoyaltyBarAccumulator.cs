/*
 * Drives a loyalty accumulator whose progress bar slides out of a meter, fills, and slides back,
 * next to a coin that fills separately. Initialize finds the bar's child sprites and particle
 * effects and hides the bar. Setup then snaps bar, coin and meter to a server model, and
 * HandleLoyaltyAccumulation animates from those values to a new model. The coroutines share
 * currentBarFill as the start point of each bar animation and the base class's
 * accumulateAnimRunning flag to keep one accumulation animation running at a time. Enabling or
 * disabling loyalty toggles effects and a lock that keeps the bar closed and makes button presses
 * show a tooltip.
 */
using UnityEngine;
using System.Collections; 
using System;
using DorveRo.Analytics;


public class LoyaltyBarAccumulator : BaseAccumulator
{
	/// <summary>
	/// Height of the fill sprite; only its width changes with progress.
	/// </summary>
	private const float barFullHeight = 27f;
	/// <summary>
	/// Fill width at 100%; setBarFill scales this by the fill fraction.
	/// </summary>
	private const float barFullWidth = 440f;
	
	/// <summary>
	/// Bar fill speed in fill units per second for barFillTo, so half a bar per second: 0.2 to 0.6
	/// takes 0.4 / 0.5 = 0.8 s.
	/// </summary>
	private const float coinFillRate = .5f;

	public GameObject LockIcon;
	public GameObject LoyaltyUnavailableTooltip;
	
	private GameObject progressFrame;
	private GameObject progressFill;
	private GameObject progressCoin;

	private ParticleSystem bubbleEffect;
	private ParticleSystem coinGlowEffect;
	private ParticleSystem coinPulseEffect;
	
	private AccumulatorCoin fillCoin;
	
	/// <summary>
	/// Slid-out position, read from the scene's layout in Initialize.
	/// </summary>
	private Vector3 openProgressPos;
	private Vector3 closedProgressPos;

	/// <summary>
	/// Fill fraction the bar currently shows; each bar animation starts from it and stores its
	/// target on finishing.
	/// </summary>
	private float currentBarFill;

	/// <summary>
	/// Last applied availability; SetLoyaltyAvailability compares against it so it only toggles on
	/// a change.
	/// </summary>
	private bool isLoyaltyAvailable;

	public override void Initialize(GameObject accumIconPrefab = null, GameObject meterEffectPrefab = null) 
	{
		base.Initialize(accumIconPrefab, meterEffectPrefab);
		// Total of 100 makes CurrentAccumulation a whole percentage of the bar.
		AccumulationTotal = 100;

		// The child lookups rely on these exact object names; Transform.Find returns null for a
		// missing child, so a renamed object fails here.
		progressFrame = bar.transform.Find("Accum_frame_progressframe").gameObject;
		
		progressFill = progressFrame.transform.Find("Accum_frame_progressbar").gameObject;
		bubbleEffect = progressFill.transform.Find("Bubbles").gameObject.GetComponent<ParticleSystem>();
		
		progressCoin = progressFrame.transform.Find("Accum_frame_progresscoin").gameObject;
		coinGlowEffect = progressCoin.transform.Find("Glow").gameObject.GetComponent<ParticleSystem>();
		coinPulseEffect = progressCoin.transform.Find("Pulse").gameObject.GetComponent<ParticleSystem>();
		
		fillCoin = accumIconInstance.GetComponent<AccumulatorCoin>();
		fillCoin.Initialize();
		
		openProgressPos = progressFrame.transform.localPosition;
		// Closed position is 370 units left of the open one, with the same y and z.
		closedProgressPos = new Vector3(openProgressPos.x - 370f, openProgressPos.y, openProgressPos.z);
		
		// The bar starts fully hidden: slid in, transparent, empty and with its particles off.
		progressFrame.transform.localPosition =  closedProgressPos;
		
		setProgressAlpha(0f);
		
		setBarFill(0);
		
		toggleBarEffects(false);

		SetOffset(new Vector3(-6, 15.75f, -8));
		SetIconScale(new Vector3(.95f, .95f, 1));
	}

	public override void SetIconScale(Vector3 newScale)
	{
		if(accumIconInstance != null)
		{
			accumIconInstance.transform.localScale = newScale;
		}
	}
	
	public void SetLoyaltyRewardText(int nextRewardAmount)
	{
		SetDescriptionText("Next Award: " + nextRewardAmount + " Loyalty");
	}
	
	public void Setup(DorveRo.Network.Models.LoyaltyAccumulator loyaltyModel, bool isLoyaltyAvailable)
	{
		// Fraction becomes a truncated percentage, e.g. 0.456 gives 45.
		CurrentAccumulation = (int)(loyaltyModel.BananaFillPercent * 100);		
		fillCoin.SetCoinFill((float)loyaltyModel.FishbowlFillPercent);

		setBarFill((float)loyaltyModel.BananaFillPercent);
		// Stored so later barFillTo or barFillInTime calls animate from this snapped value.
		currentBarFill = (float)loyaltyModel.BananaFillPercent;
		
		setMeterFill((float)loyaltyModel.BananaFillPercent);
		SetLoyaltyRewardText((int)loyaltyModel.BananaLoyaltyFull);
		
		if(isLoyaltyAvailable)
			EnableLoyalty();
		else
			DisableLoyalty();

		// Turns particles off again after EnableLoyalty turned them on, so they only run while the
		// bar is shown.
		toggleBarEffects(false);

		// Unlike SetLoyaltyAvailability, Setup applies the availability even when it has not
		// changed, and records it afterward.
		this.isLoyaltyAvailable = isLoyaltyAvailable;
	}
	
	public override void SetAccumulation(int accumulation)
	{
		base.SetAccumulation(accumulation);
	}

	protected override IEnumerator coResetAccumulation() 
	{
		// Waits for a running accumulation animation so the count is not zeroed halfway through
		// it.
		while (accumulateAnimRunning)
			yield return null;

		CurrentAccumulation = 0;
		
		StartCoroutine(meterFillTo(0));
	}

	#region LoyaltyAccumulation
	/// <summary>
	/// Coroutine that animates to a new loyalty model. If the coin's fishbowl rolled over, it runs
	/// a long sequence: coin to full, bar open, bar past full, reward chips. Otherwise it just
	/// fills coin, meter and bar.
	/// </summary>
	public IEnumerator HandleLoyaltyAccumulation(DorveRo.Network.Models.LoyaltyAccumulator loyaltyModel, bool isLoyaltyAvailable)
	{
		// The analytics event is logged only on a bar rollover, with the full-bar loyalty amount
		// as its value.
		if(loyaltyModel.BananaRolledOver) UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Game_AwardLP), new System.Collections.Generic.Dictionary<string, string>(){
			{"v", ((int)loyaltyModel.BananaLoyaltyFull).ToString()}
		}, null);
		
		// Keeps only the fractional part of the fill, e.g. 1.3 - 1 = 0.3, so a wrapped bar shows
		// its remainder.
		float barFill = (float)loyaltyModel.BananaFillPercent - (int)loyaltyModel.BananaFillPercent;
		float coinFill = (float)loyaltyModel.FishbowlFillPercent;
		bool openTray = loyaltyModel.FishbowlRolledOver;

		CurrentAccumulation = (int)(barFill * 100);
		
		// On rollover the reward text is cleared; in the tray path the delayed action below writes
		// it back.
		if(loyaltyModel.BananaRolledOver)
		{
			SetDescriptionText(string.Empty);
		} else
		{
			SetLoyaltyRewardText((int)loyaltyModel.BananaLoyaltyFull);
		}
		
		// On an inactive object the animations are skipped and only the availability change is
		// applied.
		if(gameObject.activeSelf == true)
		{
			if(openTray == true)
			{
				// The coin is filled completely and the bar opened before the parallel animations
				// below begin.
				yield return StartCoroutine(fillCoin.FillCoinTo(1));
	
				yield return StartCoroutine(showBar());
					
				// These four animations are started without waiting: the coin empties and the bar
				// fills to barFill, both over 1 s. If barFill is not above the current fill, the
				// bar first runs to full and wraps.
				StartCoroutine(fillCoin.CoinFillInTime(0, 1));
				StartCoroutine(barFillInTime(barFill, 1));
				StartCoroutine(meterFillTo(barFill));

				if(meterEffectPrefab != null)
				{					
					GameObject meterEffect = GameObjectUtils.AddAndPosition(meterEffectPrefab, meter);
					meterEffect.transform.Translate(new Vector3(-103f, 0f, -100f));
				}
				
				// The bar closes at 1.4 s; 0.15 s later the coin refills to its new value and the
				// reward text returns.
				StartCoroutine(waitThenCloseBar(1.4f));
				
				StartCoroutine(waitThenAction(1.55f, () => {
					StartCoroutine(fillCoin.FillCoinTo(coinFill));
					
					SetLoyaltyRewardText((int)loyaltyModel.BananaLoyaltyFull);
				}));
				
				yield return new WaitForSeconds(0.7f);

				// Rollover awards chips at the accumulator's position, tied to a claim registered
				// with LoyaltyMeter, and plays a second sound 1.5 s later.
				if(loyaltyModel.BananaRolledOver)
				{
					SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_rising_doober_V1, 0.5f, 0f, false, true);

					EffectsManager.GetInstance().CreateLoyaltyChipsWithClaim(gameObject.transform.position, LoyaltyMeter.instance.AddClaim(loyaltyModel.LoyaltyAwarded));

					yield return new WaitForSeconds(1.5f);
					SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_LoyaltyPoints_Spend, 0.5f, 0f, false, true);
				}
			} else {
				// The coin finishes filling before the meter and bar animate; the bar moves at
				// coinFillRate.
				yield return StartCoroutine(fillCoin.FillCoinTo(coinFill));
				
				StartCoroutine(meterFillTo(barFill));
				StartCoroutine(barFillTo(barFill));
			}
		}
		
		// Runs after the animations have been started, not necessarily after they end.
		SetLoyaltyAvailability(isLoyaltyAvailable);
	}

	private void SetLoyaltyAvailability(bool loyaltyAvailability)
	{
		// Only a real change toggles effects and the button handler.
		if(isLoyaltyAvailable != loyaltyAvailability)
		{
			if (loyaltyAvailability)
				EnableLoyalty();
			else
				DisableLoyalty();

			isLoyaltyAvailable = loyaltyAvailability;
		}
	}

	private void EnableLoyalty()
	{
		fillCoin.ToggleParticles(true);
		toggleBarEffects(true);
		
		barLocked = false;
		
		if(LockIcon != null)
			LockIcon.SetActive(false);
		
		// Removing a handler that was never added leaves the event unchanged, so this is harmless
		// when already enabled.
		gameObject.GetComponent<BaseButton>().ButtonPressedEvent -= LockedLoyaltyAccumulatorAction;
	}

	private void DisableLoyalty()
	{
		fillCoin.ToggleParticles(false);
		toggleBarEffects(false);
		
		// barLocked makes showBar return early, so a disabled bar never slides out.
		barLocked = true;
		
		LockIcon.SetActive(true);
		
		// While locked, pressing the accumulator's button shows the unavailable tooltip instead of
		// opening the bar.
		gameObject.GetComponent<BaseButton>().ButtonPressedEvent += LockedLoyaltyAccumulatorAction;
	}

	private void LockedLoyaltyAccumulatorAction(BaseButton btn)
	{
		PSLog.Log("Showing LoyaltyUnavailableTooltip");
		// Pointer offset -252 and a 4-second display time.
		LoyaltyUnavailableTooltip.GetComponent<LoyaltyUnavailableTooltip>().Show(-252, 4);
	}
	#endregion

	#region common methods	
	/// <summary>
	/// Runs postWaitAction after waitTime seconds, letting a delayed step run alongside other
	/// coroutines.
	/// </summary>
	private IEnumerator waitThenAction(float waitTime, Action postWaitAction) 
	{
		yield return new WaitForSeconds(waitTime);
		
		postWaitAction();
	}
	#endregion
	
	#region barFill methods
	private IEnumerator barFillTo(float newFill)
	{
		// With equal start and end, fillDiff is 0 and the float division yields infinity, so the
		// loop ends after one frame.
		float fillDiff = Math.Abs(newFill - currentBarFill);
		float currentLerp = 0;
		
		float fillGrowth = 0;
		while(currentLerp < 1)
		{
			fillGrowth = Mathf.Lerp(currentBarFill, newFill, currentLerp);
			
			// Lerp progress per frame is inversely proportional to the distance, which keeps the
			// speed constant rather than the duration.
			currentLerp += Time.deltaTime * coinFillRate / fillDiff;
			
			setBarFill(fillGrowth);
			yield return null;
		}
		
		// Snaps to the exact target, since the last lerp step usually stops short of 1.
		currentBarFill = newFill;
		setBarFill (currentBarFill);
	}
	
	private IEnumerator barFillInTime(float newFill, float duration) 
	{
		float startTime = Time.time;

		float overflowTime = 1f;
		// If the target is not above the current fill, the bar wraps. Half the duration goes to
		// full, the bar empties and pauses 0.2 s, then the other half fills from 0. E.g. 0.8 to
		// 0.3 over 1 s: 0.5 s to full, 0.2 s empty, 0.5 s to 0.3.
		if(newFill - currentBarFill <= 0) {
			while(Time.time < startTime + (duration/2)) {
				float normalTime = Math.Abs((Time.time - startTime) / (duration / 2));
				setBarFill(Mathf.Lerp(currentBarFill, 1, normalTime));
				yield return null;
			}
			setBarFill(0);
			yield return new WaitForSeconds(0.2f);
			currentBarFill = 0f;
			overflowTime = 2f;
		}

		startTime = Time.time;
		// overflowTime is 1 for a plain fill, giving the whole duration, or 2 after a wrap, giving
		// the remaining half.
		while(Time.time < startTime + (duration/overflowTime)) 
		{
			float normalTime = Math.Abs((Time.time - startTime) / (duration / overflowTime));
			setBarFill(Mathf.Lerp(currentBarFill, newFill, normalTime));
			yield return null;
		}
	
		currentBarFill = newFill;
		setBarFill (currentBarFill);
	}
	
	private void setBarFill(float barFill)
	{	
		// Width is capped at full, e.g. 0.25 gives 110 and 1.5 gives 440.
		float barProgressWidth = barFill > 1 ? barFullWidth : barFullWidth * barFill;
		progressFill.GetComponent<tk2dTiledSprite>().dimensions = new Vector2(barProgressWidth, barFullHeight);
		progressFill.GetComponent<tk2dTiledSprite>().Build();

		// The coin tracks the fill edge: 0 puts it at x -200, 0.5 at 0, 1 at 200. This value is
		// not capped, so 1.2 gives 280.
		progressCoin.transform.localPosition = new Vector3(
			barFill * 400 - 200,
			progressCoin.transform.localPosition.y,
			progressCoin.transform.localPosition.z
			);
	}
	#endregion
	
	public override IEnumerator Accumulate() 
	{
		while (accumulateAnimRunning)
			yield return null;

		// Stops at the total of 100; calls at the cap only wait and do nothing.
		if(CurrentAccumulation < AccumulationTotal)
		{
			CurrentAccumulation += 1;
			
			yield return StartCoroutine(accumulateAnimations(1));
		}
	}
	
	public IEnumerator AccumulateAll()
	{
		// Catches up in one step, e.g. from 40 it animates 60 icons and sets the count to 100.
		int iconsAccumulated = AccumulationTotal - CurrentAccumulation;
		CurrentAccumulation = AccumulationTotal;
		
		if(iconsAccumulated > 0)
		{
			yield return StartCoroutine(accumulateAnimations(iconsAccumulated));
		}
	}
	
	protected override IEnumerator accumulateAnimations(int IconsAccumulated)
	{
		// Accumulate, AccumulateAll and coResetAccumulation wait while this flag is set.
		accumulateAnimRunning = true;
		
		// Not awaited; the fixed waits below cover the slide-out before the meter effect and fill.
		StartCoroutine(showBar());
		
		yield return new WaitForSeconds(transitionTime);
		yield return new WaitForSeconds(.3f);

		if(meterEffectPrefab != null)
		{					
			GameObject meterEffect = GameObjectUtils.AddAndPosition(meterEffectPrefab, meter);
			meterEffect.transform.Translate(new Vector3(-103f, 0f, -100f));
		}
		
		yield return new WaitForSeconds(.4f);
		
		// Meter target is the ratio of count to total, e.g. 40/100 = 0.4.
		yield return StartCoroutine(meterFillTo((float)CurrentAccumulation/(float)AccumulationTotal));
		
		// The bar is only closed when no other open or close transition is running.
		if(barInTransition == false)
		{
			yield return StartCoroutine(waitThenCloseBar(.2f));
		} 
		
		accumulateAnimRunning = false;
	}
	
	#region progress accum methods
	
	private void setProgressAlpha(float alpha)
	{
		tk2dSpriteUtils.AlphaTo(progressFrame.GetComponent<tk2dBaseSprite>(), alpha);
		tk2dSpriteUtils.AlphaTo(progressFill.GetComponent<tk2dBaseSprite>(), alpha);
		tk2dSpriteUtils.AlphaTo(progressCoin.GetComponent<tk2dBaseSprite>(), alpha);
	}

	private void tweenProgressAlpha(float alpha, float time)
	{
		// Starts three parallel fades of frame, fill and coin, each lasting transitionTime.
		StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(progressFrame.GetComponent<tk2dBaseSprite>(), alpha, transitionTime));
		StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(progressFill.GetComponent<tk2dBaseSprite>(), alpha, transitionTime));
		StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(progressCoin.GetComponent<tk2dBaseSprite>(), alpha, transitionTime));
	}
	
	private void toggleBarEffects(bool activate) 
	{
		bubbleEffect.enableEmission = activate;
		coinGlowEffect.enableEmission = activate;
		coinPulseEffect.enableEmission = activate;
	}

	#endregion
	
	protected override IEnumerator showBar() 
	{		
		// An open, moving or locked bar is left as is, so the slide and effects never start twice
		// or on a locked bar.
		if(barIsOpen || barInTransition || barLocked) yield break;
		
		progressFrame.transform.localPositionTo(transitionTime, openProgressPos);		
		tweenProgressAlpha(1, transitionTime);
		toggleBarEffects(true);
		yield return StartCoroutine(base.showBar());
	}

	protected override void hideBar() 
	{
		// Reverses showBar: slides back, fades out and stops particles before the base class
		// updates its own state.
		progressFrame.transform.localPositionTo(transitionTime, closedProgressPos);			
		tweenProgressAlpha(0, 0.15f);		
		toggleBarEffects(false);
		
		base.hideBar();
	}
}
