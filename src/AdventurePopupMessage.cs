/*
 * Shows a text message in a speech bubble, one message at a time, by fading the bubble and text
 * in, holding them, and fading them out. Awake finds the BubbleArt sprite and dialogText mesh
 * children, makes both transparent, and loads the default timing and colors;
 * DisplayMessageOverride can replace those values before it hands off to DisplayMessage.
 * DisplayMessage runs DisplayPopup, which chains FadeBubble(true), WaitForDisplay and
 * FadeBubble(false), then clears _displayingMessage so a later call can show a new message.
 */
using System;
using System.Collections;
using UnityEngine;

public class AdventurePopupMessage : MonoBehaviour
{
	public SpriteRenderer DialogBubble { get; protected set;}
	public tk2dTextMesh DialogText { get; protected set;}

	[SerializeField]
	private Color _defaultBubble = Color.white;

	[SerializeField]
	private Color _defaultTextColor = Color.white;

	private float _defaultFadeTime = 1.0f;

	private float _defaultDisplayTime = 3.00f;

	private Color _bubbleAlphaDown;
	private Color _textAlphaDown;

	private Color _bubbleColor;
	private Color _textColor;
	private float _fadeTime;
	private float _displayTime;

	private IEnumerator _displayingMessage = null;



	protected virtual void Awake()
	{
		DialogBubble = transform.FindChild("BubbleArt").GetComponent<SpriteRenderer>();
		DialogText = transform.FindChild("dialogText").GetComponent<tk2dTextMesh>();			

		// These are transparent copies of the colors the renderers have at Awake.
		// FadeBubble(false) fades toward them, so the fade-out keeps the original RGB rather than
		// the fade-in color's.
		_bubbleAlphaDown = new Color(DialogBubble.color.r, DialogBubble.color.g, DialogBubble.color.b, 0);
		_textAlphaDown = new Color(DialogText.color.r, DialogText.color.g, DialogText.color.b, 0);

		DialogBubble.color = _bubbleAlphaDown;
		DialogText.color = _textAlphaDown;

		_bubbleColor = _defaultBubble;
		_textColor = _defaultTextColor;
		_fadeTime = _defaultFadeTime;
		_displayTime = _defaultDisplayTime;
	}

	public void OnDestroy()
	{		
		ClearDisplayCoroutine();
		Destroy(DialogBubble);
		DialogBubble = null;
		Destroy(DialogText);
		DialogText = null;
	}
		
	/// <summary>
	/// While a message is showing, _displayingMessage is non-null, and the call ends at once
	/// without queueing the new text.
	/// </summary>
	public IEnumerator DisplayMessage(string message)
	{
		if ( _displayingMessage == null)
		{		
			// ClearDisplayCoroutine is passed as the completion action so the field is reset to
			// null once the fade-out finishes.
			_displayingMessage = DisplayPopup(message, ClearDisplayCoroutine);
		}
		else 
		{
			yield break;
		}		

		yield return StartCoroutine(_displayingMessage);
		yield return null;
	}

	/// <summary>
	/// Message override with the option to change specific values about how the dialog looks/behaves.
	/// </summary>
	/// <returns>The message override.</returns>
	/// <param name="message">Message.</param>
	/// <param name="displayTime">Display time.</param>
	/// <param name="fadeTime">Fade time.</param>
	/// <param name="bubbleColor">Bubble color.</param>
	/// <param name="textColor">Text color.</param>
	public IEnumerator DisplayMessageOverride(string message, float? displayTime, float? fadeTime, Color? bubbleColor, Color? textColor)
	{
		// These values are stored even when a message is already showing and the call then
		// returns. They stay in force for later DisplayMessage calls until the next override.
		_displayTime = displayTime.HasValue ? displayTime.Value : _defaultDisplayTime;
		_fadeTime = fadeTime.HasValue ? fadeTime.Value : _defaultFadeTime;
		_bubbleColor = bubbleColor.HasValue ? bubbleColor.Value : _defaultBubble;
		_textColor = textColor.HasValue ? textColor.Value : _defaultTextColor;

		if (_displayingMessage != null)
		{
			yield break;
		}

		yield return StartCoroutine(DisplayMessage(message));
	}

	private void ClearDisplayCoroutine()
	{		
		if (_displayingMessage != null)
		{		
			StopCoroutine(_displayingMessage);
			_displayingMessage = null;
		}
	}


	private IEnumerator DisplayPopup(string message, System.Action onComplete)
	{		
		tk2dTextMeshUtils.SetText(DialogText, message);

		yield return StartCoroutine(FadeBubble(true));
		yield return StartCoroutine(WaitForDisplay());
		yield return StartCoroutine(FadeBubble(false));

		onComplete();
	}

	/// <summary>
	/// Waits for display.
	/// </summary>
	/// <returns>The for display.</returns>
	private IEnumerator WaitForDisplay()
	{
		float elapsedTime = 0f;
		// Time is counted in fixed steps per frame; with the default 3 seconds and a 0.02 step,
		// this takes about 150 frames.
		while (elapsedTime < _displayTime)
		{
			elapsedTime += Time.fixedDeltaTime;
			yield return null;
		}

		yield return null;
	}

	/// <summary>
	/// Fades the message bubble.
	/// </summary>
	/// <returns>The bubble.</returns>
	/// <param name="fadeIn">If set to <c>true</c> fade in.</param>
	private IEnumerator FadeBubble(bool fadeIn)
	{
		//store these off in a local variable so we can change the color off lerp values
		Color startColorBubble = DialogBubble.color;
		Color targetColorBubble = (fadeIn == true) ? _bubbleColor : _bubbleAlphaDown;	

		Color startColorText = DialogText.color;
		Color targetColorText = (fadeIn == true) ? _textColor : _textAlphaDown;

		float elapsedTime = 0f;
		while (elapsedTime < _fadeTime)
		{
			// step goes from 0 toward 1; at an elapsed 0.5 of the default 1 second, both colors
			// are halfway to their targets.
			float step = elapsedTime / (_fadeTime);

			DialogBubble.color = Color.Lerp(startColorBubble, targetColorBubble, step);
			DialogText.color = Color.Lerp(startColorText, targetColorText, step);

			elapsedTime += Time.fixedDeltaTime;
			yield return null;
		}
		// Sets the exact targets, since the loop stops before step reaches 1.
		DialogBubble.color = targetColorBubble;
		DialogText.color = targetColorText;
		yield return null;
	}
} // End AdventurePopupMessage
