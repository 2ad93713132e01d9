/*
 * Drives an on-screen accumulator for the current adventure quest: a round symbol, a sliding arm
 * with a progress bar and indicator, a wedge-shaped milestone meter and a timer banner. Awake
 * caches child objects by path and collapses the arm to its closed pose. Start hooks wager and
 * view-lock events and greys or colours the widget depending on whether the current bet qualifies.
 * InitWithAdventure sets currentAdventure, which SetupAccumulator reads to draw the meters and
 * apply the UI config. Accumulate and IterateThroughAccumulatedProgress run the progress
 * animation: open the arm, tween the bar and wedge, close the arm, report to the tracker and reset
 * once the node goal is met, while Update refreshes the timer banner every frame and may destroy
 * the object after expiry.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Extends BaseAccumulator, whose inherited fields (bar, barFill, meter, meterWedge, the open and
/// closed scales and positions, barIsOpen, barInTransition and others) are filled in by Awake here
/// and then driven by showBar and hideBar.
/// </summary>
public class AdventureQuestAccumulator : BaseAccumulator
{
    protected AdventureQuest currentAdventure = null; //Store a reference to the adventure we are currently represting.
    /// <summary>
    /// Horizontal bar that slides with the arm; its local position switches between openProgressPos
    /// and closedProgressPos, and its alpha is faded in and out alongside.
    /// </summary>
    protected ProgressBarController mainProgressBar = null;
    protected GameObject progressIndicatorIcon = null;
    /// <summary>
    /// Marker that rides along the progress bar; it is only active while the arm is open and is
    /// moved by coTweenIndicatorPosition.
    /// </summary>
    protected GameObject progressIndicator = null;
    protected CustomUIObjectController accumSymbol = null; //The symbol that goes in the middle of the accumulator.
    /// <summary>
    /// Grey tint of 150 out of 255 on each channel, applied to every child sprite when the bet does
    /// not qualify; ActiveColor is plain white, so sprite colours show unmodified when the bet
    /// qualifies.
    /// </summary>
    protected Color InactiveColor = new Color(150.0f / 255.0f, 150.0f / 255.0f, 150.0f / 255.0f, 1.0f);
    protected Color ActiveColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);

    /// <summary>
    /// Starts at -1 so the first computed interval count can never be lower and no flash fires on
    /// the first frame; afterwards a drop between frames triggers a banner flash.
    /// </summary>
    protected int lastTimerIntervalsRemaining = -1; //Last number of timer intervals remaining
    protected GameObject timerBanner = null; //The returnable object that is the time remaining banner
    protected tk2dTextMesh timerText = null; //The Text off of the banner.

    //Particle systems
    private ParticleSystem bubbleEffect = null; //Bubble particle system
    private ParticleSystem coinGlowEffect = null; //Coin Glow particle system
    private ParticleSystem coinPulseEffect = null; //Coin Pulse particle system

    //private variables
    protected Color meterColor;
    /// <summary>
    /// Captured in Awake from the bar's authored position; closedProgressPos is that same point
    /// moved 498 units along local x.
    /// </summary>
    protected Vector3 openProgressPos;
    protected Vector3 closedProgressPos;

    long _currentBet;
    /// <summary>
    /// Amount stored by SetAccumulation and consumed, then zeroed, by
    /// IterateThroughAccumulatedProgress; zero or less selects the sync-only path there.
    /// </summary>
    int _accumulatedProgress;
    private static Dictionary<string, int> eur;

    /// <summary>
    /// True from the moment AccumulateForAdventure starts tweening until it hides the arm again;
    /// IterateThroughAccumulatedProgress polls it before clearing the stored amount.
    /// </summary>
    public bool IsAnimatingProgress { get { return accumulateAnimRunning; } }

    /// <summary>
    /// Initializes values and all.
    /// </summary>
    protected void Awake()
    {
        // Both counts stay zero until InitWithAdventure supplies real node progress.
        AccumulationTotal = 0;
        CurrentAccumulation = 0;

        //mainbar
        mainProgressBar = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "AccumulatorArm/ProgressBar").GetComponent<ProgressBarController>();
        progressIndicatorIcon = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "AccumulatorArm/ProgressBar/ProgressIndicator/Symbol-CustomUISprite/Symbol");
        progressIndicator = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "AccumulatorArm/ProgressBar/ProgressIndicator");
        // Start and WaitToToggleState treat this together with the four arm references as the sign
        // that Awake has run, so it must stay assigned here.
        accumSymbol = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "AccumRoundel/Symbol-CustomUISprite/Symbol").GetComponent<CustomUIObjectController>();

        timerBanner = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "Timer");
        timerText = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "Timer/Body/Text/TimerText").GetComponent<tk2dTextMesh>();

        //Particle system effects
        bubbleEffect = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "AccumulatorArm/ProgressBar/Bubbles").GetComponent<ParticleSystem>();
        coinGlowEffect = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "AccumulatorArm/ProgressBar/ProgressIndicator/Glow").GetComponent<ParticleSystem>();
        coinPulseEffect = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "AccumulatorArm/ProgressBar/ProgressIndicator/Pulse").GetComponent<ParticleSystem>();

        //Banana  Big Wheel
        roundel = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "AccumRoundel");
        // The arm objects found here are inherited fields that showBar and hideBar scale between
        // their open and closed states.
        bar = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "AccumulatorArm");
        barFill = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "AccumulatorArm/Background/ArmFill");
        barShadow = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "AccumulatorArm/Background/Shadow");
        barCountFill = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "AccumulatorArm/Background");
        // The authored scales of the four arm sprites are read as the open state before being
        // overwritten with the collapsed ones below.
        tk2dSlicedSprite sprite = bar.GetComponent<tk2dSlicedSprite>();
        tk2dSlicedSprite sprite2 = barFill.GetComponent<tk2dSlicedSprite>();
        tk2dSlicedSprite sprite3 = barCountFill.GetComponent<tk2dSlicedSprite>();
        tk2dSlicedSprite sprite4 = barShadow.GetComponent<tk2dSlicedSprite>();
        
        meter = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "AccumulatorArm/MilestoneMeter");
        meterFill = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "AccumulatorArm/MilestoneMeter/MeterFill");
        meterWedge = meterFill.GetComponent<WheelWedge>();
        descriptionText = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "AccumulatorArm/MilestoneIndicatorText");

        openBarScale = sprite.scale;
        openBarFillScale = sprite2.scale;
        openBarCountFillScale = sprite3.scale;
        openBarShadowScale = sprite4.scale;

        // Zero x scale with unit y and z collapses each arm sprite horizontally, so the arm starts
        // hidden until showBar opens it.
        closedBarScale = new Vector3(0, 1, 1);
        closedBarFillScale = new Vector3(0, 1, 1);
        closedBarCountFillScale = new Vector3(0, 1, 1);
        closedBarShadowScale = new Vector3(0, 1, 1);

        sprite.scale = closedBarScale;
        sprite2.scale = closedBarFillScale;
        sprite3.scale = closedBarCountFillScale;
        sprite4.scale = closedBarShadowScale;

        // Meter, progress bar and description text each keep their authored position as the open
        // pose and start shifted right along local x, by 498, 498 and 370 units, as the closed
        // pose.
        openMeterPos = meter.transform.localPosition;
        closedMeterPos = new Vector3(meter.transform.localPosition.x + 498, meter.transform.localPosition.y, meter.transform.localPosition.z);
        meter.transform.localPosition = closedMeterPos;

        openProgressPos = mainProgressBar.transform.localPosition;
        closedProgressPos = new Vector3(mainProgressBar.transform.localPosition.x + 498, mainProgressBar.transform.localPosition.y, mainProgressBar.transform.localPosition.z);
        mainProgressBar.transform.localPosition = closedProgressPos;

        openDescTextPos = descriptionText.transform.localPosition;
        closedDescTextPos = new Vector3(descriptionText.transform.localPosition.x + 370, descriptionText.transform.localPosition.y, descriptionText.transform.localPosition.z);
        descriptionText.transform.localPosition = closedDescTextPos;
    }

    /// <summary>
    /// Removes the EventManager and adventure-controller subscriptions made in Start, so the static
    /// events stop calling into this object once it is destroyed.
    /// </summary>
    protected void OnDestroy()
    {
        EventManager.LockView -= OnWagerStarted;
        EventManager.UnlockView -= OnViewUnlocked;
        EventManager.WagerStart -= OnWagerStart;

        // Uses the same guard as Start, so teardown works when either singleton is missing.
        if ((SlotsMetaControllers.GetInstance() != null) && (SlotsMetaControllers.GetInstance().AdventureController != null))
        {

            AdventureQuestController adventureController = SlotsMetaControllers.GetInstance().AdventureController;
            adventureController.OnWagerChanged -= ToggleColorState;
        }
    }

    /// <summary>
    /// Subscribes to various events and hook up the events to this controller if this accumulation is no complete.
    /// Also Initializes alot of variables.
    /// </summary>
    protected void Start()
    {
        // Pressing the accumulator runs OnAccumulatorPressed; the button is handed the camera that
        // is active at start time.
        ScalingButton accumulatorScalingButton = this.gameObject.GetComponent<ScalingButton>();
        if (accumulatorScalingButton)
        {
            accumulatorScalingButton.viewCamera = CameraManager.GetInstance().ActiveCamera();
            accumulatorScalingButton.ButtonPressedEvent += OnAccumulatorPressed;
        }

        // LockView disables the button and UnlockView re-enables it; WagerStart goes to
        // OnWagerStart, which comes from the base class.
        EventManager.WagerStart += OnWagerStart;
        EventManager.LockView += OnWagerStarted;
        EventManager.UnlockView += OnViewUnlocked;

        if ((SlotsMetaControllers.GetInstance() != null) && (SlotsMetaControllers.GetInstance().AdventureController != null))
        {

            AdventureQuestController adventureController = SlotsMetaControllers.GetInstance().AdventureController;

            // Read once here; if the adventure is already complete, the widget never subscribes to
            // wager changes and Load below leaves its colours alone.
            bool accumulationComplete = adventureController.CurrentAdventure.IsComplete;

            if (!accumulationComplete)
            {
                adventureController.OnWagerChanged += ToggleColorState;
            }

            //for some reason, Start is called BEFORE Awake, in the case of this script, through a coroutine
            if (bar == null
                && barFill == null
                && barCountFill == null
                && barShadow == null
                && accumSymbol == null)
            {
                // Runs the lookups by hand only when every cached reference is still null, so the
                // code below and ToggleColorState have objects to work with.
                Awake();
            }
            
            // Colour decision: a jackpot goal whose minimum bet is -1 or lower is always shown
            // inactive; otherwise the widget is active when the current bet, converted to int,
            // reaches the minimum. Example: bet 500 with minimum 250 gives active colours, while
            // bet 100 gives grey.
            Action Load = () =>
            {
                if (!accumulationComplete)
                {
                    if (currentAdventure.IsJackpotGoal && (adventureController.CurrentMinimumBet <= -1))
                    {
                        ToggleColorState(false);
                    }
                    else
                    {
                        ToggleColorState((Convert.ToInt32(adventureController.CurrentBet) >= adventureController.CurrentMinimumBet));
                    }
                }
            };
            // When any cached reference is set, the coroutine runs Load right inside
            // StartCoroutine, so currentAdventure must already have been assigned by
            // InitWithAdventure before Start runs.
            StartCoroutine(WaitToToggleState(Load));
        }
    }

    /// <summary>
    /// Polls once per frame while all five cached references are null, then invokes onload; as soon
    /// as any one of them is set, the wait ends.
    /// </summary>
    private IEnumerator WaitToToggleState(Action onload)
    {
        while (bar == null && barFill == null && barCountFill == null && barShadow == null && accumSymbol == null)
        {
            yield return null;
        }
        if (onload != null)
        {
            onload();
        }
        yield return null;
    }

    /// <summary>
    /// Sees if we need to update the timer banner
    /// </summary>
    void Update()
    {
        // Nothing runs until InitWithAdventure assigns an adventure; after that, text and
        // visibility are refreshed every frame, and the visibility step may destroy this object.
        if (currentAdventure != null)
        {
            UpdateTimerBannerText();
            UpdateTimerBannerVisiblity();
        }
    }

#region EventHandlers

    /// <summary>
    /// Disables the accumulator button while the view is locked, whatever lockedBack holds;
    /// OnViewUnlocked turns it back on.
    /// </summary>
    private void OnWagerStarted(bool lockedBack)
    {
        ScalingButton accumulatorScalingButton = this.gameObject.GetComponent<ScalingButton>();
        if (accumulatorScalingButton != null)
        {
            accumulatorScalingButton.SetButtonEnabled(false);
        }
    }

    private void OnViewUnlocked()
    {
        ScalingButton accumulatorScalingButton = this.gameObject.GetComponent<ScalingButton>();
        if (accumulatorScalingButton != null)
        {
            accumulatorScalingButton.SetButtonEnabled(true);
        }
    }

#endregion

#region Accessor Methods

/// <summary>
/// Toggles the state of the accumulator roundel and meter wedge.
/// </summary>
    public void ToggleColorState(bool value)
    {
        // Does nothing until Awake has cached the symbol and the wedge. True tints every child
        // tk2dSprite and the symbol white and restores the configured meterColor on the wedge;
        // false tints them grey and dims the wedge.
        if (accumSymbol != null && meterWedge != null)
        {
            SpriteRenderer sr = accumSymbol.GetComponent<SpriteRenderer>();
            tk2dSprite[] sprites = gameObject.GetComponentsInChildren<tk2dSprite>();
            if (value && sprites != null)
            {
                foreach (tk2dSprite sprite in sprites)
                {
                    sprite.color = ActiveColor;
                }
                sr.color = ActiveColor;
                meterWedge.color = meterColor;
            }
            else
            {
                foreach (tk2dSprite sprite in sprites)
                {
                    sprite.color = InactiveColor;
                }
                sr.color = InactiveColor;
                // Dimming multiplies the wedge's present colour, so two false calls in a row leave
                // 0.15 × 0.15 = 2.25% of the original RGB; the three-argument Color also sets
                // alpha to 1. A true call restores meterColor in full.
                meterWedge.color = new Color(meterWedge.color.r * 0.15f, meterWedge.color.g * 0.15f, meterWedge.color.b * 0.15f);
            }
        }
    }

    /// <summary>
    /// Paints the wedge, the three progress-fill pieces and the arm fill from the UI config, and
    /// stores the fill colour in meterColor so ToggleColorState(true) can restore it. Called from
    /// SetupAccumulator when the config is already present, or later from
    /// SetUpAccumulatorForAdventure once it arrives.
    /// </summary>
    protected virtual void setupAccumulatorWithAdventureConfig(AdventureQuestUIConfig config)
    {
        GameObject meterFill = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "AccumulatorArm/MilestoneMeter/MeterFill");
        WheelWedge wedge = meterFill.GetComponent<WheelWedge>();
        wedge.color = config.AdventureAccumulatorConfig.AccumulatorFillColor.ObjectColor;

        meterColor = config.AdventureAccumulatorConfig.AccumulatorFillColor.ObjectColor;

        GameObject progressFillMain = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "AccumulatorArm/ProgressBar/ProgressFill/MainFill");
        GameObject progressFillRightEndCap = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "AccumulatorArm/ProgressBar/ProgressFill/RightEndCap");
        GameObject progressFillLeftEndCap = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "AccumulatorArm/ProgressBar/ProgressFill/LeftEndCap");
        tk2dSlicedSprite progFillMainSprite = progressFillMain.GetComponent<tk2dSlicedSprite>();
        tk2dClippedSprite progFillRightCapSprite = progressFillRightEndCap.GetComponent<tk2dClippedSprite>();
        tk2dClippedSprite progFillLeftCapSprite = progressFillLeftEndCap.GetComponent<tk2dClippedSprite>();
        progFillMainSprite.color = config.AdventureAccumulatorConfig.AccumulatorFillColor.ObjectColor;
        progFillRightCapSprite.color = config.AdventureAccumulatorConfig.AccumulatorFillColor.ObjectColor;
        progFillLeftCapSprite.color = config.AdventureAccumulatorConfig.AccumulatorFillColor.ObjectColor;

        GameObject armFill = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "AccumulatorArm/Background/ArmFill");
        tk2dSlicedSprite armFillSprite = armFill.GetComponent<tk2dSlicedSprite>();
        // The arm background takes its own AccumulatorArmFillColor, separate from the fill colour
        // used for the bar and wedge.
        armFillSprite.color = config.AdventureAccumulatorConfig.AccumulatorArmFillColor.ObjectColor;
    }

#endregion

#region Timer UI

    /// <summary>
    /// Counts the banner as visible only when the background alpha is exactly 1, which
    /// setTimerBannerAlpha(1) produces; a banner in mid-fade counts as hidden.
    /// </summary>
    protected bool IsTimerBannerVisible()
    {
        tk2dBaseSprite r = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "Timer/Body/Background").GetComponent<tk2dBaseSprite>();
        return (r.color.a == 1.0f);
    }

    /// <summary>
    /// Tweens the timer banner alpha.
    /// </summary>
    /// <returns>The timer banner alpha.</returns>
    /// <param name="alpha">Alpha.</param>
    /// <param name="time">Time.</param>
    protected IEnumerator tweenTimerBannerAlpha(float alpha, float time)
    {
        //First, wait for portion of this time.
        yield return new WaitForSeconds(time * 0.8f);

        // The current alpha is held for 80% of time and then faded over the remaining 20%, e.g.
        // time 2 s holds for 1.6 s and fades for 0.4 s. Text whose material exposes _Alpha is
        // faded through the shader, otherwise through the text mesh colour.
        if (timerText.gameObject.GetComponent<Renderer>().material.HasProperty("_Alpha"))
        {
            StartCoroutine(tk2dSpriteUtils.ShaderBasedAlphaTweenTo(timerText, alpha, time * 0.2f));
        }
        else
        {
            StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(timerText, alpha, time * 0.2f));
        }

        tk2dBaseSprite sprite = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "Timer/Body/Background").GetComponent<tk2dBaseSprite>();
        StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(sprite, alpha, time * 0.2f));
    }

    /// <summary>
    /// Sets text and background alpha instantly, with the same shader-or-colour choice as
    /// tweenTimerBannerAlpha; the background keeps its RGB.
    /// </summary>
    protected void setTimerBannerAlpha(float alpha)
    {
        if (timerText.gameObject.GetComponent<Renderer>().material.HasProperty("_Alpha"))
        {
            timerText.gameObject.GetComponent<Renderer>().material.SetFloat("_Alpha", alpha);
        }
        else
        {
            tk2dSpriteUtils.SetTextAlpha(timerText, alpha);
        }
        tk2dBaseSprite sprite = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "Timer/Body/Background").GetComponent<tk2dBaseSprite>();
        sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
    }

    protected void UpdateTimerBannerVisiblity()
    {
        // A missing HUDItem or a hidden HUD forces the banner transparent every frame and skips
        // interval tracking entirely.
        HUDItem hudItem = this.gameObject.GetComponent<HUDItem>();

        //Hide timer banner if it's not visible
        if ((hudItem == null) || (!hudItem.isShown()))
        {
            setTimerBannerAlpha(0.0f);
            return;
        }

        AdventureQuestController adventureController = SlotsMetaControllers.GetInstance().AdventureController;
        TimeSpan timeRemaining = adventureController.CurrentAdventureTimeLeft();

        bool flash = false;

        if ((adventureController.CurrentAdventure != null) && (timeRemaining.TotalSeconds > 0))
        {
            // Whole seconds left divided by TimerFlashFrequency gives a count that drops by one
            // each period. Example: with frequency 60, both 3599 s and 3540 s give 59, then 3539 s
            // gives 58, so that frame flashes.
            int timerIntervalsRemaining = ((int)(timeRemaining.TotalSeconds)) / currentAdventure.UIConfig.AdventureAccumulatorConfig.TimerFlashFrequency;

            if (timerIntervalsRemaining < lastTimerIntervalsRemaining)
            {
                flash = true;
            }

            lastTimerIntervalsRemaining = timerIntervalsRemaining;

            //Should be visible, but look to make it fade-in
            if (timeRemaining.TotalSeconds <= currentAdventure.UIConfig.AdventureAccumulatorConfig.TimerShowThreshold)
            {
                // Inside the show threshold the banner is set fully opaque every frame; outside
                // it, the banner only appears briefly on a flash.
                setTimerBannerAlpha(1.0f);
            }
            else if (flash)
            {
                setTimerBannerAlpha(1.0f);
                // A flash shows the banner at once, then holds it for 80% of TimerFlashLength and
                // fades it out over the last 20%.
                StartCoroutine(tweenTimerBannerAlpha(0.0f, currentAdventure.UIConfig.AdventureAccumulatorConfig.TimerFlashLength));
            }
        }
        else
        {
            //No more timeRemaining, destroy this once the removal time has passed and the banner is showing
            double timeSinceExpired = Math.Abs(timeRemaining.TotalSeconds);
            // The object is destroyed only when more than TimerRemove seconds have passed since
            // expiry, taken as the absolute seconds value, and the banner background alpha is
            // exactly 1.
            if (((timeSinceExpired > currentAdventure.UIConfig.AdventureAccumulatorConfig.TimerRemove) && (IsTimerBannerVisible())))
            {
                Destroy(this.gameObject);
            }
        }
    }

    /// <summary>
    /// Picks one of four texts in priority order: EXPIRED when there is no controller or no
    /// controller adventure, COMPLETE when this component's adventure is done, OVER when no time
    /// remains, and otherwise ENDS IN with the controller's countdown string.
    /// </summary>
    protected void UpdateTimerBannerText()
    {
        AdventureQuestController adventureController = SlotsMetaControllers.GetInstance().AdventureController;

        if (adventureController == null || (adventureController != null && adventureController.CurrentAdventure == null))
        {
            tk2dTextMeshUtils.SetText(timerText, "ADVENTURE\nEXPIRED");
            return;
        }

        if ((adventureController != null) && currentAdventure.IsComplete)
        {
            tk2dTextMeshUtils.SetText(timerText, "ADVENTURE\nCOMPLETE");
            return;
        }

        if (adventureController.CurrentAdventureTimeLeft().TotalSeconds <= 0)
        {
            tk2dTextMeshUtils.SetText(timerText, "ADVENTURE\nOVER");
        }
        else if (adventureController != null)
        {
            tk2dTextMeshUtils.SetText(timerText, "ENDS IN:\n" + adventureController.CurrentAdventureTimeLeftString());
        }
    }
#endregion

    /// <summary>
    /// Seeds the counts from the current node progress, applies the UI config if it is ready and
    /// starts the symbol setup coroutine. It then draws the wedge and bar at the node's fraction
    /// and leaves the bar, indicator, banner, effects and description hidden until showBar.
    /// </summary>
    protected virtual void SetupAccumulator()
    {
        if (currentAdventure != null)
        {
            bool hasNodeProgress = currentAdventure.AdventureProgress.CurrentNodeProgress != null;

            // if the accumulation is complete then the over all progress to the goal will be set to 100%
            bool accumulationComplete = currentAdventure.IsComplete;
            
            CurrentAccumulation = hasNodeProgress ? Convert.ToInt32(currentAdventure.AdventureProgress.CurrentNodeProgress.GoalAccrued) : 0;
                
            // Without node progress the counts become 0 of 1, which gives an empty meter rather
            // than a division by zero.
            AccumulationTotal = hasNodeProgress ? Convert.ToInt32(currentAdventure.AdventureProgress.CurrentNodeProgress.GoalTarget) : 1;

            if (currentAdventure.UIConfig != null)
            {
                setupAccumulatorWithAdventureConfig(currentAdventure.UIConfig);
            }

            // Started before the meters are drawn; it finishes at once or keeps polling until the
            // config or the assets are ready.
            StartCoroutine(SetUpAccumulatorForAdventure());

            // if complete, set the progress to 100%
            float meterTarget = (accumulationComplete 
                                 ? 1.0f
                                 : (float)CurrentAccumulation / (float)AccumulationTotal);

            // Example: 30 accrued of a 120 target gives 0.25, which setMeterFill draws as a
            // 22-degree wedge; a complete adventure always gets 1.
            setMeterFill(meterTarget);
            mainProgressBar.SetProgressMeter(meterTarget);
            SetProgressMeterText();
            mainProgressBar.SetProgressBarAlpha(0f);
            progressIndicator.SetActive(false);
            setTimerBannerAlpha(0.0f);

            toggleBarEffects(false);
            setTextAlpha(descriptionText.GetComponent<tk2dTextMesh>(), 0.0f);
        }
    }

    protected virtual void SetProgressMeterText()
    {
        // if the adventure has been completed return the text saying so
        bool accumulationComplete = currentAdventure.IsComplete;

        // Percent is accrued over target times 100, or 0 without node progress. Values from 99.9
        // up to just below 100 are pinned to 99.9, so 9999 of 10000, which would round to 100,
        // shows 99.9, and anything above 100 is capped at 100.
        float meterPercent = currentAdventure.AdventureProgress.CurrentNodeProgress != null
            ? ((float)currentAdventure.AdventureProgress.CurrentNodeProgress.GoalAccrued / (float)currentAdventure.AdventureProgress.CurrentNodeProgress.GoalTarget) * 100f
            : 0f;
        const float NINETY_NINE_POINT_NINE_INDICATOR = 99.9f;

        if (meterPercent >= NINETY_NINE_POINT_NINE_INDICATOR && meterPercent < 100f)
        {
            meterPercent = NINETY_NINE_POINT_NINE_INDICATOR;
        }
        else if (meterPercent >= 100f)
        {
            meterPercent = 100f;
        }

        // Format 0.# drops a trailing zero, so 25 becomes "25" and 33.33 becomes "33.3".
        string meterText = string.Format("{0:0.#}", meterPercent);
        meterText += "% Completed!";

        // A complete adventure shows COMPLETE instead of any percentage.
        string descriptionText = accumulationComplete ? "COMPLETE" : meterText;
        SetDescriptionText(descriptionText);
    }

    /// <summary>
    /// Reports the click to the tracker, closes the arm if it is fully open, then opens the
    /// adventure progress dialog.
    /// </summary>
    protected virtual void OnAccumulatorPressed(BaseButton button)
    {
        currentAdventure.Tracker.RoundelClicked(string.Empty, currentAdventure.AdventureId);
        // Closing is skipped while the arm is still moving, so hideBar never starts in the middle
        // of an open or close tween.
        if (barIsOpen && !barInTransition)
        {
            hideBar();
        }

        if (currentAdventure != null)
        {
            currentAdventure.ShowProgressDialog(null, false);
        }
    }

    /// <summary>
    /// Starts or stops emission on the bubble, glow and pulse particle systems; EmissionModule is a
    /// struct view onto its system, so setting enabled on the local copy still applies.
    /// </summary>
    protected void toggleBarEffects(bool activate)
    {
        //Bubbles
        var emission = bubbleEffect.emission;
            emission.enabled = activate;

        //CoinGlow
        emission = coinGlowEffect.emission;
            emission.enabled = activate;

        //CoinPulse
        emission = coinPulseEffect.emission;
            emission.enabled = activate;
    }

#region ShowBar
    /// <summary>
    /// Shows the accumulator arm
    /// </summary>
    protected override IEnumerator showBar()
    {
        // Waits a frame, then returns early if the arm is already open, locked or moving; when it
        // is moving, the coroutine waits for that transition to end, so callers resume only after
        // the arm settles.
        yield return null;

        if (barIsOpen || barInTransition || barLocked)
        {
            while (barInTransition)
            {
                yield return null;
            }
            yield break;
        }

        // Effects turn on and the bar slides and fades in over transitionTime, while the rest of
        // the opening runs in Base_BaseAccumulator_showBar, which this coroutine waits for.
        toggleBarEffects(true);
        mainProgressBar.gameObject.transform.localPositionTo(transitionTime, openProgressPos);
        mainProgressBar.TweenProgressBarAlpha(1.0f, transitionTime);
        progressIndicator.SetActive(true);
        yield return StartCoroutine(Base_BaseAccumulator_showBar());
    }

    /// <summary>
    /// Hides the accumulator arm
    /// </summary>
    protected override void hideBar()
    {
        // Reverses showBar: the bar slides back over transitionTime while its alpha drops in a
        // fixed 0.15 s, the indicator and effects turn off, the base class closes the arm, and
        // then barIsOpen is cleared.
        mainProgressBar.gameObject.transform.localPositionTo(transitionTime, closedProgressPos);
        mainProgressBar.TweenProgressBarAlpha(0.0f, 0.15f);
        progressIndicator.SetActive(false);
        toggleBarEffects(false);
        base.hideBar();
        barIsOpen = false;
    }

    protected IEnumerator coTweenIndicatorPosition(float percentPos, float duration)
    {
        yield return null;
        // Moves the indicator linearly to percentPos times the bar's pixel width on x, at z -1, so
        // 0.5 on a 400-pixel bar lands at x 200.
        GoTween enlarge = progressIndicator.transform.localPositionTo(duration, new Vector3(percentPos * (mainProgressBar.MeterPixelWidth), 0, -1), false);
        enlarge.easeType = GoEaseType.Linear;
        enlarge.play();
        yield return enlarge.waitForCompletion();
    }

#endregion
#region ProgressBar UI

/// <summary>
/// Resets the adventure accumulator, called when increment is full and new increment begins (or mini-bonus is awarded) 
/// </summary>
    public void ResetAdventureAccumulator()
    {
        // Called once a node's goal is reached: the counts are reloaded from the new node
        // progress, but the wedge and bar are drawn empty whatever those counts are, and the arm
        // parts are hidden as in SetupAccumulator.
        CurrentAccumulation = Convert.ToInt32(currentAdventure.AdventureProgress.CurrentNodeProgress.GoalAccrued);
        AccumulationTotal = Convert.ToInt32(currentAdventure.AdventureProgress.CurrentNodeProgress.GoalTarget);

        setMeterFill(0.0f);
        mainProgressBar.SetProgressMeter(0.0f);
        SetProgressMeterText();
        // The interval baseline is recomputed from the time left, so the next
        // UpdateTimerBannerVisiblity frame sees no drop and does not flash straight after the
        // reset.
        lastTimerIntervalsRemaining = ((int)(SlotsMetaControllers.GetInstance().AdventureController.CurrentAdventureTimeLeft().TotalSeconds)) / currentAdventure.UIConfig.AdventureAccumulatorConfig.TimerFlashFrequency;
        setTextAlpha(descriptionText.GetComponent<tk2dTextMesh>(), 0.0f);
        mainProgressBar.SetProgressBarAlpha(0f);
        progressIndicator.SetActive(false);
        setTimerBannerAlpha(0.0f);

        toggleBarEffects(false);
    }

    /// <summary>
    /// Sets up the accumulator symbol for an adventure once its UI config or assets are ready.
    /// </summary>
    protected virtual IEnumerator SetUpAccumulatorForAdventure()
    {
        // Remembers whether the config was missing on entry, so the colours are applied here only
        // in that case and are not applied twice.
        bool configPending = currentAdventure.UIConfig == null;
        //Have to wait here because asset download is delayed
        while ((currentAdventure.UIConfig == null) && (!currentAdventure.AssetsReadyForView))
        {
            yield return null;
        }

        // The wait ends when either the config exists or the assets report ready, so the config
        // can still be null here; the colour setup is then skipped and the warning below is
        // logged.
        if (configPending && currentAdventure.UIConfig != null)
        {
            setupAccumulatorWithAdventureConfig(currentAdventure.UIConfig);
        }

        // The symbol is set up only when the config carries an accumulator image.
        if (currentAdventure.UIConfig != null && currentAdventure.UIConfig.AccumulatorImage.Image.Image != null)
        {
            accumSymbol.SetupController(currentAdventure.UIConfig.AccumulatorImage, "main", string.Empty);
        }
        else
        {
            System.Diagnostics.Trace.TraceWarning("There was a problem setting up the Adventure Quest Accumulator");
        }
        yield break;
    }

#endregion

#region IncomingAnimateForAths

    /// <summary>
    /// Makes object Zoom just a bit.
    /// </summary>
    /// <returns>The helper.</returns>
    /// <param name="totalTime">Total time.</param>
    public System.Collections.IEnumerator Bounce(float totalTime)
    {
        // Scales the whole object down to 94% over half of totalTime, then back to full size over
        // the other half; e.g. totalTime 0.4 gives 0.2 s each way.
        GoTween shrink = transform.scaleTo(totalTime / 2, new Vector3(0.94f, 0.94f, 0.94f));
        shrink.easeType = GoEaseType.BackInOut;
        shrink.play();
        yield return StartCoroutine(shrink.waitForCompletion());

        GoTween back = transform.scaleTo(totalTime / 2, new Vector3(1.0f, 1.0f, 1.0f));
        back.easeType = GoEaseType.BackOut;
        back.play();
        yield return StartCoroutine(back.waitForCompletion());
    }

    public override void SetAccumulation(int accumulation)
    {
        // Only stores the amount; nothing animates until IterateThroughAccumulatedProgress runs.
        _accumulatedProgress = accumulation;
    }

    public IEnumerator IterateThroughAccumulatedProgress()
    {
        // With a stored amount, runs the full accumulation animation, waits for the arm to finish,
        // clears the amount, resyncs the count and pauses for transitionTime. Without one, it only
        // tweens the wedge to accrued over target.
        if (_accumulatedProgress > 0)
        {
            var accumulationRoutine = StartAdventureAccumulation(_accumulatedProgress);
            yield return StartCoroutine(accumulationRoutine);

            while (IsAnimatingProgress)
            {
                yield return null;
            }
            _accumulatedProgress = 0;
            CurrentAccumulation = currentAdventure.NodeProgress != null ? Convert.ToInt32(currentAdventure.NodeProgress.GoalAccrued) : 0;

            yield return new WaitForSeconds(transitionTime);
        }
        else
        {
            var adventureController = SlotsMetaControllers.GetInstance() != null ? SlotsMetaControllers.GetInstance().AdventureController : null;
            bool canAccumulate = adventureController != null ? adventureController.IsInViableBet : false;

            int progress = Convert.ToInt32(currentAdventure.NodeProgress.GoalAccrued);
            int target = Convert.ToInt32(currentAdventure.NodeProgress.GoalTarget);
            CurrentAccumulation = currentAdventure.NodeProgress != null ? Convert.ToInt32(currentAdventure.NodeProgress.GoalAccrued) : 0;

            // Example: 45 of 60 gives 0.75; the tween is skipped when the wedge already holds
            // exactly 0.75 or when the controller reports the bet as not viable.
            float percent = (float)progress / (float)target;
            if (currentMeterFill != percent && canAccumulate)
            {
                yield return StartCoroutine(AccumulateBananaMeter(percent));
            }
            else
            {
                yield break;
            }
        }

        yield break;
    }

    /// <summary>
    /// Accumulates the banana meter.
    /// </summary>
    /// <returns>The banana meter.</returns>
    /// <param name="percent">Fill target.</param>
    private IEnumerator AccumulateBananaMeter(float percent)
    {
        // Skips the tween when any of the meter references is missing.
        if (meter == null ||
            meterFill == null ||
            meterWedge == null)
        {
            yield break;
        }

        //Tween the fill of the meter
        yield return StartCoroutine(meterFillTo(percent));
        yield return null;
    }

    /// <summary>
    /// Tweens the meter fill.
    /// </summary>
    /// <returns>The fill to.</returns>
    /// <param name="fillAmount">Fill target.</param>
    /// NOTE : THIS IS FOR NORMAL METERS whose fill grows from the outside to the inside
    protected override IEnumerator meterFillTo(float fillAmount)
    {

        // The target is clamped: approximately 1 becomes exactly full, 0 stays empty, and anything
        // else is kept between 0.08 and 0.93. Unlike setMeterFill, a value above 1 that is not
        // approximately 1 is also cut to 0.93 here.
        if (Mathf.Approximately(fillAmount, 1))
        {
            fillAmount = 1;   // 1 = 100% = 360 degrees
        }
        else if (fillAmount != 0)
        {
            if (fillAmount < 0.08f)
            {
                fillAmount = 0.08f;
            }
            // some protection here against going from a fillAmount of 95% to 100% before meter has finished animating
            else if (fillAmount > 0.93f)
            {
                fillAmount = 0.93f;
            }
        }

        // Speed is scaled by distance, so currentLerp reaches 1 after about 2 × fillDiff seconds;
        // going from 0.2 to 0.6 takes about 0.8 s.
        float fillDiff = Math.Abs(fillAmount - currentMeterFill);
        float currentLerp = 0f;
        float newFill = 0;

        while (!Mathf.Approximately(newFill, fillAmount))
        {
            // setMeterFill overwrites currentMeterFill each frame, so every step lerps from the
            // latest drawn value; Mathf.Lerp clamps t, so once currentLerp passes 1 the exact
            // target is drawn and the loop ends.
            newFill = Mathf.Lerp(currentMeterFill, fillAmount, currentLerp);
            currentLerp += (Time.deltaTime / 2f) / fillDiff;       // scale the speed of the animation by the distance its travelling (farther = slower)
            setMeterFill(newFill);
            yield return null;
        }
        currentMeterFill = newFill;
    }

    protected override void setMeterFill(float fillAmount)
    {
        // currentMeterFill keeps the requested value before clamping, so the comparison in
        // IterateThroughAccumulatedProgress sees the raw fraction rather than the drawn one.
        currentMeterFill = fillAmount;

        if (Mathf.Approximately(fillAmount, 1))
        {
            fillAmount = 1;   // 1 = 100% = 360 degrees
        }
        else if (fillAmount != 0)
        {
            if (fillAmount < 0.08f)
            {
                fillAmount = 0.08f;
            }
            // some protection here against going from a fillAmount of 95% to 100% before meter has finished animating
            else if (fillAmount > 0.93f && fillAmount < 1f)
            {
                fillAmount = 0.93f;
            }
        }

        // The wedge angle is 88 degrees per unit of fill, and the wedge is rotated so it stays
        // anchored at 226 degrees: fill 0.5 gives angle 44 and z rotation -248, while fill 0.05 is
        // raised to 0.08 and gives about 7 degrees.
        float fillAmt = fillAmount * 88;  // 226 = constant angle where the start of the wedge meets the edge of the "wedge area"
        meterWedge.angle = fillAmt;
        meterFill.transform.eulerAngles = new Vector3(0, 0, -(226 + fillAmt / 2));
        meterWedge.Build();
    }

    #region Adventure Quest accumulation

    /// <summary>
    /// Udate the Accumulator Banana meter and accumulates for adventure.
    /// </summary>
    /// <returns>Coroutine.</returns>
    /// <param name="quantity">Quantity.</param>
    private IEnumerator AccumulateForAdventure(int quantity)
    {
        // Progress comes from the adventure's node data; if the accrued value equals the displayed
        // count, nothing has changed and the coroutine ends at once.
        int accumulated = Convert.ToInt32(currentAdventure.NodeProgress.GoalAccrued);
        AccumulationTotal = Convert.ToInt32(currentAdventure.NodeProgress.GoalTarget);

        if (accumulated == CurrentAccumulation)
        {
            yield break;
        }
        
        // if the currentAdventure.AdventureProgress.CurrentNodeProgress.GoalAccrued is less than the targetted amount 
        //update the text of the progress meter
        if (accumulated < AccumulationTotal)
        {
            // Same percent text and 99.9 pinning as SetProgressMeterText.
            float meterPercent = ((float)currentAdventure.AdventureProgress.CurrentNodeProgress.GoalAccrued / (float)currentAdventure.AdventureProgress.CurrentNodeProgress.GoalTarget) * 100f;
            const float NINETY_NINE_POINT_NINE_INDICATOR = 99.9f;

            if (meterPercent >= NINETY_NINE_POINT_NINE_INDICATOR && meterPercent < 100f)
            {
                meterPercent = NINETY_NINE_POINT_NINE_INDICATOR;
            }
            else if (meterPercent >= 100f)
            {
                meterPercent = 100f;
            }

            string meterText = string.Format("{0:0.#}", meterPercent);
            meterText += "% Completed!";

            string descriptionText = meterText;
            SetDescriptionText(descriptionText);
        }
        else
        {
            // At or past the target, the text reads Goal Complete! instead of a percentage.
            SetDescriptionText("Goal Complete!");
        }

        // set the currentAdventure.AdventureProgress.CurrentNodeProgress.GoalAccrued even if its greater than the goal received
        // to allow the progress bar to animate to its target
        yield return StartCoroutine(showBar());

        // The flag is raised only once the arm is open, and the displayed count jumps to the
        // accrued value before the tweens, so the fractions below use the new count.
        accumulateAnimRunning = true;
        CurrentAccumulation = accumulated;

        // hide bar after accumuation display has finished
        bool shouldHideBar = true;

        // The flash runs in parallel. After 0.2 s the indicator and bar tween together to the new
        // fraction over 0.35 s, a click sound plays, and the wedge follows; e.g. 80 of 100 moves
        // both to 0.8, and the wedge ends at 70.4 degrees.
        StartCoroutine(mainProgressBar.coFlashMeter(3, 0.5f));
        yield return new WaitForSeconds(0.2f);

        float newPercentage = (float)CurrentAccumulation / (float)AccumulationTotal;
        StartCoroutine(coTweenIndicatorPosition(newPercentage, 0.35f));
        yield return StartCoroutine(mainProgressBar.TweenMeterProgress(newPercentage, 0.35f));

        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_ui_clickping_03, 0.5f, 0f);
        yield return new WaitForSeconds(0.15f);
        yield return StartCoroutine(AccumulateBananaMeter((float)CurrentAccumulation / (float)AccumulationTotal));
        
        if (shouldHideBar)
        {
            // After a one-second hold the arm closes, the animation flag drops, and the tracker
            // receives a readable goal line.
            yield return new WaitForSeconds(1f);
            hideBar();
            accumulateAnimRunning = false;


            string verb = String.Empty;
            string objectType = String.Empty;
            string targetGoal = String.Empty;
            string minBet = String.Empty;

            // Note! goal types are mapped to text sent to server
            string goal = currentAdventure.NodeProgress.GoalType;
            // The goal type becomes a verb and an object; the target is shown only when accrued is
            // above zero, and the betting clause only when a minimum wager is set. Example:
            // dospins with target 50 and minimum 0 gives SPIN 50 TIMES, and a minimum of 1000
            // appends BETTING with the formatted wager and a plus.
            KeyValuePair<string, string> verbAndObject = ExtractVerbAndObjectFromGoalType(goal);
            verb = verbAndObject.Key;
            objectType = verbAndObject.Value;

            if (accumulated > 0)
            {
                targetGoal = NumberUtil.formatNumberToCharacters(AccumulationTotal, 1, true, true);
            }

            if (currentAdventure.NodeProgress.MinimumWager > 0)
            {
                minBet = NumberUtil.formatNumberToCharacters(currentAdventure.NodeProgress.MinimumWager, 1, true, true) + "+";
            }

            var goalText = string.IsNullOrEmpty(minBet) ? String.Format("{0} {1} {2}", verb, targetGoal, objectType) : String.Format("{0} {1} {2} BETTING {3}", verb, targetGoal, objectType, minBet);
            // The tracker id joins the goal type and the target, e.g. dospins_50, and the node
            // number is reported one-based.
            var goalId = String.Format("{0}_{1}", goal, AccumulationTotal);

            currentAdventure.Tracker.NodeAccrued(String.Empty, goalId, goalText, currentAdventure.NodeProgress.NodeIndex + 1, currentAdventure.AdventureId, currentAdventure.NodeProgress.MinimumWager.ToString());

        }

        // Either the displayed count or the node's own data reaching its target resets the widget
        // for the next node.
        if (CurrentAccumulation >= AccumulationTotal) // if some accumulation has been accrued, this indicates that the adventure goal and node have been completed
        {
            ResetAdventureAccumulator();
        }
        else if (currentAdventure.NodeProgress.GoalAccrued >= currentAdventure.NodeProgress.GoalTarget)
        {
            ResetAdventureAccumulator();
        }


        yield break;
    }

    /// <summary>
    /// Matches case-insensitively by lowering the input; several spellings map to the same 10X and
    /// 5X labels, and unknown types fall back to the upper-cased type plus TIMES, e.g. bigwins
    /// gives BIGWINS TIMES. A null goalType throws in ToLowerInvariant.
    /// </summary>
    protected KeyValuePair<string, string> ExtractVerbAndObjectFromGoalType(string goalType)
    {
        KeyValuePair<string, string> verbAndObject = new KeyValuePair<string, string>();

        switch (goalType.ToLowerInvariant())
        {
            case "dospins":
                verbAndObject = new KeyValuePair<string,string>("SPIN", "TIMES");
                break;
            case "wins":
                verbAndObject = new KeyValuePair<string,string>("GET", "WINS");
                break;
            case "get10xwins":
                verbAndObject = new KeyValuePair<string,string>("GET", "10X WINS");
                break;
            case "10xwins":
                verbAndObject = new KeyValuePair<string,string>("GET", "10X WINS");
                break;
            case "x10wins":
                verbAndObject = new KeyValuePair<string,string>("GET", "10X WINS");
                break;
            case "get5xwins":
                verbAndObject = new KeyValuePair<string,string>("GET", "5X WINS");
                break;
            case "5xwins":
                verbAndObject = new KeyValuePair<string,string>("GET", "5X WINS");
                break;
            case "x5wins":
                verbAndObject = new KeyValuePair<string,string>("GET", "5X WINS");
                break;
            case "winchips":
                verbAndObject = new KeyValuePair<string,string>("WIN", "CHIPS");
                break;
            case "earnxp":
                verbAndObject = new KeyValuePair<string,string>("EARN", "XP");
                break;
            case "earnlp":
                verbAndObject = new KeyValuePair<string,string>("EARN", "LP");
                break;
            case "jackpotframes":
                verbAndObject = new KeyValuePair<string,string>("COLLECT", "JACKPOT FRAMES");
                break;
			case "jackpot frames":
				verbAndObject = new KeyValuePair<string,string>("COLLECT", "JACKPOT FRAMES");
				break;
            default:
                verbAndObject = new KeyValuePair<string, string>(goalType.ToUpperInvariant(), "TIMES");
                break;
            
        }

        return verbAndObject;
    }

    /// <summary>
    /// Accumulate the specified symbolQuantity for an adventure.
    /// </summary>
    /// <param name="symbolQuantity">Symbol quantity.</param>
    public System.Collections.IEnumerator Accumulate(int symbolQuantity)
    {
        // Animates only when an adventure is set and not yet complete; otherwise the coroutine
        // ends without touching the display.
        bool accumulateForAdventure = currentAdventure != null && !currentAdventure.IsComplete;

        if (accumulateForAdventure)
        {
            yield return StartCoroutine(AccumulateForAdventure(symbolQuantity));
        }
        else
        {
            yield break;
        }
    }

    public System.Collections.IEnumerator StartAdventureAccumulation(int amount)
    {
        // Unlike Accumulate, this runs the accumulation without first checking for a missing or
        // completed adventure.
        yield return StartCoroutine(AccumulateForAdventure(amount));
    }
    #endregion
#endregion

    /// <summary>
    /// Raises the init with adventure event.
    /// </summary>
    /// <param name="adventure">Adventure.</param>
    public virtual void InitWithAdventure(AdventureQuest adventure)
    {
		// Must run before the accumulator can show anything: it sets currentAdventure, which
		// Update, Start's colour logic and every accumulation step read.
		currentAdventure = adventure;
		// The rise-effect prefab is stored in the inherited meterEffectPrefab when the callback
		// runs; nothing here waits for it.
		AssetBundleManager.GetAssetFromBundle<GameObject>("main", "prefabs/accumulator/LeftSideMeterRiseEffect", (prefab) =>
		{
			meterEffectPrefab = prefab;
		}, false, false);

        // Resets the wedge and bar to empty before SetupAccumulator draws the node's fraction, so
        // a null adventure leaves them empty.
        setMeterFill(0.0f);
        mainProgressBar.SetProgressMeter(0.0f);
        SetupAccumulator();
    }
}
