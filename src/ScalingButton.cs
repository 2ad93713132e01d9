/*
 * A button that shrinks while pressed and grows back on release by animating its local scale, and
 * that can paint a child fill gradient gray when disabled. ButtonDown and ButtonUp set a start and
 * an end factor relative to m_defaultScale and restart the coScale coroutine. When the object is
 * inactive in the hierarchy they snap straight to the end factor instead. Awake finds the fill
 * GradientController under a Base/Fill child path, and every colour helper tolerates its absence.
 * ColorButtonDeactivated tracks whether gray is applied, so graying and restoring each happen once
 * per change.
 */
using System;
using UnityEngine;
using System.Diagnostics;
using System.Collections;


public class ScalingButton : BaseButton
{
    private float m_startScale;
    private float m_endScale;
    private Vector3 m_defaultScale = new Vector3(1.0f, 1.0f, 1.0f);
    /// <summary>
    /// Factor of m_defaultScale reached while pressed; 0.9 makes the button 90% of its rest size.
    /// </summary>
    public float m_targetScale = 0.9f;
    /// <summary>
    /// Length of each scale animation, in seconds of real time.
    /// </summary>
    public float m_scaleTime = 0.05f;

    protected GradientController m_buttonFillGradient;
    #region Public Properties
    public bool IsHandlingButtonUpColor { set { m_isHandlingButtonUpColor = value; } }
    #endregion

    #region Protected Functions
    protected override void Awake()
    {
        base.Awake();

        GameObject baseObject = GameObjectUtils.GetChildGameObjectByName(gameObject, "Base");
        if (null != baseObject)
        {
            GameObject fillObject = GameObjectUtils.GetChildGameObjectByName(baseObject, "Fill");
            if (null != fillObject)
            {
                m_buttonFillGradient = fillObject.GetComponent<GradientController>();
            }
        }
    }

    protected override void SetupDerivedButton()
    {
        // Captures the transform's scale as the rest size that every scale factor multiplies.
        // SetDefaultScale writes the same field, so whichever runs last wins.
        m_defaultScale = transform.localScale;
    }

    protected override void ButtonUp(bool isPlayingSound = true, bool isFiringEvent = true)
    {
        base.ButtonUp(isPlayingSound, isFiringEvent);

        // Callers can switch this off through IsHandlingButtonUpColor so that a release does not
        // restore the fill colours.
        if (m_isHandlingButtonUpColor && null != m_buttonFillGradient)
        {
            ColorButtonDeactivated(false);
        }

        ScaleButtonUp();
    }

    protected virtual void ScaleButtonUp()
    {
        // Starting from the current factor lets an interrupted shrink grow back smoothly. For
        // example, rest x 2.0 and current x 1.9 give a start of 0.95 that rises to 1.0.
        m_startScale = Math.Abs(transform.localScale.x / m_defaultScale.x);
        m_endScale = 1.0f;
        // Coroutines can only run on an object that is active in the hierarchy, so an inactive
        // button is set to the final scale directly.
        if (gameObject.activeInHierarchy == true)
        {
            if (transform.localScale.x != m_defaultScale.x)
            {
                // Stopping by name matches the name-based start, so a running animation is
                // replaced rather than stacked.
                StopCoroutine("coScale");
                StartCoroutine("coScale");
            }
        }
        else
        {
            transform.localScale = m_defaultScale * m_endScale;
        }
    }

    public void FakeClick()
    {
        // Runs only the press-down half, with the default sound and event. The button stays shrunk
        // until ButtonUp is called.
        ButtonDown();
    }

    protected override void ButtonDown(bool isPlayingSound = true, bool isFiringEvent = true)
    {
        base.ButtonDown(isPlayingSound, isFiringEvent);

        // Shrinking always starts from the full rest size, even if a grow-back animation was still
        // running.
        m_startScale = 1.0f;
        m_endScale = m_targetScale;
        if (gameObject.activeInHierarchy == true)
        {
            if (transform.localScale.x != m_targetScale)
            {
                StopCoroutine("coScale");
                StartCoroutine("coScale");
            }
        }
        else
        {
            transform.localScale = m_defaultScale * m_endScale;
        }
    }

    protected void SetButtonFillGradientColors(Color startColor, Color endColor)
    {
        if (m_buttonFillGradient != null)
        {
            m_buttonFillGradient.SetGradient(m_buttonFillGradient.direction, startColor, endColor, false);
        }
        else
        {
            Trace.TraceInformation("m_buttonFillGradient is null in gameObject: "+gameObject.name);
        }
    }

    protected ColorUtils.ColorGradient GetDefaultButtonFillGradientColors()
    {
        if (m_buttonFillGradient != null)
        {
            // Returns the controller's current colours. Without a fill it traces a message and
            // returns a default ColorGradient.
            return new ColorUtils.ColorGradient(m_buttonFillGradient.startColor, m_buttonFillGradient.endColor);
        }
        else
        {
            Trace.TraceInformation("m_buttonFillGradient is null in gameObject: " + gameObject.name);
            return new ColorUtils.ColorGradient();
        }
    }

    protected override void ButtonDisabled()
    {
        base.ButtonDisabled();

        // Before the button is awake, only the warning is logged and the scale and colour are left
        // untouched.
        if( IsButtonAwake )
        {
            // A disabled button snaps back to rest size, which cancels any running animation, and
            // then turns gray.
            ResetScale();
            ColorButtonDeactivated(true);
        }
        else
        {
            PSLog.LogWarning("ScalingButton::ButtonDisabled() - Trying to control the visual of a button that hasn't been awakened!  Probably need to defer your code Enabling/Disabling the button till Start() for instance.");
        }
    }
    #endregion

    #region Private Functions
    private void ResetScale()
    {
        StopCoroutine("coScale");
        transform.localScale = m_defaultScale;
    }

    protected virtual IEnumerator coScale()
    {
        // Real time is used, so the animation runs at the same speed when Time.timeScale is
        // changed or set to zero.
        float t0 = Time.realtimeSinceStartup;
        Vector3 scale = m_defaultScale;
        // With 0.05 s, at 0.025 s t is 0.5, and a 1.0 to 0.9 shrink gives 0.95. A zero or negative
        // m_scaleTime skips the loop, so only the final assignment runs.
        for (float s = 0.0f; s < m_scaleTime; s = (Time.realtimeSinceStartup - t0))
        {
            float t = Mathf.Clamp01(s / m_scaleTime);
            float scl = Mathf.Lerp(m_startScale, m_endScale, t);
            scale = (m_defaultScale * scl);
            transform.localScale = scale;
            yield return 0;
        }
        // Lands exactly on the end factor, because the last frame inside the loop usually falls
        // short of it.
        transform.localScale = m_defaultScale * m_endScale;
    }

    /// <summary>
    /// Change the default scale to the given scale.
    /// </summary>
    /// <param name="defaultScale"></param>
    public void SetDefaultScale(Vector3 defaultScale)
    {
        m_defaultScale = defaultScale;
    }

    /// <summary>
    /// Change the target scale of the button to the given target scale.
    /// </summary>
    /// <param name="targetScale"></param>
    public void SetTargetScale(float targetScale)
    {
        m_targetScale = targetScale;
    }

    /// <summary>
    /// Change the time the button takes to scale down and back to the default scale.
    /// </summary>
    /// <param name="scaleTime"></param>
    public void SetScaleTime(float scaleTime)
    {
        m_scaleTime = scaleTime;
    }

    public void ColorButtonDeactivated(bool deactivate = true)
    {
        if (deactivate)
        {
            // The flag makes repeated disable calls do nothing, and the restore branch runs only
            // after gray was applied. The flag flips even when there is no fill.
            if (false == isDisabledColor)
            {
                if (null != m_buttonFillGradient)
                {
                    //Light Gray
                    SetButtonFillGradientColors(ColorUtils.ColorFromIntRgb(118, 118, 118), ColorUtils.ColorFromIntRgb(118, 118, 118));
                }

                isDisabledColor = true;
            }
        }
        else if (isDisabledColor)
        {
            if (null != m_buttonFillGradient)
            {
                // Restoring re-applies the controller's own startColor and endColor fields.
                SetButtonFillGradientColors(m_buttonFillGradient.startColor, m_buttonFillGradient.endColor);
            }

            isDisabledColor = false;
        }
    }

    // local state
    private bool m_isHandlingButtonUpColor = true;
    private bool isDisabledColor = false;
    #endregion
}
