/*
 * Drives a HUD meter for the player's current adventure node. Init builds and anchors the prefab,
 * caches its child parts and fills the roundel wedge and progress bar from the node's accrued and
 * target values; SecondaryInit then checks the wager and subscribes to wager changes. After each
 * spin, AccumulateAdventure sets the adapter's ShouldAccumulate flag, Accumulate animates any new
 * progress and hides the bar again, and ShowAdventureDialog shows a pending completion dialog,
 * which resets the meter for the next node. Update runs every frame to refresh the countdown
 * banner's text and flashing, and removes the accumulator some time after the adventure ends.
 */
using GameEngine2;
using static GameEngine2.GameEvents;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

namespace GameEngine2.Strategies
{
	public class AdventureAccumulatorStrategy : BaseAccumulatorStrategy
	{
		/// <summary>
		/// Added to the progress bar's starting local position to get the open position, so the bar
		/// slides 380 units along x when shown.
		/// </summary>
		protected Vector3 openProgressPositionOffset = new Vector3(380f, 0f, 0f);

		protected string milestoneSoundName = "SFX_quest_milestone_change";

		protected string introSparkleSoundName = "SFX_ui_intro_sparkle";

		protected string accumulationResetSoundName = "SFX_reels_anticipation";

		protected string accumulationAnimationSoundName = "SFX_ui_clickping_03";

		protected string metaBundleName = "_meta/_adventurequest/adventure";

		protected string commonBundle = "main";

		protected GameObject meterEffectPrefab;

		protected GameObject progressIndicatorIconObject;

		protected GameObject progressIndicatorObject;

		protected GameObject timerBannerObject;

		protected GameObject symbolFlyEffectPrefab;

		protected GameObject burstEffectPrefab;

		/// <summary>
		/// Tint given to every sprite while the bet is below the node's minimum; ActiveColor
		/// restores them.
		/// </summary>
		protected Color inactiveColor = new Color(0.5882353f, 0.5882353f, 0.5882353f, 1f);

		protected Color activeColor = new Color(1f, 1f, 1f, 1f);

		/// <summary>
		/// Both positions are taken once in Init from the prefab's layout; ShowBar and HideBar
		/// tween between them.
		/// </summary>
		protected Vector3 openProgressPosition;

		protected Vector3 closedProgressPosition;

		protected ProgressBarController progressBarController;

		protected CustomUIObjectController accumulationSymbolController;

		/// <summary>
		/// Seconds left divided by TimerFlashFrequency at the last check; when the quotient drops,
		/// the banner flashes.
		/// </summary>
		protected int lastTimerIntervalsRemaining;

		protected tk2dTextMesh timerText;

		/// <summary>
		/// Read by UpdateTimerBannerText to choose the "COMPLETE" caption.
		/// </summary>
		protected bool adventureCompleted;

		/// <summary>
		/// True while RunAdventureAccumulation is animating, from the point progress is recorded
		/// until the bar hides.
		/// </summary>
		protected bool animationRunning;

		protected AdventureQuest currentAdventure;

		protected AAdventureAdapterStrategy adventureAdapter;

		protected int accumulatedProgress;

		/// <summary>
		/// Last bet seen by HandleWagerChange, used to tell a real bet change from a repeat event.
		/// </summary>
		protected long currentBet;

		/// <summary>
		/// Fill colour from the adventure config, kept so ToggleColorState can restore the wedge
		/// after darkening it.
		/// </summary>
		protected Color meterColor;

		/// <summary>
		/// Result of the last minimum-wager check; SecondaryInit reads it to decide on the popup.
		/// </summary>
		protected bool meetsMinimumWager;

		/// <summary>
		/// Stays false between Init and the end of SecondaryInit, so wager checks during setup
		/// raise no popup.
		/// </summary>
		protected bool hasCompletedInit;

		/// <summary>
		/// Keeps HandlePopup to one minimum-bet popup at a time.
		/// </summary>
		protected bool isDisplayingPopup;

		public Vector3 OpenProgressPositionOffset
		{
			get
			{
				return this.openProgressPositionOffset;
			}
			set
			{
				this.openProgressPositionOffset = value;
			}
		}

		public AAdventureAdapterStrategy AdventureAdapter
		{
			get
			{
				return this.adventureAdapter;
			}
			set
			{
				this.adventureAdapter = value;
			}
		}

		public string MilestoneSoundName
		{
			get
			{
				return this.milestoneSoundName;
			}
			set
			{
				this.milestoneSoundName = value;
			}
		}

		public string IntroSparkleSoundName
		{
			get
			{
				return this.introSparkleSoundName;
			}
			set
			{
				this.introSparkleSoundName = value;
			}
		}

		public string AccumulationResetSoundName
		{
			get
			{
				return this.accumulationResetSoundName;
			}
			set
			{
				this.accumulationResetSoundName = value;
			}
		}

		public string AccumulationAnimationSoundName
		{
			get
			{
				return this.accumulationAnimationSoundName;
			}
			set
			{
				this.accumulationAnimationSoundName = value;
			}
		}

		/// <summary>
		/// Points the base strategy at the adventure meta bundle rather than a game bundle.
		/// </summary>
		public override string BundleName
		{
			get
			{
				return this.metaBundleName;
			}
			set
			{
				this.metaBundleName = value;
			}
		}

		public string CommonBundle
		{
			get
			{
				return this.commonBundle;
			}
			set
			{
				this.commonBundle = value;
			}
		}

		public int AccumulatedProgress
		{
			get
			{
				return this.accumulatedProgress;
			}
			set
			{
				this.accumulatedProgress = value;
			}
		}

		public long CurrentBet
		{
			get
			{
				return this.currentBet;
			}
			set
			{
				this.currentBet = value;
			}
		}

		public Color InactiveColor
		{
			get
			{
				return this.inactiveColor;
			}
			set
			{
				this.inactiveColor = value;
			}
		}

		public Color ActiveColor
		{
			get
			{
				return this.activeColor;
			}
			set
			{
				this.activeColor = value;
			}
		}

		/// <summary>
		/// Returns early, building nothing, when the HUD doesn't list "ADVENTURES" or there is no
		/// active, unfinished adventure. Otherwise the build and the base Init must finish before
		/// the counters are zeroed and positions read, because the child references only exist once
		/// the prefab is in place.
		/// </summary>
		public override IEnumerator Init()
		{
			GenericView view = (ViewManager.GetInstance().GetViewController().GetSubview() as GenericView);

			if (!view.visibleHUDItems.Contains("ADVENTURES"))
			{
				yield break;
			}

			currentAdventure = AdventureAdapter.CurrentAdventure();

			bool adventureQuestAndRunning = currentAdventure != null && AdventureAdapter.CurrentAdventureActive() && !currentAdventure.IsComplete;
			bool noAdventure = !adventureQuestAndRunning;

			if (noAdventure)
			{
				Trace.TraceWarning("[AdventureAccumulatorStrategy] Init: No Adventure Avaliable.");
				yield break;
			}

			yield return StartCoroutine(BuildAndAnchorAdventureAccumulator());

			yield return StartCoroutine(base.Init());

			AccumulationTotal = 0;
			currentAccumulation = 0;
			accumulatedProgress = 0;

			// Caches the bet so the first HandleWagerChange can compare against it.
			currentBet = SlotsMetaControllers.GetInstance().AdventureController.CurrentBet;

			// The UI config can arrive after the adventure itself; InitWithAdventure and the
			// position setup below read it, so this waits frame by frame until it is set.
			if (currentAdventure != null) 
			{
				while (currentAdventure.UIConfig == null)
				{
					yield return null;
				}
			}

			// The bar's layout position counts as closed; open is that plus the offset, e.g. a bar
			// at (-200, 0, 0) opens to (180, 0, 0).
			openProgressPosition = progressBarController.transform.localPosition + OpenProgressPositionOffset;
			closedProgressPosition = progressBarController.transform.localPosition;

			progressBarController.transform.localPosition = closedProgressPosition;

			InitWithAdventure();

			// Leaves init marked incomplete so ToggleColorState raises no popup until
			// SecondaryInit has run.
			hasCompletedInit = false;
			isDisplayingPopup = false;
		}

		/// <summary>
		/// Meant to follow Init. Applies the current wager once, then listens for
		/// CHANGE_WAGER_COMPLETE so later bet changes re-tint the meter. The one-frame wait lets
		/// that first check settle before deciding whether to show the below-minimum popup; a
		/// minimum of -1 means there is none.
		/// </summary>
		public IEnumerator SecondaryInit() 
		{
			if(currentAdventure != null && !currentAdventure.IsComplete && AdventureAdapter.CurrentAdventureActive())
			{
				AdventureQuestController adventureController = SlotsMetaControllers.GetInstance().AdventureController;

				HandleWagerChange(null);

				GameEngine2.GE2GameManager.GetInstance().Events.RegisterEvent(GameEngine2.GameEvents.CoreEvents.CHANGE_WAGER_COMPLETE, HandleWagerChange);

				yield return null;

				if (!meetsMinimumWager && adventureController.CurrentMinimumBet != -1)
				{
					adventureController.DisplayAccumulatorPopup(HandlePopup);
				}
			}

			hasCompletedInit = true;
			yield return null;
		}

		/// <summary>
		/// Waits a frame, then builds the accumulator prefab from the "main" bundle onto the HUD
		/// layer. The anchor location is parsed by name from the anchor strategy's string, and the
		/// z offset of -150 keeps it in front of the HUD.
		/// </summary>
		protected IEnumerator BuildAndAnchorAdventureAccumulator()
		{ 
			yield return null;

			yield return GameEngine2.GameObjectUtilities.BuildAndAnchorGameObject("main", AccumulatorAssetPath, delegate(GameObject prefab)
			{
				if (prefab != null)
				{
					accumulatorObject = prefab;

					// Removes the AdventureQuestAccumulator component from the built object,
					// leaving this strategy to drive it.
					Component.Destroy(accumulatorObject.gameObject.GetComponent<AdventureQuestAccumulator>());

					// Registered so the base Clear tears the object down with the rest.
					objectsToClear.Add(accumulatorObject);
				}
			}, (NinePointAnchor.Location)(int)Enum.Parse(typeof(NinePointAnchor.Location), AttachToAnchorStrategy.AnchorLocation), new Vector3(AttachToAnchorStrategy.Offset.x, AttachToAnchorStrategy.Offset.y, -150f), GameObjectUtilities.LAYER.HUD);
		}

		/// <summary>
		/// Runs after a node is finished. Reloads accrued and target from the now-current node,
		/// swaps the roundel symbol with the milestone sound, and puts every display part back to
		/// its hidden, empty state, the same way InitWithAdventure ends.
		/// </summary>
		protected void ResetAdventureAccumulator()
		{
			currentAccumulation = Convert.ToInt32(currentAdventure.AdventureProgress.CurrentNodeProgress.GoalAccrued);
			accumulatedProgress = currentAccumulation;

			accumulationTotal = Convert.ToInt32(currentAdventure.AdventureProgress.CurrentNodeProgress.GoalTarget);
			AccumulationTotal = accumulationTotal;

			StartCoroutine(SetupAccumulatorForNewNode(true, true));

			// Zeroes the adventure's record of the previously triggered amount so the new node
			// starts from nothing.
			currentAdventure.previousAmountTriggered = 0;

			SetMeterFillAmount(0f);
			progressBarController.SetProgressMeter(0f);
			SetProgressMeterText();

			// Reseeds the interval count so the first banner check after a reset doesn't flash at
			// once.
			lastTimerIntervalsRemaining = ((int)AdventureAdapter.CurrentAdventureTimeLeft().TotalSeconds / currentAdventure.UIConfig.AdventureAccumulatorConfig.TimerFlashFrequency);

			SetTextAlpha(descriptionTextObject.GetComponent<tk2dTextMesh>(), 0f);

			progressBarController.SetProgressBarAlpha(0f);

			progressIndicatorObject.SetActive(false);

			SetTimerBannerAlpha(0f); 

			ToggleBarEffects(false);
		}

		/// <summary>
		/// Plays the milestone sound when asked, waits a frame, then turns the symbol object off
		/// and on before loading the adventure's accumulator image from "main", so the new node's
		/// symbol replaces the old one.
		/// </summary>
		protected IEnumerator SetupAccumulatorForNewNode(bool showTransition = true, bool playTransitionSound = true)
		{
			if (playTransitionSound)
			{
				SoundEventData eventData = new SoundEventData();
				eventData.Handler = SoundEventData.SoundEventHandler.PlaySoundEffect;
				eventData.SoundName = MilestoneSoundName;
				GameEngine2.GE2GameManager.GetInstance().Events.DispatchEvent(GameEngine2.GameEvents.CoreEvents.SOUND_EVENT, eventData);
			}

			yield return null;
			accumulationSymbolController.gameObject.SetActive(false);
			accumulationSymbolController.gameObject.SetActive(true);

			accumulationSymbolController.SetupController(currentAdventure.UIConfig.AccumulatorImage, "main", string.Empty);
		}

		/// <summary>
		/// Prepares the meter for the adventure loaded in Init. The effect prefab arrives through a
		/// callback, so meterEffectPrefab may still be null right after this returns.
		/// </summary>
		protected void InitWithAdventure()
		{
			AssetBundleManager.GetAssetFromBundle(CommonBundle, AccumulatorEffectPath, delegate(GameObject prefab)
				{
					meterEffectPrefab = prefab;
				}, true, false, false, true);

			bool nodeProgressExist = currentAdventure.NodeProgress != null;
			bool adventureCompleted = currentAdventure.IsComplete;

			// With no node progress both counts start at 0.
			currentAccumulation = nodeProgressExist ? Convert.ToInt32(currentAdventure.AdventureProgress.CurrentNodeProgress.GoalAccrued) : 0;
			accumulatedProgress = currentAccumulation;

			accumulationTotal = nodeProgressExist ? Convert.ToInt32(currentAdventure.AdventureProgress.CurrentNodeProgress.GoalTarget) : 0;
			AccumulationTotal = accumulationTotal;

			// A finished adventure shows a full meter as 1 of 1, whatever the node values were.
			if (adventureCompleted)
			{
				currentAccumulation = 1;
				accumulationTotal = 1;
				AccumulationTotal = 1;
			}

			SetupAccumulatorWithAdventureConfig(currentAdventure.UIConfig);

			StartCoroutine(SetupAccumulatorForNewNode(true, true));

			// E.g. 3 accrued of 10 fills the wedge and the bar to 0.3; a finished adventure fills
			// them to 1.
			float meterFill = adventureCompleted ? 1f : (float)currentAccumulation / (float)accumulationTotal;
			SetMeterFillAmount(meterFill);
			progressBarController.SetProgressMeter(meterFill);
			SetProgressMeterText();

			lastTimerIntervalsRemaining = ((int)AdventureAdapter.CurrentAdventureTimeLeft().TotalSeconds / currentAdventure.UIConfig.AdventureAccumulatorConfig.TimerFlashFrequency);

			// Description, bar, indicator, banner and effects start hidden; ShowBar reveals them
			// when progress is animated.
			SetTextAlpha(descriptionTextObject.GetComponent<tk2dTextMesh>(), 0f);

			progressBarController.SetProgressBarAlpha(0f);

			progressIndicatorObject.SetActive(false);

			SetTimerBannerAlpha(0f); 

			ToggleBarEffects(false);
		}

		/// <summary>
		/// Colours the roundel wedge and the bar's fill and end caps with the config's fill colour,
		/// and the arm background with the arm fill colour.
		/// </summary>
		protected void SetupAccumulatorWithAdventureConfig(AdventureQuestUIConfig config)
		{
			// Set Milestone Meter
			meterWedgeObject.color = config.AdventureAccumulatorConfig.AccumulatorFillColor.ObjectColor;
			meterColor = config.AdventureAccumulatorConfig.AccumulatorFillColor.ObjectColor;

			// Set Progress Bar Meter
			GameObjectUtils.GetChildGameObjectByName(accumulatorObject, "AccumulatorArm/ProgressBar/ProgressFill/MainFill").GetComponent<tk2dSlicedSprite>().color = config.AdventureAccumulatorConfig.AccumulatorFillColor.ObjectColor;
			GameObjectUtils.GetChildGameObjectByName(accumulatorObject, "AccumulatorArm/ProgressBar/ProgressFill/RightEndCap").GetComponent<tk2dClippedSprite>().color = config.AdventureAccumulatorConfig.AccumulatorFillColor.ObjectColor;
			GameObjectUtils.GetChildGameObjectByName(accumulatorObject, "AccumulatorArm/ProgressBar/ProgressFill/LeftEndCap").GetComponent<tk2dClippedSprite>().color = config.AdventureAccumulatorConfig.AccumulatorFillColor.ObjectColor;

			// Set accumulator arm fill color
			barFillObject.GetComponent<tk2dSlicedSprite>().color = config.AdventureAccumulatorConfig.AccumulatorArmFillColor.ObjectColor;
		}

		/// <summary>
		/// The timer text fades through the material's "_Alpha" property when its shader has one,
		/// otherwise through tk2d's text alpha. The background sprite keeps its RGB and only takes
		/// the new alpha.
		/// </summary>
		protected void SetTimerBannerAlpha(float alpha)
		{
			// First set alpha of text
			GameObject textObject = timerText.gameObject;
			Renderer renderer = textObject != null && textObject.GetComponent<Renderer>() != null ? textObject.GetComponent<Renderer>() : null;
			Material mat = renderer != null && renderer.material != null ? renderer.material : null;

			if (mat != null && mat.HasProperty("_Alpha"))
			{
				mat.SetFloat("_Alpha", alpha);
			}
			else
			{
				tk2dSpriteUtils.SetTextAlpha(timerText, alpha);
			}

			// Then set alpha of background sprite
			tk2dBaseSprite background = this.accumulatorObject.transform.Find("Timer/Body/Background").GetComponent<tk2dBaseSprite>();
			background.color = new Color(background.color.r, background.color.g, background.color.b, alpha);
		}

		/// <summary>
		/// Counts as visible only at full opacity, so a banner partway through a fade reads as
		/// hidden.
		/// </summary>
		protected bool IsTimerBannerVisible()
		{
			tk2dBaseSprite background = this.accumulatorObject.transform.Find("Timer/Body/Background").GetComponent<tk2dBaseSprite>();
			bool visible = background.color.a == 1f;

			return visible;
		}

		/// <summary>
		/// Called every frame from Update. While the adventure runs, the banner flashes each time
		/// the seconds left cross into a lower TimerFlashFrequency interval; e.g. with a frequency
		/// of 60, going from 3540 s (59) to 3539 s (58) triggers a flash. At or below
		/// TimerShowThreshold it stays fully shown instead.
		/// </summary>
		protected void UpdateTimerBannerVisiblity()
		{
			TimeSpan timeLeft = AdventureAdapter.CurrentAdventureTimeLeft();
			bool flashTimerBanner = false;

			bool configExist = currentAdventure != null && currentAdventure.UIConfig != null;
			
			if (configExist)
			{
				//Do flashing
				if (AdventureAdapter.CurrentAdventureActive() && timeLeft.TotalSeconds > 0)
				{
					int timeIntervalsRemaining = (int)timeLeft.TotalSeconds / currentAdventure.UIConfig.AdventureAccumulatorConfig.TimerFlashFrequency;

					if (timeIntervalsRemaining < lastTimerIntervalsRemaining)
					{ 
						flashTimerBanner = true;
					}

					// Stored on every check so each interval boundary flashes only once.
					lastTimerIntervalsRemaining = timeIntervalsRemaining;


					if (timeLeft.TotalSeconds <= currentAdventure.UIConfig.AdventureAccumulatorConfig.TimerShowThreshold)
					{ 
						SetTimerBannerAlpha(1f);
					}
					else if (flashTimerBanner)
					{
						SetTimerBannerAlpha(1f);
    				    StartCoroutine(TweenTimerBannerAlpha(0f, currentAdventure.UIConfig.AdventureAccumulatorConfig.TimerFlashLength));
					}
				}
				else
				{
					// After the adventure, the magnitude of the time left counts as time since the
					// end.
					double timeElapsedSinceAdventureEnded = Math.Abs(timeLeft.TotalSeconds);

					// E.g. with TimerRemove of 60, the accumulator is removed once more than 45
					// seconds have passed; it happens only if the banner is at full alpha at that
					// moment.
					if (timeElapsedSinceAdventureEnded > (currentAdventure.UIConfig.AdventureAccumulatorConfig.TimerRemove - 15))
					{
						if (IsTimerBannerVisible())
						{
							StartCoroutine(attachToAnchorStrategy.Remove());
							StartCoroutine(Clear());
						}
					}
				}
			}
		}

		/// <summary>
		/// Captions in priority order: completed, out of time, running with the adapter's countdown
		/// string, otherwise over.
		/// </summary>
		protected void UpdateTimerBannerText()
		{
			if (adventureCompleted)
			{	
				tk2dTextMeshUtils.SetText(timerText, "ADVENTURE\nCOMPLETE");
			}
			else if (AdventureAdapter.CurrentAdventureTimeLeft().TotalSeconds <= 0)
			{
				tk2dTextMeshUtils.SetText(timerText, "ADVENTURE\nOVER");
			}
			else if (AdventureAdapter.CurrentAdventureActive())
			{
				tk2dTextMeshUtils.SetText(timerText, "ENDS IN:\n" + AdventureAdapter.CurrentAdventureTimeLeftString());
			}
			else
			{
				tk2dTextMeshUtils.SetText(timerText, "ADVENTURE\nOVER");
			}
		}

		/// <summary>
		/// The wedge spans at most 88 degrees. Its rotation is set to -(226 + angle/2) while it
		/// grows; e.g. a fill of 0.5 gives a 44-degree wedge at z = -248. The stored fill is what
		/// the animated version starts from.
		/// </summary>
		protected override void SetMeterFillAmount(float fillAmount)
		{
			fillAmount = ClampFillAmount(fillAmount);
			float wheelAngle = fillAmount * 88f;

			meterWedgeObject.angle = wheelAngle;
			meterFillObject.transform.eulerAngles = new Vector3(0f, 0f, -(226f + wheelAngle / 2f));
			meterWedgeObject.Build();
			
			currentMeterFill = fillAmount;
		}

		/// <summary>
		/// Animates the wedge toward the clamped target. Each frame lerps from the stored fill,
		/// which SetMeterFillAmount updates, with a step scaled by MeterFillRate over the gap, so a
		/// large gap advances t more slowly than a small one. Mathf.Lerp clamps t to 1, so the
		/// target is reached and the loop ends.
		/// </summary>
		protected override IEnumerator SetMeterFillToAmount(float fillAmount)
		{
			fillAmount = ClampFillAmount(fillAmount);
			float fillDiff = Math.Abs(fillAmount - currentMeterFill);

			float currentLerp = 0f;
			float newFill = 0f;

			while (!Mathf.Approximately(newFill, fillAmount))
			{
				newFill = Mathf.Lerp(currentMeterFill, fillAmount, currentLerp);
                currentLerp += Time.deltaTime * MeterFillRate / fillDiff;
				SetMeterFillAmount(newFill);

				yield return null;
			}

			currentMeterFill = newFill;
		}

		/// <summary>
		/// Waits a frame. If the bar is already open, moving or locked, it only waits out any
		/// transition. Otherwise it turns on the particles, slides the bar open while fading it in
		/// over TransitionTime, shows the indicator, then runs the base ShowBar.
		/// </summary>
		protected override IEnumerator ShowBar()
		{
			yield return null;

			if (this.barIsOpen || this.barInTransition || this.barLocked)
			{ 
				while (this.barInTransition)
				{
					yield return null;
				}
			}
			else if (this.progressBarController != null && this.progressBarController.gameObject != null)
			{
				ToggleBarEffects(true);

				this.progressBarController.gameObject.transform.localPositionTo(this.TransitionTime,this.openProgressPosition,false);

				this.progressBarController.TweenProgressBarAlpha(1f, TransitionTime);

				this.progressIndicatorObject.SetActive(true);

				yield return base.StartCoroutine(base.ShowBar());
			}
		}

		/// <summary>
		/// Does nothing if the bar's object is gone. The bar's alpha fade takes 60% of the slide
		/// time so it vanishes before the slide ends, and barIsOpen is cleared only after the base
		/// HideBar.
		/// </summary>
		protected override void HideBar()
		{
			if (this.progressBarController != null && this.progressBarController.gameObject != null)
			{
				this.progressBarController.gameObject.transform.localPositionTo(this.TransitionTime,this.closedProgressPosition,false);

				this.progressBarController.TweenProgressBarAlpha(0f, TransitionTime * 0.6f);

				this.progressIndicatorObject.SetActive(false);

				ToggleBarEffects(false);

				base.HideBar();

				barIsOpen = false;
			}
		}

		/// <summary>
		/// Every path here must match the prefab's hierarchy; a renamed child makes its lookup
		/// fail. The three particle systems go into the base effects list that ToggleBarEffects
		/// switches.
		/// </summary>
		protected override void SetAccumulatorObjectReferences()
		{
			progressBarController = accumulatorObject.transform.FindChild("AccumulatorArm/ProgressBar").GetComponent<ProgressBarController>();
			progressIndicatorIconObject = accumulatorObject.transform.FindChild("AccumulatorArm/ProgressBar/ProgressIndicator/Symbol-CustomUISprite/Symbol").gameObject;
			progressIndicatorObject = accumulatorObject.transform.FindChild("AccumulatorArm/ProgressBar/ProgressIndicator").gameObject;

			accumulationSymbolController = accumulatorObject.transform.FindChild("AccumRoundel/Symbol-CustomUISprite/Symbol").GetComponent<CustomUIObjectController>();

			timerBannerObject = accumulatorObject.transform.FindChild("Timer").gameObject;
			timerText = accumulatorObject.transform.Find("Timer/Body/Text/TimerText").GetComponent<tk2dTextMesh>();

			effects.Add(accumulatorObject.transform.Find("AccumulatorArm/ProgressBar/Bubbles").GetComponent<ParticleSystem>());
			effects.Add(accumulatorObject.transform.Find("AccumulatorArm/ProgressBar/ProgressIndicator/Glow").GetComponent<ParticleSystem>());
			effects.Add(accumulatorObject.transform.Find("AccumulatorArm/ProgressBar/ProgressIndicator/Pulse").GetComponent<ParticleSystem>());

			roundelObject = accumulatorObject.transform.Find("AccumRoundel").gameObject;
			barObject = accumulatorObject.transform.Find("AccumulatorArm").gameObject;
			barFillObject = accumulatorObject.transform.Find("AccumulatorArm/Background/ArmFill").gameObject;
			barShadowObject = accumulatorObject.transform.Find("AccumulatorArm/Background/Shadow").gameObject;
			barCountFillObject = accumulatorObject.transform.Find("AccumulatorArm/Background").gameObject;

			meterObject = accumulatorObject.transform.Find("AccumulatorArm/MilestoneMeter").gameObject;
			meterFillObject = accumulatorObject.transform.Find("AccumulatorArm/MilestoneMeter/MeterFill").gameObject;
			meterWedgeObject = meterFillObject.GetComponent<WheelWedge>();

			descriptionTextObject = accumulatorObject.transform.Find("AccumulatorArm/MilestoneIndicatorText").gameObject;
		}

		/// <summary>
		/// Ignored while the accumulator is locked. Otherwise logs the roundel click for the
		/// adventure, closes the bar if it is fully open, and opens the progress dialog.
		/// </summary>
		protected override void HandleAccumulatorPressed(BaseButton button)
		{
			if (accumulatorLocked)
				return;

			this.currentAdventure.Tracker.RoundelClicked(string.Empty, currentAdventure.AdventureId);

			if (this.barIsOpen && !this.barInTransition)
			{
				this.HideBar();
			}

			// Open the dialog!
			this.currentAdventure.ShowProgressDialog(null, false);
		}

		/// <summary>
		/// Shows the node's accrued share as a percentage with at most one decimal. Values from
		/// 99.9 to under 100 are held at 99.9, so 9999 of 10000 (99.99) reads "99.9% Completed!"
		/// rather than rounding to "100"; 50 reads "50% Completed!". A finished adventure shows
		/// "COMPLETE".
		/// </summary>
		protected void SetProgressMeterText()
		{
			bool nodeProgressExist = currentAdventure.NodeProgress != null;
			bool adventureCompleted = currentAdventure.IsComplete;

			float percent = (float)currentAdventure.AdventureProgress.CurrentNodeProgress.GoalAccrued / (float)currentAdventure.AdventureProgress.CurrentNodeProgress.GoalTarget * 100;

			if (percent >= 99.9f && percent < 100)
			{
				percent = 99.9f;
			}
			else if (percent >= 100)
			{
				percent = 100;
			}

			string description = String.Format("{0:0.#}", percent);
			description = description + "% Completed!";

			string descriptionText = adventureCompleted ? "COMPLETE" : description;

			SetDescriptionText(descriptionText);
		}

		/// <summary>
		/// When the completion dialog closes, waits 0.25 s, then plays the node-complete effect and
		/// resets the meter for the next node.
		/// </summary>
		protected void PrepareCompletionDialog()
		{
			Action onComplete = () =>
				{
					ShowCompleteOnCloseEffects();
					ResetAdventureAccumulator();
				};

			Action onDialogComplete = () =>
				{
					StartCoroutine(DelayAction(0.25f, onComplete));
				};

			ShowCompletionDialog(onDialogComplete);
		}

		/// <summary>
		/// Counts down by the fixed timestep once per rendered frame, so the wait is a frame count,
		/// not wall time; with a 0.02 fixed step, 0.25 takes 13 frames.
		/// </summary>
		protected IEnumerator DelayAction(float delay, Action onComplete = null)
		{
			float countDown = delay;
			while (countDown > 0f)
			{
				countDown -= Time.fixedDeltaTime;
				yield return null;
			}

			if (onComplete != null) { onComplete(); }

			yield return null;
		}

		/// <summary>
		/// When autospins are still running, the dialog is dismissed automatically so play isn't
		/// held up.
		/// </summary>
		protected void ShowCompletionDialog(Action onComplete = null)
		{
			var autoSpinsRemaining = GameEngine2.GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<int>("AutoSpinsRemaining", 0);

			bool isActing = autoSpinsRemaining != 0;

			currentAdventure.ShowCompletionDialog(onComplete, false);

			if (isActing)
			{
				StartCoroutine(AdventureAdapter.AutoDismissDialog(currentAdventure));
			}
		}

		/// <summary>
		/// Plays the node-complete effect at the accumulator, zeroes the adapter's count and runs
		/// the base reset.
		/// </summary>
		protected void ShowCompleteOnCloseEffects(Action onComplete = null)
		{
			AdventureAdapter.PlayNodeCompleteEffect(accumulatorObject.transform.position);
			AdventureAdapter.CurrentAdventureAccumulation = 0;
			StartCoroutine(ResetAccumulator());

			// For resetting the milestone
			HandleWagerChange(null);

			if (onComplete != null) { onComplete(); }
		}

		/// <summary>
		/// Called right after the banner is set fully visible. Holds it for 80% of the flash
		/// length, then fades text and background over the last 20%; a 2 s flash holds 1.6 s and
		/// fades 0.4 s. Does nothing if the accumulator has been cleared.
		/// </summary>
		protected IEnumerator TweenTimerBannerAlpha(float alpha, float time)
		{
			// Wait for most of the flash time
			yield return new WaitForSeconds(time * 0.8f);

			if (accumulatorObject != null)
			{
				// Fade the text
				if (timerText.gameObject.GetComponent<Renderer>().material.HasProperty("_Alpha"))
				{
					StartCoroutine(tk2dSpriteUtils.ShaderBasedAlphaTweenTo(timerText, alpha, time * 0.2f));
				}
				else
				{
					StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(timerText, alpha, time * 0.2f));
				}

				// Fade the background
				tk2dBaseSprite sprite = this.accumulatorObject.transform.Find("Timer/Body/Background").GetComponent<tk2dBaseSprite>();
				StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(sprite, alpha, time * 0.2f));
			}

		}

		/// <summary>
		/// Moves the indicator along the bar linearly; a fraction of 0.3 on a 300-pixel meter ends
		/// at x = 90, z = -1 to stay in front of the fill.
		/// </summary>
		protected IEnumerator TweenIndicatorPosition(float percentPos, float duration)
		{ 
			yield return null;
			GoTween position = progressIndicatorObject.transform.localPositionTo(duration, new Vector3(percentPos * progressBarController.MeterPixelWidth, 0f, -1f));
			position.easeType = GoEaseType.Linear;
			position.play();
			yield return position.waitForCompletion();
		}

		/// <summary>
		/// Shows the node percentage, or "Goal Complete!" once the count reaches the total, while
		/// the bar flashes 3 times. After 0.2 s the indicator and bar tween together over 0.35 s to
		/// the new fraction, then the animation sound plays unless its name is empty, and a final
		/// 0.15 s pause follows.
		/// </summary>
		protected IEnumerator AnimateAdventureAccumulator(int toCollect)
		{
			if (currentAccumulation < AccumulationTotal)
			{
				float percent = (float)currentAdventure.AdventureProgress.CurrentNodeProgress.GoalAccrued / (float) currentAdventure.AdventureProgress.CurrentNodeProgress.GoalTarget * 100;

				if (percent >= 99.9f && percent < 100)
				{
					percent = 99.9f;
				}
				else if (percent >= 100)
				{
					percent = 100;
				}

				string amount = String.Format("{0:0.#}", percent);
				amount = amount + "% Completed!";

				string description = amount;
				SetDescriptionText(description);
			}
			else
			{
				SetDescriptionText("Goal Complete!");
			}

			StartCoroutine(progressBarController.coFlashMeter(3, 0.5f));

			yield return new WaitForSeconds(0.2f);

			float newPercentage = (float)currentAccumulation / (float)AccumulationTotal;

			StartCoroutine(TweenIndicatorPosition(newPercentage, 0.35f));
			yield return StartCoroutine(progressBarController.TweenMeterProgress(newPercentage, 0.35f));

			if (AccumulationAnimationSoundName != string.Empty)
			{
				SoundEventData eventData = new SoundEventData();
				eventData.Handler = SoundEventData.SoundEventHandler.PlaySoundEffect;
				eventData.SoundName =AccumulationAnimationSoundName;
				GameEngine2.GE2GameManager.GetInstance().Events.DispatchEvent(GameEngine2.GameEvents.CoreEvents.SOUND_EVENT, eventData);
			}

			yield return new WaitForSeconds(0.15f);
		}

		/// <summary>
		/// Called from Accumulate. Runs the full animation when the adapter flagged new progress
		/// and the bet is viable. Otherwise, at a viable bet, it only eases the wedge to the node's
		/// current share if it differs. A pending completion dialog adds a 1.5 s pause so the
		/// animation can finish first.
		/// </summary>
		protected IEnumerator ShowSymbolEffect()
		{
			if (!AdventureAdapter.CurrentAdventureActive())
			{
				yield break;
			}

			AdventureQuestController adventureController = SlotsMetaControllers.GetInstance() != null ? SlotsMetaControllers.GetInstance().AdventureController : null;
            // With no controller the bet counts as not viable, so nothing animates.
            bool canAccumulate = adventureController != null ? adventureController.IsInViableBet : false;

			if(AdventureAdapter != null && AdventureAdapter.ShouldAccumulate && accumulatorObject != null && canAccumulate)
			{
				yield return StartCoroutine(RunAdventureAccumulation());
			}
			else if(AdventureAdapter != null && !AdventureAdapter.ShouldAccumulate && accumulatorObject != null)
			{
				int progress = Convert.ToInt32(currentAdventure.NodeProgress.GoalAccrued);
				int target = Convert.ToInt32(currentAdventure.NodeProgress.GoalTarget);
				float percent = (float)progress / (float)target;

				if(currentMeterFill != percent && canAccumulate)
				{
					yield return StartCoroutine(SetMeterFillToAmount(percent));
				} 
				else
				{
					yield return null;
				}
			}

			if (AdventureAdapter.PrepareCompletionDialog)
			{
				yield return new WaitForSeconds(1.5f);
			}
		}

		/// <summary>
		/// Squashes the accumulator to 94% over half the time, then springs it back to full size
		/// over the other half.
		/// </summary>
		protected IEnumerator BounceAccumulator(float totalTime)
		{
			GoTween shrink = accumulatorObject.transform.scaleTo(totalTime / 2f, new Vector3(0.94f, 0.94f, 0.94f));
			shrink.easeType = GoEaseType.BounceIn;
			shrink.play();
			yield return StartCoroutine(shrink.waitForCompletion());

			GoTween back = accumulatorObject.transform.scaleTo(totalTime / 2f, Vector3.one);
			back.easeType = GoEaseType.BackInOut;
			back.play();
			yield return StartCoroutine(back.waitForCompletion());
		}

		/// <summary>
		/// Animates the gap between the node's accrued value and the last shown count; e.g. shown
		/// 4, accrued 7 animates 3. Returns early when the adventure is inactive, nothing changed,
		/// or the accrued value fell below the shown count.
		/// </summary>
		protected IEnumerator RunAdventureAccumulation()
		{
			AdventureQuest adventure = AdventureAdapter.CurrentAdventure();
			int currentProgress = Convert.ToInt32(adventure.NodeProgress.GoalAccrued);
			AccumulationTotal = Convert.ToInt32(adventure.NodeProgress.GoalTarget);

			if (!AdventureAdapter.CurrentAdventureActive())
			{
				yield break;
			}

			if (currentProgress == currentAccumulation)
			{
				Trace.TraceInformation("NO PROGRESS, BREAKING OUT OF COROUTINE");
				yield break;
			}

			int toCollect = currentProgress - currentAccumulation;

			if (toCollect < 0)
			{
				yield break;
			}

			yield return StartCoroutine(ShowBar());
			bool shouldHideBar = true;

			animationRunning = true;
			// Recorded on both sides before animating, so the next check reads these values.
			currentAccumulation = currentProgress;
			AdventureAdapter.CurrentAdventureAccumulation = currentAccumulation;

			yield return StartCoroutine(AnimateAdventureAccumulator(toCollect));
			yield return StartCoroutine(SetMeterFillToAmount((float)currentAccumulation / (float)AccumulationTotal));
			yield return null;

			if (shouldHideBar)
			{
				yield return new WaitForSeconds(0.5f);

				HideBar();

				animationRunning = false;

				// Builds the tracking text after the bar hides: e.g. goal "wins" with a target of
				// 20 gives the key "wins_20" and a text of "GET", the formatted target and "WINS",
				// plus "BETTING" and the formatted minimum with "+" when one is set.
				string verb = string.Empty;
				string objectType = string.Empty;
				string targetGoal = string.Empty;
				string minBet = string.Empty;

				// THIS WHERE WE DISPATCH ANALYTICS
				string goal = currentAdventure.NodeProgress.GoalType;
				KeyValuePair<string, string> verbAndObject = ExtractVerbAndObjectFromGoalType(goal);
				verb = verbAndObject.Key;
				objectType = verbAndObject.Value;

				if (currentProgress > 0)
				{
					targetGoal = NumberUtil.formatNumberToCharacters(AccumulationTotal, 1, true, true);
				}

				if (currentAdventure.NodeProgress.MinimumWager > 0) 
				{
					minBet = NumberUtil.formatNumberToCharacters(currentAdventure.NodeProgress.MinimumWager, 1, true, true) + "+";
				}

				string goalText = string.IsNullOrEmpty(minBet) ? string.Format("{0} {1} {2}", verb, targetGoal, objectType) : string.Format("{0} {1} {2} BETTING {3}", verb, targetGoal, objectType, minBet);
				string goalText2 = string.Format("{0}_{1}", goal, AccumulationTotal);
				// The node index is sent as index + 1.
				currentAdventure.Tracker.NodeAccrued(string.Empty, goalText2, goalText, currentAdventure.NodeProgress.NodeIndex + 1, currentAdventure.AdventureId, currentAdventure.NodeProgress.MinimumWager.ToString());
			}

			// A filled node, by shown count or by the node's own values, resets the meter for the
			// next node.
			if (currentAccumulation >= AccumulationTotal)
			{
				ResetAdventureAccumulator();
			}
			else if (currentAdventure.NodeProgress.GoalAccrued >= currentAdventure.NodeProgress.GoalTarget)
			{
				ResetAdventureAccumulator();
			}

			yield return null;
		}

		/// <summary>
		/// Matches the goal type ignoring case, and several spellings map to one label. An unknown
		/// type becomes its upper-cased name with "TIMES", e.g. "bonus" gives ("BONUS", "TIMES"). A
		/// null goal type throws NullReferenceException.
		/// </summary>
		protected KeyValuePair<string, string> ExtractVerbAndObjectFromGoalType(string goalType)
		{
			var verbAndObject = new KeyValuePair<string,string>();

			switch (goalType.ToLowerInvariant())
			{
				case "dospins":
					verbAndObject = new KeyValuePair<string, string>("SPIN", "TIMES");
					break;
				case "wins":
					verbAndObject = new KeyValuePair<string, string>("GET", "WINS");
					break;
				case "get10xwins":
					verbAndObject = new KeyValuePair<string, string>("GET", "10X WINS");
					break;
				case "10xwins":
					verbAndObject = new KeyValuePair<string, string>("GET", "10X WINS");
					break;
				case "x10wins":
					verbAndObject = new KeyValuePair<string, string>("GET", "10X WINS");
					break;
				case "get5xwins":
					verbAndObject = new KeyValuePair<string, string>("GET", "5X WINS");
					break;
				case "5xwins":
					verbAndObject = new KeyValuePair<string, string>("GET", "5X WINS");
					break;
				case "x5wins":
					verbAndObject = new KeyValuePair<string, string>("GET", "5X WINS");
					break;
				case "winchips":
					verbAndObject = new KeyValuePair<string, string>("WIN", "CHIPS");
					break;
				case "earnxp":
					verbAndObject = new KeyValuePair<string, string>("EARN", "XP");
					break;
				case "earnlp":
					verbAndObject = new KeyValuePair<string, string>("EARN", "LP");
					break;
				case "jackpotframes":
					verbAndObject = new KeyValuePair<string, string>("COLLECT", "JACKPOT FRAMES");
					break;
				case "jackpot frames":
					verbAndObject = new KeyValuePair<string, string>("COLLECT", "JACKPOT FRAMES");
					break;
				default:
					verbAndObject = new KeyValuePair<string, string>(goalType.ToUpperInvariant(), "TIMES");
					break;
			}

			return verbAndObject;
		}

		/// <summary>
		/// Sets the adapter's ShouldAccumulate flag that ShowSymbolEffect reads. Does nothing when
		/// there is no adventure, or it is active and already complete. At a viable bet, the
		/// adventure decides from the last shown count whether there is new progress to show;
		/// otherwise the flag keeps its previous value.
		/// </summary>
		public void AccumulateAdventure()
		{
			if(AdventureAdapter.CurrentAdventure() == null || (AdventureAdapter.CurrentAdventure() != null && AdventureAdapter.CurrentAdventure().IsComplete && AdventureAdapter.CurrentAdventureActive()))
			{
				return;
			}

			AdventureQuest adventure = AdventureAdapter.CurrentAdventure();

			AdventureQuestController adventureController = SlotsMetaControllers.GetInstance() != null ? SlotsMetaControllers.GetInstance().AdventureController : null;

			// The controller can be null here, and then this line throws.
			if (adventureController.IsInViableBet) {
				AdventureAdapter.ShouldAccumulate = adventure.HasAccumlationToDisplay (currentAccumulation);
			}
		}

		/// <summary>
		/// Refreshes the adventure reference before animating, since the adapter may have a new one
		/// since Init.
		/// </summary>
		public override IEnumerator Accumulate()
		{
			if(AdventureAdapter.CurrentAdventure() == null || !AdventureAdapter.CurrentAdventureActive())
			{
				yield break;;
			}

			currentAdventure = AdventureAdapter.CurrentAdventure();

			if(currentAdventure != null)
			{
				yield return StartCoroutine(ShowSymbolEffect());
			}
		}

		/// <summary>
		/// Shows the completion dialog once: the adapter flag is cleared before the dialog opens,
		/// and only when the adventure has credits to collect.
		/// </summary>
		public virtual IEnumerator ShowAdventureDialog()
		{
			if (!AdventureAdapter.CurrentAdventureActive())
			{
				yield break;
			}

			currentAdventure = AdventureAdapter.CurrentAdventure();

			if(currentAdventure != null && AdventureAdapter.PrepareCompletionDialog)
			{
				if(currentAdventure.CreditsToCollect.HasValue)
				{
					AdventureAdapter.PrepareCompletionDialog = false;
					PrepareCompletionDialog();
				}
			}

			yield return null;
		}

		/// <summary>
		/// Closes the bar only while the adventure is active.
		/// </summary>
		public override IEnumerator CloseTray()
		{
			if (!AdventureAdapter.CurrentAdventureActive())
			{
				yield break;
			}

			HideBar();

			yield return null;
		}

		/// <summary>
		/// Active tints every tk2d sprite and the symbol with ActiveColor and restores the wedge's
		/// fill colour. Inactive greys them and darkens the wedge to 15% of its current colour.
		/// Nothing changes if the symbol, wedge or accumulator is missing.
		/// </summary>
		private void ToggleColorState(bool value)
		{
			if (accumulationSymbolController != null && meterWedgeObject != null && accumulatorObject != null)
			{
				SpriteRenderer accumulatorColor = accumulationSymbolController.GetComponent<SpriteRenderer>();

				tk2dSprite[] accumulatorChildren = accumulatorObject.GetComponentsInChildren<tk2dSprite>();

				if (value && accumulatorChildren != null)
				{
					foreach (tk2dSprite child in accumulatorChildren)
					{
						child.color = ActiveColor;
					}
					accumulatorColor.color = ActiveColor;
					meterWedgeObject.color = meterColor;
				}
				else
				{
					foreach (tk2dSprite child in accumulatorChildren)
					{
						child.color = InactiveColor;
					}
					accumulatorColor.color = InactiveColor;
					meterWedgeObject.color = new Color(meterWedgeObject.color.r * .15f, meterWedgeObject.color.g * .15f,meterWedgeObject.color.b * .15f);
				}

				meetsMinimumWager = value;

				if (hasCompletedInit && !meetsMinimumWager) // Checking this so we don't check until it is initialized once
				{
					AdventureQuestController adventureController = SlotsMetaControllers.GetInstance().AdventureController;

					// A minimum of -1 means no minimum, so no popup.
					var requiresPopup = adventureController.CurrentMinimumBet > -1;

					if (requiresPopup) 
					{
						adventureController.DisplayAccumulatorPopup(HandlePopup);
					}
				}
			}
		}

		/// <summary>
		/// Instantiates the popup under the accumulator unless one is already showing; the flag is
		/// cleared when DisplayPopupAlert destroys it.
		/// </summary>
		private void HandlePopup(GameObject popupPrefab)
		{
			if (!isDisplayingPopup)
			{
				isDisplayingPopup = true;
				var popup = UnityEngine.Object.Instantiate(popupPrefab) as GameObject;
				popup.transform.SetParent(accumulatorObject.transform);
				popup.transform.localPosition = Vector3.zero;

				StartCoroutine(DisplayPopupAlert(popup));
			}
		}

		/// <summary>
		/// Places the popup at a fixed offset from the accumulator, waits for the message to
		/// finish, then destroys it.
		/// </summary>
		private IEnumerator DisplayPopupAlert(GameObject popup)
		{
			AdventurePopupMessage popupMessage = popup.GetComponent<AdventurePopupMessage>();

			popup.transform.localPosition = new Vector3(-335, -210, -175);

			yield return StartCoroutine(popupMessage.DisplayMessage("YOU NEED TO BET OVER THE MINIMUM TO CONTINUE YOUR ADVENTURE"));

			UnityEngine.Object.Destroy(popupMessage.gameObject);
			
			isDisplayingPopup = false;
			yield return null;
		}

		/// <summary>
		/// Handler for CHANGE_WAGER_COMPLETE, also called directly with null. Skips finished or
		/// inactive adventures. E.g. a minimum of 1000 with a bet of 500 greys the meter, and a bet
		/// of 1000 restores it.
		/// </summary>
		protected void HandleWagerChange(object eventData)
		{
			AdventureQuestController adventureController = SlotsMetaControllers.GetInstance().AdventureController;

			if (adventureController != null && !currentAdventure.IsComplete && AdventureAdapter.CurrentAdventureActive())
			{
				int minBetForSpecialBonus = adventureController.CurrentMinimumBet;

				// On an actual bet change, the new bet is compared against the minimum directly. A
				// minimum of -1 then always counts as met. When the bet is unchanged, a minimum of
				// -1 also counts as met.
				if (currentBet != adventureController.CurrentBet)
				{
					currentBet = adventureController.CurrentBet;

					// Convert.ToInt32 throws OverflowException for bets above the int range.
					int currBet = Convert.ToInt32(currentBet);

					ToggleColorState(currBet >= minBetForSpecialBonus);

				}
				else
				{
					int curBet = Convert.ToInt32(currentBet);

					if (minBetForSpecialBonus != -1) 
					{
						ToggleColorState(curBet >= minBetForSpecialBonus);
					}
					else
					{
						ToggleColorState(true);
					}
					
				}
			}
		}
	    /// <summary>
	    /// Runs every frame once the adventure, timer text and accumulator are all set, so the
	    /// banner follows the countdown.
	    /// </summary>
	    public void Update()
	    {
			if (currentAdventure != null && timerText != null && accumulatorObject != null)
			{
				UpdateTimerBannerText();
				UpdateTimerBannerVisiblity();
			}
	    }
	}
}
