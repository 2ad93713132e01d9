/*
 * Shows the loyalty meter: a progress bar that slides out from a roundel icon, and a coin that
 * fills, both driven by the loyalty data in the common model. Init builds the prefabs from the
 * bundle, runs the base Init, parks the bar at its closed position and applies the current model
 * values without animation. Each Accumulate call starts HandleLoyaltyAccumulation, which reads the
 * model again and runs UpdateLoyaltyDisplay to animate the coin, the bar and, on a rollover, the
 * chip effect. currentBarFill is shared by the fill routines as the start of every tween, and the
 * isLoyaltyAvailable field drives the lock state and the tooltip.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameEngine2;
using GameEngine2.ModelStrategies;
using UnityEngine;

namespace GameEngine2.Strategies
{
	//This BaseComponent is responsible for handling the art display of the loyalty accumulator. This is the meter bar that builds the
	//coin by filling it up.
    public class LoyaltyAccumulatorStrategy : BaseAccumulatorStrategy
    {
        /// <summary>
        /// Tiled sprite size of the fill bar at full; SetBarFillAmount scales only the width, so a
        /// fill of 0.25 gives 110 by 27.
        /// </summary>
        protected const float barFullHeight = 27.0f;
        protected const float barFullWidth = 440.0f;

        /// <summary>
        /// Frame position captured after base Init and treated as open; ShowBar tweens back to it.
        /// </summary>
        protected Vector3 openProgressPosition;
        /// <summary>
        /// Open position plus ClosedProgressPositionOffset; with the default offset, an open
        /// position of (100, 5, 0) gives (-270, 5, 0).
        /// </summary>
        protected Vector3 closedProgressPosition;
        /// <summary>
        /// Third prefab of the bundle load, spawned on the meter at each coin rollover and skipped
        /// when it did not load.
        /// </summary>
        protected GameObject meterEffectPrefab;
        
        protected GameObject accumIconPrefab;
        protected GameObject accumIconObject;

        protected GameObject lockIconObject;
        protected GameObject loyaltyUnavailableTooltipObject;

        protected GameObject progressFrameObject;
        protected GameObject progressFillObject;
        protected GameObject progressCoinObject;

        /// <summary>
        /// AccumulatorCoin taken from the icon instance, so it exists only when the icon prefab
        /// loaded.
        /// </summary>
        protected AccumulatorCoin fillCoin;
        /// <summary>
        /// Fill fraction the bar last settled at; both fill tweens lerp from it and write it only
        /// at their end, so it stays fixed during a tween.
        /// </summary>
        protected float currentBarFill;
        /// <summary>
        /// Availability last applied through LoyaltyEnabled; the tooltip handler reads it at press
        /// time.
        /// </summary>
        protected bool isLoyaltyAvailable;

        protected string accumulatorAssetPath = "Prefabs/Accumulator/LoyaltyBarAccumulator";
        protected string accumulatorEffectPath = "Prefabs/Accumulator/MeterEffectLoyalty";
        protected string accumulatorIconPath = "Prefabs/Accumulator/LoyaltyAccumulatorIcon";
        protected Color accumulatorColor = new Color(1f, 1f, 0.1f);
        protected string chipEffectPath = "prefabs/widgets/Loyalty_Return";
        protected Vector3 closedProgressPositionOffset = new Vector3(-370.0f, 0.0f, 0.0f);
        /// <summary>
        /// Bar speed in fill units per second used by BarFillToAmount.
        /// </summary>
        protected float coinFillRate = 0.5f;

        public LoyaltyAccumulatorStrategy() {}

        #region properties set from config file		
			public override string AccumulatorAssetPath
			{
				get{return this.accumulatorAssetPath; }
				set{this.accumulatorAssetPath = value;}
			}
			public override string AccumulatorEffectPath
			{
				get{return this.accumulatorEffectPath; }
				set{this.accumulatorEffectPath = value;}
			}
			public override string AccumulatorIconPath
			{
				get{return this.accumulatorIconPath; }
				set{this.accumulatorIconPath = value;}
			}
			public override Color AccumulatorColor
			{
				get{return this.accumulatorColor; }
				set{this.accumulatorColor = value;}
			}
			
			public string ChipEffectPath
			{
				get{return this.chipEffectPath; }
				set{this.chipEffectPath = value;}
			}
			public Vector3 ClosedProgressPositionOffset
			{
				get{return this.closedProgressPositionOffset; }
				set{this.closedProgressPositionOffset = value;}
			}
			public float CoinFillRate
			{
				get{return this.coinFillRate; }
				set{this.coinFillRate = value;}
			}
		#endregion
		
        public override IEnumerator Init()
        {
            // When the current subview's HUD list lacks LOYALTY, nothing is built and the object
            // fields below stay null.
            GenericView genericView = ViewManager.GetInstance().GetViewController().GetSubview() as GenericView;
            if (!genericView.visibleHUDItems.Contains("LOYALTY"))
            {
                yield break;
            }
            
            // Builds accumulatorObject before base Init runs; the position read below relies on
            // progressFrameObject, which SetAccumulatorObjectReferences finds under barObject.
            yield return StartCoroutine(BuildAndAnchorLoyaltyAccumulator());
            yield return StartCoroutine(base.Init());

            // The frame's placed position counts as open, and the bar then starts parked at the
            // offset closed position.
            openProgressPosition = progressFrameObject.transform.localPosition;
			closedProgressPosition = new Vector3(openProgressPosition.x, openProgressPosition.y, openProgressPosition.z) + this.ClosedProgressPositionOffset;
            progressFrameObject.transform.localPosition = closedProgressPosition;

            TweenProgressAlpha(0.0f, 0);

            // Starts empty; SetAccumulatorData then overwrites the fill from the model when
            // loyalty data exists.
            SetBarFillAmount(0);
            ToggleBarEffects(false);

            SetDescriptionText("Loyalty");

            SetColor(this.AccumulatorColor, this.AccumulatorColor);
            // Subscribes the tooltip handler once here; each further call would add another
            // handler.
            SetLockedLoyaltyToolTip();
            SetAccumulatorData();
        }

        protected override IEnumerator ShowBar()
        {
            // An open, moving or locked bar is left as it is; the lock comes from
            // LoyaltyEnabled(false).
            if (barIsOpen || barInTransition || barLocked)
            {
                yield break;
            }

            progressFrameObject.transform.localPositionTo(TransitionTime, openProgressPosition, false);
            TweenProgressAlpha(1.0f, TransitionTime);
            ToggleBarEffects(true);

            yield return StartCoroutine(base.ShowBar());
        }

        protected override void HideBar()
        {
            // The frame is null when Init stopped early, and then nothing is hidden, including the
            // base hide.
            if (progressFrameObject != null)
            { 
                progressFrameObject.transform.localPositionTo(TransitionTime, closedProgressPosition, false);
                TweenProgressAlpha(0.0f, TransitionTime * 0.6f);
                ToggleBarEffects(false);
                base.HideBar();
            }
        }

        protected override void SetAccumulatorObjectReferences()
        {
            base.SetAccumulatorObjectReferences();

            if (accumIconPrefab != null)
            {
                // The icon goes under the AccumRoundel child, with its z forced to -10 before
                // AccumulationIconOffSet is added.
                accumIconObject = GameObjectUtilities.InstantiateGameObjectFromPrefab(accumIconPrefab, accumulatorObject.transform.Find("AccumRoundel").gameObject);

                accumIconObject.transform.localPosition = new Vector3(accumIconObject.transform.localPosition.x, accumIconObject.transform.localPosition.y, -10.0f) + this.AccumulationIconOffSet;
                objectsToClear.Add(accumIconObject);
            }

            loyaltyUnavailableTooltipObject = accumulatorObject.transform.Find("LoyaltyUnavailableTooltip").gameObject;
            lockIconObject = accumulatorObject.transform.Find("LoyaltyLock").gameObject;

            progressFrameObject = barObject.transform.Find("Accum_frame_progressframe").gameObject;
            progressFillObject = progressFrameObject.transform.Find("Accum_frame_progressbar").gameObject;
            progressCoinObject = progressFrameObject.transform.Find("Accum_frame_progresscoin").gameObject;
            
            effects.Add(progressFillObject.transform.Find("Bubbles").gameObject.GetComponent<ParticleSystem>());
            effects.Add(progressCoinObject.transform.Find("Glow").gameObject.GetComponent<ParticleSystem>());
            effects.Add(progressCoinObject.transform.Find("Pulse").gameObject.GetComponent<ParticleSystem>());

            // Reads from accumIconObject, which is only created when the icon prefab loaded.
            fillCoin = accumIconObject.GetComponent<AccumulatorCoin>();
            fillCoin.Initialize();
        }

        protected IEnumerator BuildAndAnchorLoyaltyAccumulator()
        {
			// Skipped when the accumulator already exists, so a repeated Init reuses it.
			if (accumulatorObject == null)
			{
                // The callback list follows the request order: 0 is the bar, 1 the icon, 2 the
                // meter effect.
                yield return AssetBundleManager.GetAssetsFromBundle<GameObject>(base.BundleName, new List<string> { AccumulatorAssetPath, AccumulatorIconPath, AccumulatorEffectPath }, delegate (List<GameObject> prefabs)
				{
					if (prefabs != null)
					{
						accumIconPrefab = prefabs[1];
						meterEffectPrefab = prefabs[2];
						
						// now that we have the animation object, anchor it            
						accumulatorObject = GameObjectUtilities.InstantiateAndAnchorGameObjectFromPrefab(prefabs[0], (NinePointAnchor.Location)Enum.Parse(typeof(NinePointAnchor.Location), AttachToAnchorStrategy.AnchorLocation), AttachToAnchorStrategy.Offset);
						accumulatorObject.name = "LoyaltyAccumulator";
						UnityEngine.Object.Destroy(accumulatorObject.gameObject.GetComponent<LoyaltyBarAccumulator>());
						
						objectsToClear.Add(accumulatorObject);
					}
					else
					{
						// On a failed load accumulatorObject stays null, so a later Init tries the
						// load again.
						PSLog.LogError("[LoyaltyAccumulatorStrategy] BuildAndAnchorLoyaltyAccumulator: Unable to instantiate prefabs in bundle[" + base.BundleName + "]");
					}
				});
			}
        }

        protected IEnumerator HandleLoyaltyAccumulation()
        {
            CommonModelStrategy commonModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<CommonModelStrategy>();

            if (commonModel != null && commonModel.Common != null && commonModel.Common.LoyaltyAccumulator != null) 
            {
                DorveRo.Network.Models.LoyaltyAccumulator loyaltyModel = commonModel.Common.LoyaltyAccumulator;
                bool isLoyaltyAvailable = commonModel.Common.IsLoyaltyAvailable;

                // The bar shows only the fractional part: a BananaFillPercent of 2.5 gives a bar
                // fill of 0.5 and currentAccumulation 50.
                float barFill = ((float)loyaltyModel.BananaFillPercent) - ((int)loyaltyModel.BananaFillPercent);
                // Fishbowl values feed the coin; FishbowlRolledOver picks the rollover path in
                // UpdateLoyaltyDisplay.
                float coinFill = (float)loyaltyModel.FishbowlFillPercent;
                bool openTray = loyaltyModel.FishbowlRolledOver;

                // A positive award is logged as an analytics event before any display change.
                if (loyaltyModel.LoyaltyAwarded > 0)
                {
                    AnalyticsEventData eventData = new AnalyticsEventData();
                    eventData.Handler = AnalyticsEventData.AnalyticsEventHandler.LogGameLoyaltyAward;
                    eventData.Value = loyaltyModel.LoyaltyAwarded;
                    GE2GameManager.GetInstance().Events.DispatchEvent(GameEngine2.GameEvents.CoreEvents.ANALYTICS_LOG_EVENT, eventData);
                }

                currentAccumulation = (int)(barFill * 100);

                // On a banana rollover the description is cleared; otherwise it shows the next
                // award amount.
                if (loyaltyModel.BananaRolledOver)
                {
                    SetDescriptionText(String.Empty);
                }
                else
                {
                    SetLoyaltyRewardText((int)loyaltyModel.BananaLoyaltyFull);
                }

                // The animation runs only while accumulatorObject is active, but the availability
                // check below runs either way.
                if (accumulatorObject.activeSelf)
                {
                    yield return StartCoroutine(UpdateLoyaltyDisplay(loyaltyModel, barFill, coinFill, openTray));
                }

                // The local value is compared with the field, so LoyaltyEnabled is called only
                // when availability changes.
                if (this.isLoyaltyAvailable != isLoyaltyAvailable)
                {
                    LoyaltyEnabled(isLoyaltyAvailable);
                    this.isLoyaltyAvailable = isLoyaltyAvailable;
                }
            }
        }

        protected IEnumerator UpdateLoyaltyDisplay(DorveRo.Network.Models.LoyaltyAccumulator loyaltyModel, float barFill, float coinFill, bool isOpen)
        {
            // The meter fill runs alongside everything below and is not awaited.
            StartCoroutine(SetMeterFillToAmount(barFill));

            // Rollover path: the coin fills to full and the bar opens, then over one second the
            // coin empties and the bar moves to barFill.
            if (isOpen)
            {
                yield return StartCoroutine(fillCoin.FillCoinTo(1.0f));
                yield return StartCoroutine(ShowBar());

                StartCoroutine(fillCoin.CoinFillInTime(0.0f, 1.0f));

                StartCoroutine(BarFillInTime(barFill, 1.0f));

                if (null != meterEffectPrefab)
                {
                    GameObject meterEffect = GameObjectUtilities.InstantiateGameObjectFromPrefab(meterEffectPrefab, meterObject);
                    meterEffect.transform.Translate(new Vector3(-103, 0, -100));
                }

                // Both delays count from here: the bar closes at 1.4 s, and the coin refill and
                // award text follow at 1.55 s.
                StartCoroutine(WaitThenCloseBar(1.4f));
                StartCoroutine(WaitThenSetLoyaltyText(loyaltyModel, coinFill, 1.55f));

                // After 0.7 s, while the bar is still open, the chip effect runs if the banana
                // also rolled over.
                yield return new WaitForSeconds(0.7f);

                if (loyaltyModel.BananaRolledOver && accumulatorObject != null)
                {
                    yield return StartCoroutine(CreateLoyaltyChipEffectAndClaim(loyaltyModel, accumulatorObject.transform.position));
                }
            }
            else if (fillCoin != null)
            {
                // Normal path: the coin reaches coinFill first, then the bar fill starts at
                // CoinFillRate without being awaited.
                yield return StartCoroutine(fillCoin.FillCoinTo(coinFill));

                StartCoroutine(BarFillToAmount(barFill));
            }
        }

        protected IEnumerator WaitThenSetLoyaltyText(DorveRo.Network.Models.LoyaltyAccumulator loyaltyModel, float fillAmount, float waitTime)
        {
            yield return new WaitForSeconds(waitTime);

            // The coin refill is started, not awaited, so the text is set in the same frame.
            StartCoroutine(fillCoin.FillCoinTo(fillAmount));

            SetLoyaltyRewardText((int)loyaltyModel.BananaLoyaltyFull);
        }
        
        protected IEnumerator BarFillInTime(float newFill, float duration)
        {
            float startTime = Time.time;

            while (Time.time < startTime + duration)
            {
                // normalTime runs from 0 to 1 across duration; moving from 0.2 to 0.8 over 1 s,
                // the bar sits at 0.5 after 0.5 s.
                float normalTime = Math.Abs((Time.time - startTime)/duration);
                SetBarFillAmount(Mathf.Lerp(currentBarFill, newFill, normalTime));
                yield return null;
            }

            // The final set lands exactly on newFill, since the last frame inside the loop stops
            // short of it.
            currentBarFill = newFill;
            SetBarFillAmount(currentBarFill);
        }

        protected IEnumerator BarFillToAmount(float newFill)
        {
            float fillDiff = Math.Abs(newFill - currentBarFill);
            float currentLerp = 0;
            float fillGrowth = 0;

            while (currentLerp < 1.0f)
            {
                fillGrowth = Mathf.Lerp(currentBarFill, newFill, currentLerp);
                // Each step scales with 1/fillDiff, so the tween takes fillDiff / CoinFillRate
                // seconds: 0.2 to 0.7 at 0.5 takes one second. With no change, fillDiff is 0, the
                // step is infinite and the loop ends after one frame.
                currentLerp += Time.deltaTime * this.CoinFillRate / fillDiff;
                SetBarFillAmount(fillGrowth);
                yield return null;
            }

            currentBarFill = newFill;
            SetBarFillAmount(currentBarFill);
        }

        protected IEnumerator CreateLoyaltyChipEffectAndClaim(DorveRo.Network.Models.LoyaltyAccumulator loyaltyModel, Vector3 pos, long claimId = long.MinValue)
        {
            // Timing uses TimeManager real time, so the time spent building the effect counts
            // toward the wait below.
            float startTime = TimeManager.GetInstance().RealTime;
            SoundManager.GetInstance().PlaySoundEffect(
                "main", SoundList.SFX_rising_doober_V1, 0.5f);

            yield return GameObjectUtilities.BuildGameObject(BundleName, chipEffectPath, delegate (GameObject effectObject)
            {
                if (effectObject != null)
                {
                    // claimId is narrowed to int before it reaches LoyaltyChipsFly.
                    effectObject.GetComponent<LoyaltyChipsFly>().setClaimId((int)claimId);
                    // Placed 10 units below pos and 200 units along negative z.
                    effectObject.transform.position = pos + (Vector3.right * 0f) - (Vector3.up * 10f) + (Vector3.forward * -200f);
                }
            });
            
            // Waits until 1.25 s have passed since the start before the spend sound; a build that
            // took longer skips the wait.
            while(TimeManager.GetInstance().RealTime - startTime < 1.25f)
           		yield return null;
           		
            SoundManager.GetInstance().PlaySoundEffect(
                		"main", SoundList.SFX_LoyaltyPoints_Spend, 0.5f, 0.5f);
        }

        protected void SetAccumulatorData()
        {
            CommonModelStrategy commonModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<CommonModelStrategy>();

            if (commonModel != null && commonModel.Common != null)
            {
                DorveRo.Network.Models.LoyaltyAccumulator loyaltyModel = null;
                if (commonModel.Common.LoyaltyAccumulator != null)
                {
                    loyaltyModel = commonModel.Common.LoyaltyAccumulator;
                }

                bool isLoyaltyAvailable = commonModel.Common.IsLoyaltyAvailable;
                // loyaltyModel stays null when the common model has no accumulator, and the
                // display values are then left as they are.
                if (loyaltyModel != null)
                {
                // This uses the whole BananaFillPercent: 0.5 gives currentAccumulation 50 and a
                // bar fill of 0.5.
                currentAccumulation = (int)(((float)loyaltyModel.BananaFillPercent) * 100);
                fillCoin.SetCoinFill((float)loyaltyModel.FishbowlFillPercent);
                
                SetBarFillAmount((float)loyaltyModel.BananaFillPercent);
                // currentBarFill is synced so the next tween starts from this value.
                currentBarFill = (float)loyaltyModel.BananaFillPercent;
                SetMeterFillAmount((float)loyaltyModel.BananaFillPercent);

                SetLoyaltyRewardText((int)loyaltyModel.BananaLoyaltyFull);
                }

                // Availability is applied even without accumulator data, and the field is then
                // updated for the tooltip and the change check.
                LoyaltyEnabled(isLoyaltyAvailable);
                ToggleBarEffects(false);
                this.isLoyaltyAvailable = isLoyaltyAvailable;
            }
        }

        protected void TweenProgressAlpha(float alpha, float time)
        {
            StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(progressFrameObject.GetComponent<tk2dBaseSprite>(), alpha, TransitionTime));
            StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(progressFillObject.GetComponent<tk2dBaseSprite>(), alpha, TransitionTime));
            StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(progressCoinObject.GetComponent<tk2dBaseSprite>(), alpha, TransitionTime));
        }

        protected void SetBarFillAmount(float barFill)
        {
            // The width stops at barFullWidth above 1.0; a fill of 0.5 gives 220.
            float barTargetWidth = (barFill > 1.0f) ? barFullWidth : barFullWidth * barFill;

            tk2dTiledSprite barSprite = null;

            // The fill object or its tiled sprite may be missing, and then only the coin moves, if
            // it exists.
            if (progressFillObject != null && progressFillObject.GetComponent<tk2dTiledSprite>() != null)
                barSprite = progressFillObject.GetComponent<tk2dTiledSprite>();

            if (barSprite != null)
            {
                barSprite.dimensions = new Vector2(barTargetWidth, barFullHeight);
                barSprite.Build();
            }

            if (progressCoinObject != null)
            {
                // The coin rides the bar end at x = barFill * 400 - 200, so 0 gives -200, 0.5
                // gives 0 and 1 gives 200.
                progressCoinObject.transform.localPosition = new Vector3(barFill * 400 - 200, progressCoinObject.transform.localPosition.y, progressCoinObject.transform.localPosition.z);
            }
        }

        protected void LoyaltyEnabled(bool state)
        {
            fillCoin.ToggleParticles(state);
            ToggleBarEffects(state);

            // barLocked blocks ShowBar, so an unavailable meter never opens, and the lock icon
            // shows.
            barLocked = !state;

            if (lockIconObject != null)
            {
                lockIconObject.SetActive(!state);
            }
        }

        protected void SetLockedLoyaltyToolTip()
        {
            BaseButton baseButton = accumulatorObject.GetComponent<BaseButton>();
            if (baseButton != null)
            {
				// The handler reads the isLoyaltyAvailable field at each press, so it follows
				// every later change to that field.
				baseButton.ButtonPressedEvent += delegate (BaseButton btn)
                {
                    if (!isLoyaltyAvailable)
                    {
                        loyaltyUnavailableTooltipObject.GetComponent<LoyaltyUnavailableTooltip>().Show(-252.0f, 4.0f);
                    }
                };
            }
        }

        protected void SetLoyaltyRewardText(int nextRewardAmount)
        {
            SetDescriptionText("Next Award: " +  nextRewardAmount.ToString() + " Loyalty");
        }

        public override IEnumerator Accumulate()
        {
            // The handling is started, not awaited, so the caller resumes after one frame while
            // the animations go on.
            StartCoroutine(HandleLoyaltyAccumulation());
            yield return null;
        }

        public override IEnumerator CloseTray()
        { 
            // Starts the base close and returns after one frame without waiting for it.
            StartCoroutine(base.CloseTray());
            yield return null;
        }
    }
}
