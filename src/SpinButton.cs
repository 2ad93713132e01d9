using UnityEngine;


public class SpinButton : SpinButtonBase
{
    /// <summary>
    /// Seconds for a full colour fade in SetColorHelper; each pulse leg uses a fifth of it, so 0.2
    /// s toward COLOR_PULSE and 0.2 s back.
    /// </summary>
    const float COLOR_INTERVAL = 1f;

    // The fill sprite button isn't necessary, but may help to break fill into a display meter (green/blue meter) on the button.
    tk2dSprite buttonFillSprite;

    // Current color of the button.
    protected Color currentColor;

    //Is the glow effect on?
    public bool glowActive
    {
        get { return sparkles.emission.enabled; }

        // The setter does nothing while sparkles is unassigned, so setting it before
        // SetButtonEnabledWithColor has found the particle system has no effect.
        set
        {
            if (sparkles != null)
            {
                ParticleSystem.EmissionModule emission = sparkles.emission;
                emission.enabled = value;
            }
        }
    }
	protected override void Awake()
	{
        base.Awake();
        // The button starts in COLOR_NORMAL, so GetColor reports that colour before any SetColor
        // call.
        currentColor = COLOR_NORMAL;
        // Find our fill sprite
        if (transform.Find("Fill") != null)
        {
            // The pulse coroutine only starts when a child named "Fill" exists, because both the
            // pulse and the colour fade write to this sprite.
            buttonFillSprite = transform.Find("Fill").GetComponent<tk2dSprite>();
            buttonFillSprite.color = currentColor;
            StartCoroutine(PulseButton());
        }
    }

    /// <summary>
    /// Sets the state of the button to enabled or disabled, and sets the color accordingly.
    /// </summary>
    /// <param name="isEnabled">If set to <c>true</c> is enabled.</param>
    public override void SetButtonEnabled(bool isEnabled)
    {
        SetButtonEnabled(isEnabled, true);
    }

    /// <summary>
    /// Sets the state of the button to enabled or disabled, and sets the color accordingly.
    /// </summary>
    /// <param name="isEnabled">If set to <c>true</c> is enabled.</param>
    /// <param name="resetSpinTextPosition">If set to <c>true</c> should reset text position.</param>
    public void SetButtonEnabled(bool isEnabled, bool resetSpinTextPosition)
    {
        // A disabled button always gets COLOR_INACTIVE, whatever colour it had before.
        SetButtonEnabledWithColor(isEnabled, isEnabled ? COLOR_NORMAL : COLOR_INACTIVE);

        if (resetSpinTextPosition && spinText != null)
        {
            // Restores the fixed resting offset of the spin text, which other code may have moved.
            spinText.transform.localPosition = new Vector3(-8f, 20f, -2f);
        }
    }

    public override void SetButtonEnabledWithColor(bool isEnabled, Color color)
    {
        // The base state is set first so that IsEnabled already holds the new value when sparkle
        // emission copies it below.
        base.SetButtonEnabled(isEnabled);
        SetColor(color);

        if (sparkles == null)
        {
            // The particle system is looked up lazily among the children when it is not wired in
            // the prefab.
            sparkles = this.GetComponentInChildren<ParticleSystem>();
        }

        if (sparkles != null)
        {
            ParticleSystem.EmissionModule emission = sparkles.emission;
            emission.enabled = IsEnabled;
        }

    }

    public Color GetColor()
    {
        return currentColor;
    }

    /// <summary>
    /// Sets the color of the current button.
    /// </summary>
    public override void SetColor(Color target)
	{
		// Unity cannot start a coroutine on an inactive object, so the object is activated before
		// the fade begins.
		gameObject.SetActive(true);
		StartCoroutine(SetColorHelper(target));
	}

    public void SetDefaultColor(Color target)
    {
        SetColor(target);
        // These colours are static, so this changes the normal and pulse colour of every spin
        // button. It also makes the pulse fade to the same colour and so show no visible change.
        SpinButtonBase.COLOR_NORMAL = target;
        COLOR_PULSE = target;
    }

	virtual protected System.Collections.IEnumerator SetColorHelper(Color target)
	{
        //Color should current set buttons fill sprite(the gray fill sprite) to the desired color.
        float lerpVal = 0;
        while (lerpVal < 1f)
        {
            
            // This lerps from the colour reached so far with a growing factor, so the fade speeds
            // up toward the end. At 60 fps it takes about 60 frames to reach lerpVal 1.
            if (buttonFillSprite != null)
            {
                buttonFillSprite.color = Color.Lerp(buttonFillSprite.color, target, lerpVal);
            }
            yield return new WaitForEndOfFrame();
            lerpVal += Time.deltaTime / COLOR_INTERVAL;
        }

        // The colour snaps exactly to the target. currentColor only changes here, so during a fade
        // GetColor and checkButtonColor still report the old colour.
        if (buttonFillSprite != null)
        {
            buttonFillSprite.color = target;
        }
        currentColor = target;
	} 
    public override void SetTypeText(string text)
    {
        if (typeText)
        {
            tk2dTextMeshUtils.SetText(typeText, text);
        }
    }

    public override void SetSpinText(string text) 
    {
        if (spinText)
        {
            tk2dTextMeshUtils.SetText(spinText, text);
        }
    }

    public override void SetAmount(long amount)
    {
        if (amountText)
        {
            tk2dTextMeshUtils.SetText(amountText, ConcatNumbers.simpleFormatNumber(amount));
        }
    }

    public void SetAmount(string text)
    {
        if (amountText)
        {
            tk2dTextMeshUtils.SetText(amountText, text);
        }
    }

    public bool checkButtonColor(Color color)
    {
        // Exact Color equality, so a colour that differs by any rounding does not match.
        return color == currentColor;
    }

    /// <summary>
    /// Pulses the button.
    /// </summary>
	System.Collections.IEnumerator PulseButton() {
        // This loop runs for as long as the component is alive. Every 5 seconds it pulses, but
        // only while emission is on and the button accepts input.
        while (true)
        {
            if (sparkles == null)
            {
                sparkles = this.GetComponentInChildren<ParticleSystem>();
            }

            yield return new WaitForSeconds(5f);

            if (sparkles != null)
            {
                if (sparkles.emission.enabled && IsAcceptingInput)
                {
                    float lerpVal = 0;
                    while (lerpVal < 1f)
                    {
                        buttonFillSprite.color = Color.Lerp(buttonFillSprite.color, COLOR_PULSE, lerpVal);
                        yield return new WaitForEndOfFrame();
                        // Dividing by COLOR_INTERVAL * 0.2 makes each leg last about 0.2 s.
                        lerpVal += Time.deltaTime / (COLOR_INTERVAL * 0.2f);
                    }

                    lerpVal = 0;
                    while (lerpVal < 1f)
                    {
                        buttonFillSprite.color = Color.Lerp(buttonFillSprite.color, COLOR_NORMAL, lerpVal);
                        yield return new WaitForEndOfFrame();
                        lerpVal += Time.deltaTime / (COLOR_INTERVAL * 0.2f);
                    }
                }
            }
        }
	}
}
