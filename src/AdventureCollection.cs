/*
 * Shows an amount on a child text mesh named amountText and fades that text out. SetAmount writes
 * the number. TriggerAlphaLerp starts a coroutine that lerps the text alpha to zero over a quarter
 * second; when it finishes, it sets AnimationComplete and calls the callback stored by
 * RegisterAction. StopAnimation ends the coroutine early and marks it complete without calling the
 * callback.
 */
using System;
using System.Collections;
using UnityEngine;

public class AdventureCollection : MonoBehaviour
{
	public long AmountToDisplay { get; protected set; }

	public bool AnimationStarted { get { return _colorLerpRoutine != null; } }
	public bool AnimationComplete { get; protected set; }

	private float lerpDuration = 0.25f;
	private GameObject _amountText;
	private IEnumerator _colorLerpRoutine;
	private System.Action<bool> _onAnimationComplete;

	private void Awake()
	{
		_amountText = transform.FindChild("amountText").gameObject;
		AnimationComplete = false;
	}

	public void SetAmount(long amount)
	{
		AmountToDisplay = amount;
		tk2dTextMesh textMesh = _amountText.GetComponent<tk2dTextMesh>();

		string amountText = string.Empty;
		// Below 10000 the plain digits are shown, so 9999 appears as 9999; from 10000 up,
		// NumberUtil's character-formatted form is used.
		if (amount < 10000)
		{
			amountText = amount.ToString();
		}
		else
		{
			amountText = NumberUtil.formatNumberToCharacters(amount, 1, true, false);
		}
		tk2dTextMeshUtils.SetText(textMesh, amountText);
	}

	public void RegisterAction(System.Action<bool> animationCompleteCallback)
	{
		_onAnimationComplete = animationCompleteCallback;
	}

	public void StopAnimation()
	{
		AnimationComplete = true;
		// _colorLerpRoutine is only assigned in TriggerAlphaLerp.
		StopCoroutine(_colorLerpRoutine);
	}

	public void TriggerAlphaLerp()
	{
		_colorLerpRoutine = LerpTextAlpha();
		StartCoroutine(_colorLerpRoutine);
	}
		
	/// <summary>
	/// Eases the alpha over time
	/// </summary>
	private IEnumerator LerpTextAlpha()
	{
		float elapsedtime = 0f;		

		tk2dTextMesh textRenderer = _amountText.GetComponent<tk2dTextMesh>();

		Color startColor = textRenderer.color;
		Color targetColor = new Color(startColor.r,startColor.g, startColor.b, 0f);
				
		while (elapsedtime < lerpDuration)
		{
			// step runs from 0 toward 1; with the 0.25 second duration, an elapsed time of 0.125
			// gives step 0.5 and a half-faded alpha.
			float step = elapsedtime / lerpDuration;

			textRenderer.color = Color.Lerp(startColor, targetColor, step);

			// Increment elpased time
			elapsedtime += Time.fixedDeltaTime;

			yield return null;
		}
		// After finishing the count up, set the actual value, in case we were slightly off in our lerp.
		textRenderer.color = targetColor;

		AnimationComplete = true;

		if (_onAnimationComplete != null)
		{
			_onAnimationComplete(AnimationComplete);	
		}
		yield break;
	}


} // End AdventureCollection
