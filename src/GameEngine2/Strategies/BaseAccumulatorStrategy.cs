/*
 * Runs an accumulator tray made of a bar and a round meter, which move and scale between a closed
 * pose and an open pose, with a wedge-shaped fill in the meter. Init finds the child objects under
 * accumulatorObject and records open and closed positions from their starting local positions plus
 * offsets. It then puts everything in the closed pose with see-through text and subscribes to the
 * tray's button. Button presses start ShowBar or WaitThenCloseBar; both set barIsOpen and
 * barInTransition, so only one move runs at a time, and both animate through
 * TweenMeterToOpenPosition. Fill values pass through ClampFillAmount before SetMeterFillAmount
 * rebuilds the wedge, and SetMeterFillToAmount animates toward a target.
 */
namespace GameEngine2.Strategies
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class BaseAccumulatorStrategy : AAccumulatorStrategy
    {
        protected GameObject accumulatorObject;
        protected GameObject meterObject;
        protected GameObject barObject;
        protected GameObject roundelObject;
        protected GameObject barFillObject;
        protected GameObject barCountFillObject;
        protected GameObject barShadowObject;
        protected GameObject meterFillObject;
        protected WheelWedge meterWedgeObject;
        protected GameObject descriptionTextObject;

        /// <summary>
        /// Clear destroys every non-null entry in this list and then swaps in a new empty list.
        /// </summary>
        protected List<GameObject> objectsToClear = new List<GameObject>();
        /// <summary>
        /// ToggleBarEffects switches emission on or off for each entry; Clear empties the list but
        /// does not stop or destroy the systems.
        /// </summary>
        protected List<ParticleSystem> effects = new List<ParticleSystem>();

        protected string bundleName = "main";
        protected string hideBarSoundName = "SFX_settings_button_toggle";
        protected float transitionTime = 0.25f;

        protected Vector3 openMeterPositionOffset = Vector3.zero;
        /// <summary>
        /// Init adds this to the meter's starting local position; a meter authored at (100,0,0)
        /// closes at (-398,0,0).
        /// </summary>
        protected Vector3 closedMeterPositionOffset = new Vector3(-498, 0.0f, 0.0f);
        protected Vector3 openDescriptionTextPositionOffset = Vector3.zero;
        protected Vector3 closedDescriptionTextPositionOffset = new Vector3(-370, 0.0f, 0.0f);
        /// <summary>
        /// An x of 0 with y and z at 1 collapses each bar sprite sideways while keeping its height.
        /// </summary>
        protected Vector3 closedBarScale = new Vector3(0f, 1f, 1f);
        protected Vector3 closedBarFillScale = new Vector3(0f, 1f, 1f);
        protected Vector3 closedBarCountFillScale = new Vector3(0f, 1f, 1f);
        protected Vector3 closedBarShadowScale = new Vector3(0f, 1f, 1f);
        /// <summary>
        /// Init sets all four open scales to Vector3.one, so values assigned before Init are
        /// overwritten.
        /// </summary>
        protected Vector3 openBarScale;
        protected Vector3 openBarFillScale;
        protected Vector3 openBarCountFillScale;
        protected Vector3 openBarShadowScale;
        /// <summary>
        /// These four positions are filled in by Init and are the targets of the open and close
        /// tweens.
        /// </summary>
        protected Vector3 openMeterPosition;
        protected Vector3 closedMeterPosition;
        protected Vector3 openDescriptionTextPosition;
        protected Vector3 closedDescriptionTextPosition;

        protected Vector3 accumulationIconOffSet = new Vector3(-11.8f, 19.5f, -8.0f);

        protected AttachToAnchorStrategy attachToAnchorStrategy;

        protected int accumulationTotal = 10;
        protected int currentAccumulation;

        /// <summary>
        /// Fill units per second in SetMeterFillToAmount: at 0.5, moving the fill from 0.5 to 0
        /// takes about one second.
        /// </summary>
        protected float meterFillRate = 0.5f;
        /// <summary>
        /// The last clamped value given to SetMeterFillAmount; SetMeterFillToAmount starts from it.
        /// </summary>
        protected float currentMeterFill;

        /// <summary>
        /// barLocked stops only ShowBar, while accumulatorLocked stops only button presses; neither
        /// stops a move that is already running.
        /// </summary>
        protected bool barLocked = false;
        protected bool barIsOpen = false;
        protected bool barInTransition = false;
        protected bool accumulatorLocked;

        /// <summary>
        /// Must run after accumulatorObject is assigned, because SetAccumulatorObjectReferences
        /// reads it first.
        /// </summary>
        public override System.Collections.IEnumerator Init()
        {
            this.currentAccumulation = 0;

            this.SetAccumulatorObjectReferences();

            tk2dSlicedSprite barSprite = this.barObject.GetComponent<tk2dSlicedSprite>();
            tk2dSlicedSprite barFillSprite = this.barFillObject.GetComponent<tk2dSlicedSprite>();
            tk2dSlicedSprite barCountFillSprite = this.barCountFillObject.GetComponent<tk2dSlicedSprite>();
            tk2dSlicedSprite barShadowSprite = this.barShadowObject.GetComponent<tk2dSlicedSprite>();

            this.openBarScale = Vector3.one;
            this.openBarFillScale = Vector3.one;
            this.openBarCountFillScale = Vector3.one;
            this.openBarShadowScale = Vector3.one;

            // The bar starts collapsed, so nothing of it shows before the first press.
            barSprite.scale = this.ClosedBarScale;
            barFillSprite.scale = this.ClosedBarFillScale;
            barCountFillSprite.scale = this.ClosedBarCountFillScale;
            barShadowSprite.scale = this.ClosedBarShadowScale;

            // Open and closed positions come from the current local position, so a second Init
            // would start from the closed position and push it further by the closed offset.
            this.openMeterPosition = this.meterObject.transform.localPosition + this.OpenMeterPositionOffset;
            this.closedMeterPosition = this.meterObject.transform.localPosition + this.ClosedMeterPositionOffset;
            this.meterObject.transform.localPosition = this.closedMeterPosition;

            this.openDescriptionTextPosition = this.descriptionTextObject.transform.localPosition + this.OpenDescriptionTextPositionOffset;
            this.closedDescriptionTextPosition = this.descriptionTextObject.transform.localPosition + this.ClosedDescriptionTextPositionOffset;
            this.descriptionTextObject.transform.localPosition = this.closedDescriptionTextPosition;

            // The text starts fully see-through and is only faded in by AlphaToValue when the bar
            // opens.
            this.SetTextAlpha(this.descriptionTextObject.GetComponent<tk2dTextMesh>(), 0f);

            // From here on, presses on the tray's button reach HandleAccumulatorPressed.
            this.RegisteredAccumulatorPressed();

            yield return null;
        }

        public override string BundleName
        {
            get
            {
                return this.bundleName;
            }
            set
            {
                this.bundleName = value;
            }
        }

        public override string HideBarSoundName
        {
            get
            {
                return this.hideBarSoundName;
            }
            set
            {
                this.hideBarSoundName = value;
            }
        }

        public override float TransitionTime
        {
            get
            {
                return this.transitionTime;
            }
            set
            {
                this.transitionTime = value;
            }
        }

        public override Vector3 OpenMeterPositionOffset
        {
            get
            {
                return this.openMeterPositionOffset;
            }
            set
            {
                this.openMeterPositionOffset = value;
            }
        }

        public override Vector3 ClosedMeterPositionOffset
        {
            get
            {
                return this.closedMeterPositionOffset;
            }
            set
            {
                this.closedMeterPositionOffset = value;
            }
        }

        public override Vector3 OpenDescriptionTextPositionOffset
        {
            get
            {
                return this.openDescriptionTextPositionOffset;
            }
            set
            {
                this.openDescriptionTextPositionOffset = value;
            }
        }

        public override Vector3 ClosedDescriptionTextPositionOffset
        {
            get
            {
                return this.closedDescriptionTextPositionOffset;
            }
            set
            {
                this.closedDescriptionTextPositionOffset = value;
            }
        }

        public override Vector3 ClosedBarScale
        {
            get
            {
                return this.closedBarScale;
            }
            set
            {
                this.closedBarScale = value;
            }
        }

        public override Vector3 ClosedBarFillScale
        {
            get
            {
                return this.closedBarFillScale;
            }
            set
            {
                this.closedBarFillScale = value;
            }
        }

        public override Vector3 ClosedBarCountFillScale
        {
            get
            {
                return this.closedBarCountFillScale;
            }
            set
            {
                this.closedBarCountFillScale = value;
            }
        }

        public override Vector3 ClosedBarShadowScale
        {
            get
            {
                return this.closedBarShadowScale;
            }
            set
            {
                this.closedBarShadowScale = value;
            }
        }

        public override Vector3 AccumulationIconOffSet
        {
            get
            {
                return this.accumulationIconOffSet;
            }
            set
            {
                this.accumulationIconOffSet = value;
            }
        }

        public override int AccumulationTotal
        {
            get
            {
                return this.accumulationTotal;
            }
            set
            {
                this.accumulationTotal = value;
            }
        }

        public override float MeterFillRate
        {
            get
            {
                return this.meterFillRate;
            }
            set
            {
                this.meterFillRate = value;
            }
        }

        public override AttachToAnchorStrategy AttachToAnchorStrategy
        {
            get
            {
                return this.attachToAnchorStrategy;
            }
            set
            {
                this.attachToAnchorStrategy = value;
            }
        }

        /// <summary>
        /// The base class has nothing to accumulate and only waits one frame.
        /// </summary>
        public override IEnumerator Accumulate()
        {
            yield return null;
        }

        protected virtual IEnumerator ShowBar()
        {
            // If the bar is already open, moving, or barLocked is set, the call ends at once
            // without a sound or a tween.
            if (this.barIsOpen || this.barInTransition || this.barLocked)
            {
                yield break;
            }

            // Set before the tween starts so that presses during the animation are ignored by
            // HandleAccumulatorPressed.
            this.barInTransition = true;

            // The vector holds target alpha, fade time and delay: with TransitionTime 0.25 the
            // text fades to 1 over 0.1 s, starting after 0.15 s.
            this.TweenMeterToOpenPosition(this.TransitionTime, new Vector3(1f, this.TransitionTime * 0.4f, this.TransitionTime * 0.6f), true);

            // The flags only change after the full TransitionTime, which matches the length of the
            // meter and bar tweens.
            yield return new WaitForSeconds(this.TransitionTime);

            this.barIsOpen = true;

            this.barInTransition = false;
        }

        /// <summary>
        /// Leaves barIsOpen and barInTransition to the caller. Meter and bar tweens take 95% of
        /// TransitionTime, and the text fades to 0 over 0.1 × TransitionTime after a 0.6 ×
        /// TransitionTime delay.
        /// </summary>
        protected virtual void HideBar()
        {
            this.TweenMeterToOpenPosition(this.TransitionTime * 0.95f, new Vector3(0f, this.TransitionTime * 0.1f, this.TransitionTime * 0.6f), false);
        }

        /// <summary>
        /// Only HandleAccumulatorPressed checks this flag; CloseTray and direct coroutine calls
        /// still work while locked.
        /// </summary>
        public virtual void Lock()
        {
            this.accumulatorLocked = true;
        }

        public virtual void Unlock()
        {
            this.accumulatorLocked = false;
        }

        /// <summary>
        /// Each named child must exist: if Find returns null, reading .gameObject throws. The
        /// description text is looked up under the bar, not under the meter.
        /// </summary>
        protected virtual void SetAccumulatorObjectReferences()
        {
            this.barObject = this.accumulatorObject.transform.Find("AccumBar").gameObject;
            this.meterObject = this.accumulatorObject.transform.Find("AccumMeter").gameObject;

            this.barFillObject = this.barObject.transform.Find("Accum_frame_fill").gameObject;
            this.barCountFillObject = this.barObject.transform.Find("Accum_frame_countbar").gameObject;
            this.barShadowObject = this.barObject.transform.Find("Accum_frame_shadow").gameObject;

            this.meterFillObject = this.meterObject.transform.Find("AccumMeterFill").gameObject;
            this.meterWedgeObject = this.meterFillObject.GetComponent<WheelWedge>();

            this.descriptionTextObject = this.barObject.transform.Find("Accum_desc_text").gameObject;
        }

        protected virtual void HandleAccumulatorPressed(BaseButton button)
        {
            if (this.accumulatorLocked)
            {
                return;
            }

            // A press that arrives while a move is running is dropped, not queued.
            if (!this.barInTransition)
            {
                if (this.barIsOpen)
                {
                    // With no argument, waitTime is 0, so the close starts on the next frame.
                    this.StartCoroutine(this.WaitThenCloseBar());
                }
                else
                {
                    this.StartCoroutine(this.ShowBar());
                }
            }
        }

        /// <summary>
        /// barInTransition is set before the wait, so presses during waitTime are ignored as well
        /// as presses during the close.
        /// </summary>
        protected IEnumerator WaitThenCloseBar(float waitTime = 0)
        {
            if (this.barInTransition || !this.barIsOpen)
            {
                yield break;
            }

            this.barInTransition = true;

            yield return new WaitForSeconds(waitTime);

            this.HideBar();

            // The full transitionTime outlasts HideBar's 95% tweens, so the flags clear only after
            // the bar has settled.
            yield return new WaitForSeconds(this.transitionTime);

            this.barIsOpen = false;

            this.barInTransition = false;
        }

        /// <summary>
        /// Maps the clamped fill to a wedge angle of up to 84 degrees and turns the fill object by
        /// half of that angle past 228. For example, 0.5 gives angle 42 and a z rotation of 249.
        /// eulerAngles sets a world rotation, not a local one.
        /// </summary>
        protected virtual void SetMeterFillAmount(float fillAmount)
        {
            fillAmount = this.ClampFillAmount(fillAmount);

            float meterValue = fillAmount * 84;

            this.meterWedgeObject.angle = meterValue;
            this.meterFillObject.transform.eulerAngles = new Vector3(0, 0, 228 + (meterValue / 2));

            // The wedge mesh only shows the new angle after Build.
            this.meterWedgeObject.Build();

            this.currentMeterFill = fillAmount;
        }

        // this is different from ClampFillAmount because it uses MeterFillRate to determine duration based
        // on what it is currently on
        protected virtual IEnumerator SetMeterFillToAmount(float fillAmount)
        {
            // The target is clamped, but intermediate values are also clamped inside
            // SetMeterFillAmount, so a drop toward 0 holds at 0.08 until the last step.
            fillAmount = this.ClampFillAmount(fillAmount);

            // When the target equals the current fill, fillDiff is 0, the step below becomes
            // infinite (or NaN at zero deltaTime), and the loop ends after one pass.
            float fillDiff = System.Math.Abs(fillAmount - this.currentMeterFill);

            float currentLerp = 0f;
            float newFill = 0f;

            while (currentLerp < 1f)
            {
                // SetMeterFillAmount updates currentMeterFill on every pass, so the start of this
                // lerp moves toward the target while fillDiff stays fixed from the first frame.
                newFill = Mathf.Lerp(this.currentMeterFill, fillAmount, currentLerp);
                // The progress step is deltaTime × rate / fillDiff: going from 0.5 to 0 at rate
                // 0.5 adds deltaTime each frame, which is about one second in total.
                currentLerp = currentLerp + ((Time.deltaTime * this.MeterFillRate) / fillDiff);
                this.SetMeterFillAmount(newFill);
                yield return null;
            }

            // Snaps to the exact target after the loop, because the last lerp value can stop short
            // of it.
            this.SetMeterFillAmount(fillAmount);
        }

        /// <summary>
        /// Recolors the bar fill sprite and the meter wedge; each one is rebuilt so the color shows
        /// at once.
        /// </summary>
        protected void SetColor(Color barColor, Color wedgeColor)
        {
            this.barFillObject.GetComponent<tk2dSlicedSprite>().color = barColor;
            this.barFillObject.GetComponent<tk2dSlicedSprite>().Build();

            this.meterWedgeObject.color = wedgeColor;
            this.meterWedgeObject.Build();
        }

        protected void SetDescriptionText(string description)
        {
            // Does nothing when the text object is missing or has no tk2dTextMesh.
            if (this.descriptionTextObject != null && this.descriptionTextObject.GetComponent<tk2dTextMesh>())
            {
                tk2dTextMeshUtils.SetText(this.descriptionTextObject.GetComponent<tk2dTextMesh>(), description);
            }
        }

        protected void SetTextAlpha(tk2dTextMesh target, float alpha)
        {
            // Keeps the RGB values and changes only alpha; Commit pushes the change to the mesh.
            target.color = new Color(target.color.r, target.color.g, target.color.b, alpha);

            target.Commit();
        }

        protected void ToggleBarEffects(bool activate)
        {
            // Turning emission off stops new particles from spawning, while particles already
            // alive play out.
            this.effects.ForEach(e =>
            {
                ParticleSystem.EmissionModule emission = e.emission;
                emission.enabled = activate;
            });
        }

        protected IEnumerator AlphaToValue(tk2dTextMesh target, float alpha, float duration, float delay = 0f)
        {
            float timer = 0f;
            // The start alpha is read before the delay, so any alpha change made during the delay
            // is overridden by the fade.
            float startAlpha = target.color.a;

            yield return new WaitForSeconds(delay);

            // Stops early if the text mesh is destroyed mid-fade. With a duration of 0 the loop is
            // skipped and the alpha snaps.
            while (timer < duration && null != target)
            {
                target.color = new Color(target.color.r, target.color.g, target.color.b, Mathf.Lerp(startAlpha, alpha, timer / duration));

                target.Commit();

                timer += Time.deltaTime;

                yield return new WaitForEndOfFrame();
            }

            // Snaps to the exact alpha, since the last lerp step uses timer/duration below 1.
            if (null != target)
            {
                this.SetTextAlpha(target, alpha);
            }
        }

        /// <summary>
        /// isOpen picks the open or closed targets for every tween. textAlphaDelay.x is the target
        /// alpha, .y the fade time and .z the delay.
        /// </summary>
        protected void TweenMeterToOpenPosition(float meterTweenDuration, Vector3 textAlphaDelay, bool isOpen)
        {
            // The sound named by HideBarSoundName is sent on opening as well as on closing;
            // setting it to null silences both.
            if (this.HideBarSoundName != null)
            {
                SoundEventData soundEvent = new SoundEventData();
                soundEvent.Handler = SoundEventData.SoundEventHandler.PlaySoundEffect;
                soundEvent.SoundName = this.HideBarSoundName;

                GameEngine2.GE2GameManager.GetInstance().Events.DispatchEvent(GameEngine2.GameEvents.CoreEvents.SOUND_EVENT, soundEvent);
            }

            this.meterObject.transform.localPositionTo(meterTweenDuration, isOpen ? this.openMeterPosition : this.closedMeterPosition);

            GoTweenConfig barScaleConfig = new GoTweenConfig();
            // Tweens the tk2dSlicedSprite's scale property by name, not the transform scale.
            barScaleConfig.vector3Prop("scale", isOpen ? this.openBarScale : this.ClosedBarScale);
            Go.to(this.barObject.GetComponent<tk2dSlicedSprite>(), meterTweenDuration, barScaleConfig);

            GoTweenConfig barFillScaleConfig = new GoTweenConfig();
            barFillScaleConfig.vector3Prop("scale", isOpen ? this.openBarFillScale : this.ClosedBarFillScale);
            Go.to(this.barFillObject.GetComponent<tk2dSlicedSprite>(), meterTweenDuration, barFillScaleConfig);

            GoTweenConfig barCountFillScaleConfig = new GoTweenConfig();
            barCountFillScaleConfig.vector3Prop("scale", isOpen ? this.openBarCountFillScale : this.ClosedBarCountFillScale);
            Go.to(this.barCountFillObject.GetComponent<tk2dSlicedSprite>(), meterTweenDuration, barCountFillScaleConfig);

            GoTweenConfig barShadowScaleConfig = new GoTweenConfig();
            barShadowScaleConfig.vector3Prop("scale", isOpen ? this.openBarShadowScale : this.ClosedBarShadowScale);
            Go.to(this.barShadowObject.GetComponent<tk2dSlicedSprite>(), meterTweenDuration, barShadowScaleConfig);

            // The text slide always uses the full TransitionTime, not meterTweenDuration, so on
            // closing it ends after the bar.
            this.descriptionTextObject.transform.localPositionTo(this.TransitionTime, isOpen ? this.openDescriptionTextPosition : this.closedDescriptionTextPosition);

            this.StartCoroutine(
                this.AlphaToValue(
                    this.descriptionTextObject.GetComponent<tk2dTextMesh>(),
                    textAlphaDelay.x,
                    textAlphaDelay.y,
                    textAlphaDelay.z));

            // Pushes the text mesh state once right away, before the fade coroutine's first step.
            this.descriptionTextObject.GetComponent<tk2dTextMesh>().Commit();
        }

        protected void RegisteredAccumulatorPressed()
        {
            // Without a ScalingButton on accumulatorObject, no press handler is attached and the
            // tray cannot be toggled by touch.
            var button = this.accumulatorObject.GetComponent<ScalingButton>();

            if (button)
            {
                // The camera is captured once here, so later camera changes are not picked up by
                // the button.
                button.viewCamera = CameraManager.GetInstance().ActiveCamera();
                button.ButtonPressedEvent += this.HandleAccumulatorPressed;
            }
        }

        /// <summary>
        /// Examples: 0.9999999 becomes 1, 0 stays 0, 0.05 and any negative value become 0.08, and
        /// 0.97 or 1.5 become 0.93.
        /// </summary>
        protected float ClampFillAmount(float fillAmount)
        {
            if (Mathf.Approximately(fillAmount, 1f))
            {
                fillAmount = 1;
            }
            // check for 0; anything lower gets clamped to 0.08
            // the if also prevents going in the else clause trying to clamp the 0
            else if (fillAmount != 0f)
            {
                if (fillAmount < 0.08f)
                {
                    return 0.08f;
                }
                else if (fillAmount > 0.93f)
                {
                    return 0.93f;
                }
            }

            return fillAmount;
        }

        /// <summary>
        /// Closes with no delay; if the bar is closed or moving, this finishes at once.
        /// </summary>
        public override System.Collections.IEnumerator CloseTray()
        {
            yield return this.StartCoroutine(this.WaitThenCloseBar());
        }

        /// <summary>
        /// Notes! Make sure when overriding this function, to do the appropriate clean ups for your custom accumulator 
        ///        and call this
        ///        __CALL BASE AT END OF FUNCTION!!!__
        ///        Clears the records of all gameObjects this accumulator has generated
        /// </summary>
        public override System.Collections.IEnumerator Clear()
        {
            // Subclass overrides should run their own cleanup first and then call this base
            // version last.
            this.effects.Clear();

            if (this.objectsToClear != null)
            {
                foreach (var obj in this.objectsToClear)
                {
                    if (obj != null)
                    {
                        GameObject.Destroy(obj);
                    }
                }

                this.objectsToClear = new List<GameObject>();
            }

            yield return null;
        }

        /// <summary>
        /// Waits a frame, zeroes the count, then runs the meter down to 0; the meter rests at 0.08
        /// during the animation and reaches 0 only on the final snap.
        /// </summary>
        protected virtual IEnumerator ResetAccumulator()
        {
            yield return null;

            this.currentAccumulation = 0;

            yield return this.StartCoroutine(this.SetMeterFillToAmount(0.0f));
        }
    }
}
