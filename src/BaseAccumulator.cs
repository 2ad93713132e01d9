/*
 * Drives an accumulator widget: a roundel icon with a radial meter and a description bar that
 * slides out, fills, then closes as progress is added. Initialize finds the child objects by name,
 * records their open positions and scales, then collapses the bar and moves the meter and text to
 * their closed spots. The attached button toggles the bar, and a wager start closes it. Accumulate
 * raises the count and runs accumulateAnimations, which opens the bar, tweens the meter to the new
 * ratio and closes it again. The flags barIsOpen, barInTransition, barLocked and
 * accumulateAnimRunning let these coroutines refuse to start an open or close while another runs,
 * and make resets wait for a running fill.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

public class BaseAccumulator : MonoBehaviour
{
	/// <summary>
	/// Seconds for each bar open or close tween, and for the wait before the open and transition
	/// flags are updated.
	/// </summary>
	protected const float transitionTime = 0.25f;

	/// <summary>
	/// meterFillTo moves the fill by this many ratio units per second whatever the distance, so a
	/// sweep from 0 to 0.93 takes about 1.86 s.
	/// </summary>
	protected const float meterFillRate = 0.5f;

	public Camera ActiveCamera;

	/// <summary>
	/// Divisor for the fill ratio in SetAccumulation and accumulateAnimations.
	/// </summary>
	public int AccumulationTotal { get; protected set; }

	/// <summary>
	/// Raised by Accumulate only while below AccumulationTotal; SetAccumulation caps it at
	/// AccumulationTotal.
	/// </summary>
	public int CurrentAccumulation { get; protected set; }

	protected GameObject meterEffectPrefab;

	protected GameObject accumIconInstance;

	protected GameObject roundel;

	protected GameObject bar;

	protected GameObject meter;

	protected GameObject barFill;

	protected GameObject barCountFill;

	protected GameObject barShadow;

	protected GameObject meterFill;

	/// <summary>
	/// WheelWedge on meterFill; its angle and color are rebuilt to draw the filled arc.
	/// </summary>
	protected WheelWedge meterWedge;

	protected GameObject descriptionText;

	/// <summary>
	/// Set only after the open tween finishes and cleared only after the close tween finishes.
	/// </summary>
	protected bool barIsOpen = false;

	/// <summary>
	/// True for the whole of an open or close, so button presses and other open or close requests
	/// are ignored meanwhile.
	/// </summary>
	protected bool barInTransition = false;

	/// <summary>
	/// Blocks opening in coShowBar; closing is still allowed.
	/// </summary>
	protected bool barLocked = false;

	/// <summary>
	/// True while accumulateAnimations runs; Accumulate and coResetAccumulation poll it each frame
	/// before acting.
	/// </summary>
	protected bool accumulateAnimRunning = false;

	/// <summary>
	/// Last ratio applied by setMeterFill, after its clamping; the start point for the next
	/// meterFillTo.
	/// </summary>
	protected float currentMeterFill = 0;

	// Transform values

	protected Vector3 openMeterPos, closedMeterPos;

	protected Vector3 openDescTextPos, closedDescTextPos;

	/// <summary>
	/// Closed scales zero only x, so each bar part collapses horizontally and keeps its height.
	/// </summary>
	protected Vector3 openBarScale, closedBarScale;

	protected Vector3 openBarFillScale, closedBarFillScale;

	protected Vector3 openBarCountFillScale, closedBarCountFillScale;

	protected Vector3 openBarShadowScale, closedBarShadowScale;

	/// <summary>
	/// apply localPosition offset to accumulator icon sprite
	/// </summary>
	protected Vector3 _offset;

	/// <summary>
	/// Initialize the BaseAccumulator
	/// </summary>
	/// <param name="accumIconPrefab"> prefab to show as the accumulator graphic, if null it will not appear </param>
	/// <param name="meterEffectPrefab"> prefab to show when the meter expands, if null it will not appear </param>
	public virtual void Initialize(GameObject accumIconPrefab = null, GameObject meterEffectPrefab = null)
	{
		// Defaults are a total of 10 and a count of 0; SetAccumulationTotal can change the total
		// afterwards.
		AccumulationTotal = 10;
		CurrentAccumulation = 0;

		// Removed again in OnDestroy.
		EventManager.WagerStart += OnWagerStart;

		this.meterEffectPrefab = meterEffectPrefab;
		
		// Transform.Find returns null for a missing child, so a misnamed child makes the
		// .gameObject access throw.
		roundel = gameObject.transform.Find("AccumRoundel").gameObject;
		bar = gameObject.transform.Find("AccumBar").gameObject;
		meter = gameObject.transform.Find("AccumMeter").gameObject;

		barFill = bar.transform.Find("Accum_frame_fill").gameObject;
		barCountFill = bar.transform.Find("Accum_frame_countbar").gameObject;
		barShadow = bar.transform.Find("Accum_frame_shadow").gameObject;

		meterFill = meter.transform.Find("AccumMeterFill").gameObject;
		meterWedge = meterFill.GetComponent<WheelWedge>();

		descriptionText = bar.transform.Find("Accum_desc_text").gameObject;

		if (accumIconPrefab != null)
		{
			accumIconInstance = GameObjectUtils.AddAndPosition(accumIconPrefab, roundel);
			// Forces the icon to z -10 in front of the roundel, then adds _offset, so an offset
			// set through SetOffset before Initialize is applied here.
			accumIconInstance.transform.localPosition = new Vector3(accumIconInstance.transform.localPosition.x, accumIconInstance.transform.localPosition.y, -10f) + _offset;
		}

		tk2dSlicedSprite barSprite = bar.GetComponent<tk2dSlicedSprite>();
		tk2dSlicedSprite barFillSprite = barFill.GetComponent<tk2dSlicedSprite>();
		tk2dSlicedSprite barCountFillSprite = barCountFill.GetComponent<tk2dSlicedSprite>();
		tk2dSlicedSprite barShadowSprite = barShadow.GetComponent<tk2dSlicedSprite>();

		// Set up scale transform values on bar
		openBarScale = barSprite.scale;
		openBarFillScale = barFillSprite.scale;
		openBarCountFillScale = barCountFillSprite.scale;
		openBarShadowScale = barShadowSprite.scale;

		closedBarScale = new Vector3(0, 1, 1);
		closedBarFillScale = new Vector3(0, 1, 1);
		closedBarCountFillScale = new Vector3(0, 1, 1);
		closedBarShadowScale = new Vector3(0, 1, 1);

		// The widget starts collapsed; coShowBar tweens these back to the recorded open scales.
		barSprite.scale = closedBarScale;
		barFillSprite.scale = closedBarFillScale;
		barCountFillSprite.scale = closedBarCountFillScale;
		barShadowSprite.scale = closedBarShadowScale;

		// Set up position transform values on meter and description text
		openMeterPos = meter.transform.localPosition;
		// The closed meter sits 498 units left of its authored spot and the text 370 units left;
		// coShowBar tweens both back to the recorded open positions.
		closedMeterPos = new Vector3(meter.transform.localPosition.x - 498, meter.transform.localPosition.y, meter.transform.localPosition.z);
		meter.transform.localPosition = closedMeterPos;

		openDescTextPos = descriptionText.transform.localPosition;
		closedDescTextPos = new Vector3(descriptionText.transform.localPosition.x - 370, descriptionText.transform.localPosition.y, descriptionText.transform.localPosition.z);
		descriptionText.transform.localPosition = closedDescTextPos;

		// Text starts transparent and fades in during coShowBar.
		setTextAlpha(descriptionText.GetComponent<tk2dTextMesh>(), 0f);

		ScalingButton button = gameObject.GetComponent<ScalingButton>();
		if (button)
		{
			button.viewCamera = CameraManager.GetInstance().ActiveCamera(); 

			// Presses are ignored during a transition; otherwise they close an open bar at once or
			// open a closed one.
			button.ButtonPressedEvent += (BaseButton src) =>
			{
				if(!barInTransition)
				{
					if (barIsOpen)
					{
						StartCoroutine(waitThenCloseBar(0));
					}
					else
					{
						StartCoroutine(showBar());
					}
				}
			};
		}
	}

	/// <summary>
	/// Closes the bar on wager start only if it is open.
	/// </summary>
	protected void OnWagerStart()
	{
		if (barIsOpen)
		{
			StartCoroutine(waitThenCloseBar(0));
		}
	}

	void OnDestroy()
	{
		EventManager.WagerStart -= OnWagerStart;
	}

	/// <summary>
	/// z is reset to -10 before adding, so offset.z is measured from that depth, not from the
	/// icon's current one.
	/// </summary>
	public virtual void SetOffset(Vector3 offset)
	{
		_offset = offset;

		if (accumIconInstance != null)
		{
			accumIconInstance.transform.localPosition = new Vector3(accumIconInstance.transform.localPosition.x, accumIconInstance.transform.localPosition.y, -10f) + _offset;
		}
	}

	public virtual void SetIconScale(Vector3 newScale)
	{
		if (accumIconInstance != null)
		{
			tk2dSprite accumIconSprite = accumIconInstance.GetComponent<tk2dSprite>();
			accumIconSprite.scale = newScale;
		}
	}

	public virtual void SetDescriptionText (string desc)
	{
		tk2dTextMeshUtils.SetText(descriptionText.GetComponent<tk2dTextMesh>(), desc);
	}

	public virtual void SetAccumulationTotal(int total)
	{
		AccumulationTotal = total;
	}

	/// <summary>
	/// Sets the meter instantly with no animation. Example: total 10, value 12 is capped to 10,
	/// giving ratio 1.0, which setMeterFill clamps to 0.93.
	/// </summary>
	public virtual void SetAccumulation(int accumulation)
	{
		CurrentAccumulation = (accumulation > AccumulationTotal) ? AccumulationTotal : accumulation;
		setMeterFill((float)CurrentAccumulation / (float)AccumulationTotal);
	}

	public virtual void ResetAccumulation()
	{
		// Runs as a coroutine so the reset can wait for a running accumulate animation.
		StartCoroutine(coResetAccumulation());
	}

	public bool IsAccumulationAnimationRunning()
	{
		return accumulateAnimRunning;
	}

	protected virtual IEnumerator coResetAccumulation()
	{
		while (accumulateAnimRunning)
		{
			yield return null;
		}

		CurrentAccumulation = 0;
		// Started, not awaited, so coResetAccumulation ends while the meter is still draining; 0
		// is exempt from the fill clamp, so the meter empties fully.
		StartCoroutine(meterFillTo(0f));
	}

	/// <summary>
	/// Callers can yield on this to wait for the whole open, fill and close sequence; at the total
	/// it neither counts nor animates.
	/// </summary>
	public virtual IEnumerator Accumulate()
	{
		while (accumulateAnimRunning)
		{
			yield return null;
		}

		if (CurrentAccumulation < AccumulationTotal)
		{
			CurrentAccumulation++;

			yield return StartCoroutine(accumulateAnimations(1));
		}
	}

	protected virtual IEnumerator accumulateAnimations(int IconsAccumulated)
	{
		// Set first so Accumulate and resets issued meanwhile wait for the whole sequence.
		accumulateAnimRunning = true;

		yield return StartCoroutine(showBar());

		yield return new WaitForSeconds(0.3f);

		if (null != meterEffectPrefab)
		{
			GameObject meterEffect = GameObjectUtils.AddAndPosition(meterEffectPrefab, meter);
			meterEffect.transform.Translate(new Vector3(-103f, 0, -100f));
		}

		yield return new WaitForSeconds(0.4f); //wait to fill until after the effect is sorta halfway through

		// Fills to the ratio already raised by Accumulate.
		yield return StartCoroutine(meterFillTo((float)CurrentAccumulation / (float)AccumulationTotal));

		yield return StartCoroutine(waitThenCloseBar(0.2f));

		accumulateAnimRunning = false;
	}

	protected IEnumerator coShowBar()
	{
		// Does nothing when already open, mid-transition or locked.
		if (barIsOpen || barInTransition || barLocked)
		{
			yield break;
		}

		barInTransition = true;

		// Play bar pop SFX
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_settings_button_toggle, 0.5f);

		// Move meter into place
		meter.transform.localPositionTo(transitionTime, openMeterPos);

		// Scale bar into place
		Go.to(bar.GetComponent<tk2dSlicedSprite>(), transitionTime, new GoTweenConfig().vector3Prop("scale", openBarScale));
		Go.to(barFill.GetComponent<tk2dSlicedSprite>(), transitionTime, new GoTweenConfig().vector3Prop("scale", openBarFillScale));
		Go.to(barCountFill.GetComponent<tk2dSlicedSprite>(), transitionTime, new GoTweenConfig().vector3Prop("scale", openBarCountFillScale));
		Go.to(barShadow.GetComponent<tk2dSlicedSprite>(), transitionTime, new GoTweenConfig().vector3Prop("scale", openBarShadowScale));

		// Move and alpha to in text into place
		descriptionText.transform.localPositionTo(transitionTime, openDescTextPos);

		descriptionText.transform.localPositionTo(transitionTime, openDescTextPos);
		// Fade starts after 0.1 s and lasts 0.15 s, so it ends with the 0.25 s tweens.
		StartCoroutine (alphaToWithDelay (descriptionText.GetComponent<tk2dTextMesh> (), 1, 0.1f, 0.15f));
		descriptionText.GetComponent<tk2dTextMesh>().Commit();

		yield return new WaitForSeconds(transitionTime);

		barIsOpen = true;
		barInTransition = false;
	}

	/// <summary>
	/// A non-virtual path to the base opening sequence that overrides of showBar can still call.
	/// </summary>
	protected IEnumerator Base_BaseAccumulator_showBar()
	{
		yield return StartCoroutine(coShowBar());
	}

	protected virtual IEnumerator showBar()
	{
		yield return StartCoroutine(Base_BaseAccumulator_showBar());
	}

	/// <summary>
	/// Only starts tweens; waitThenCloseBar does the waiting and flag changes. The meter moves back
	/// in 0.2375 s, slightly under transitionTime, and the text fade ends at 0.175 s.
	/// </summary>
	protected virtual void hideBar()
	{
		// Play bar pop SFX
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_settings_button_toggle, 0.5f);

		// Move meter out of place
		meter.transform.localPositionTo(0.2375f, closedMeterPos);

		// Scale bar out of place
		Go.to(bar.GetComponent<tk2dSlicedSprite>(), transitionTime, new GoTweenConfig().vector3Prop("scale", closedBarScale));
		Go.to(barFill.GetComponent<tk2dSlicedSprite>(), transitionTime, new GoTweenConfig().vector3Prop("scale", closedBarFillScale));
		Go.to(barCountFill.GetComponent<tk2dSlicedSprite>(), transitionTime, new GoTweenConfig().vector3Prop("scale", closedBarCountFillScale));
		Go.to(barShadow.GetComponent<tk2dSlicedSprite>(), transitionTime, new GoTweenConfig().vector3Prop("scale", closedBarShadowScale));

		// Move and alpha out text out of place
		descriptionText.transform.localPositionTo(transitionTime, closedDescTextPos);
		StartCoroutine (alphaToWithDelay (descriptionText.GetComponent<tk2dTextMesh> (), 0, 0.025f, 0.15f));
	}

	/// <summary>
	/// Ignored when closed or mid-transition. The transition flag is set before the wait, so
	/// presses during waitTime are ignored.
	/// </summary>
	protected IEnumerator waitThenCloseBar(float waitTime)
	{
		if (barInTransition || !barIsOpen)
		{
			yield break;
		}

		barInTransition = true;

		yield return new WaitForSeconds(waitTime);

		hideBar();

		yield return new WaitForSeconds(transitionTime);

		barIsOpen = false;
		barInTransition = false;
	}

	/// <summary>
	/// Starts alphaTo without waiting, so this coroutine ends before the fade does.
	/// </summary>
	protected IEnumerator alphaToWithDelay(tk2dTextMesh target, float alpha, float delay, float duration)
	{
		yield return new WaitForSeconds (delay);
		StartCoroutine (alphaTo (target, alpha, duration));
	}

	/// <summary>
	/// Lerps from the current alpha once per frame and stops early if the target is destroyed; the
	/// final setTextAlpha lands on the exact alpha, since the last lerp step is below 1.
	/// </summary>
	protected IEnumerator alphaTo(tk2dTextMesh target, float alpha, float duration)
	{
		float timer = 0.0f;
		float startAlpha = target.color.a;
		
		while(timer < duration && null != target)
		{
			target.color = new Color(target.color.r, target.color.g, target.color.b, Mathf.Lerp(startAlpha, alpha, timer / duration));
			target.Commit();
			timer += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		
		if(null != target)
		{
			setTextAlpha(target, alpha);
		}
	}

	protected void setTextAlpha(tk2dTextMesh target, float alpha)
	{
		target.color = new Color(target.color.r, target.color.g, target.color.b, alpha);
		target.Commit();
	}

	/// <summary>
	/// Build is needed for the new color to show on the sprite and the wedge.
	/// </summary>
	public void SetColor(Color color)
	{
		// Set indicator color
		barFill.GetComponent<tk2dSlicedSprite>().color = color;
		barFill.GetComponent<tk2dSlicedSprite>().Build();

		meterWedge.color = color;
		meterWedge.Build();
	}

	public void SetColor(Color barColor, Color wedgeColor)
	{
		// Set indicator color
		barFill.GetComponent<tk2dSlicedSprite>().color = barColor;
		barFill.GetComponent<tk2dSlicedSprite>().Build();

		meterWedge.color = wedgeColor;
		meterWedge.Build();
	}

	protected virtual IEnumerator meterFillTo(float fillAmount)
	{
		// These values are barely noticeable but unsightly sometimes,
		// so force the wedge to go over just a bit.
		if (fillAmount != 0)
		{
			// Same clamp as setMeterFill, so the animation ends where setMeterFill would put it.
			if (fillAmount < 0.08f)
			{
				fillAmount = 0.08f;
			}
			else if (fillAmount > 0.93f)
			{
				fillAmount = 0.93f;
			}
		}

		// Example: from 0.2 to 0.5 the diff is 0.3, so currentLerp gains dt*0.5/0.3 per frame and
		// reaches 1 after about 0.6 s.
		float fillDiff = Math.Abs(fillAmount - currentMeterFill);
		float startFill = currentMeterFill;
    	float currentLerp = 0;
    	float newFill = 0;

   		while (currentLerp < 1) 
   		{
   			newFill = Mathf.Lerp(startFill, fillAmount, (currentLerp));
     		currentLerp += Time.deltaTime * meterFillRate / fillDiff;
     		
     		// Adjust angle of wedge in accordance with time
     		setMeterFill(newFill);
		    yield return null;
		}
		    
    	// Snaps to the exact target so the meter ends at fillAmount.
    	setMeterFill(fillAmount);
	}

	/// <summary>
	/// Maps a ratio to a wedge of up to 84 degrees; nonzero values are clamped to 0.08..0.93.
	/// </summary>
	protected virtual void setMeterFill(float fillAmount)
	{
		// These values are barely noticeable but unsightly sometimes,
		// so force the wedge to go over just a bit.
		if (fillAmount != 0)
		{
			if (fillAmount < 0.08f)
			{
				fillAmount = 0.08f;
			}
			else if (fillAmount > 0.93f)
			{
				fillAmount = 0.93f;
			}
		}

		// Example: ratio 0.5 gives a 42 degree wedge rotated to 228 + 21 = 249 degrees; ratio 0.05
		// is raised to 0.08, giving 6.72 degrees.
		float newFill = fillAmount * 84;
		
		meterWedge.angle = newFill;

		// Set angle of wedge to be in the middle of the meter always on both sides of the compass
		meterFill.transform.eulerAngles = new Vector3(0f, 0f, 228f + newFill / 2);
		
		meterWedge.Build();
		
		// Stores the clamped ratio, not the argument.
		currentMeterFill = fillAmount;
	}

	public void CloseTray()
	{
		StartCoroutine(waitThenCloseBar(0));
	}

	/// <summary>
	/// Always asks the bar to close, even when unlocking; the lock takes effect immediately, while
	/// the close runs on its own.
	/// </summary>
	public void DisableInteraction(bool toggle)
	{
		CloseTray();
		barLocked = toggle;
	}

	public bool IsTrayOpen()
	{
		return barIsOpen;
	}

	/// <summary>
	/// Runs callback once after waitTime seconds.
	/// </summary>
	protected IEnumerator waitThenCall(float waitTime, System.Action callback)
	{
		yield return new WaitForSeconds(waitTime);
		callback();
	}
}
