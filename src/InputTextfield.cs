/*
 * Turns a tk2d text mesh into a focusable text-entry field. A handled press over the collider
 * gives it focus and `UpdateWidget` then feeds characters in each frame, from `Input.inputString`
 * on desktop or from a `TouchScreenKeyboard` on Android and iOS. While it has focus, a child caret
 * object blinks and is moved to the right edge of the rendered text. The `Text` property holds the
 * real string and shows asterisks when hiding is on. When focus is lost with no text, the
 * placeholder text read from the mesh at `Awake` is shown again.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;

public class InputTextfield : GuiWidgetBase
{
	/// <summary>
	/// Seconds between caret visibility toggles, so one full blink cycle takes 0.8 s.
	/// </summary>
	protected const float CARET_FLASH_TIME = 0.4f;
	/// <summary>
	/// Gap added past the text's half-width when placing the caret.
	/// </summary>
	protected const float CARET_SPACE_OFFSET = 12f;
	
	public delegate void InputTextfieldDelegate(InputTextfield textfield);
	public event InputTextfieldDelegate TextfieldGainFocusEvent;
	public event InputTextfieldDelegate TextfieldLoseFocusEvent;
	public event InputTextfieldDelegate TextfieldTextModifiedEvent;
	
	private bool hasFocus  = false;

	private tk2dTextMesh textMesh = null;
	
	private string defaultText = null;
	
	private tk2dSlicedSprite backgroundFill = null;
	
	/// <summary>
	/// True while the mesh shows the placeholder rather than typed text, which makes the next focus
	/// clear the field.
	/// </summary>
	private bool containsDefaultText = true;
	
	/// <summary>
	/// The typed string; the mesh may show a masked copy or the placeholder instead.
	/// </summary>
	private string actualText = string.Empty;
	
	[SerializeField]
	private bool isTextHidden = false;
	
	[SerializeField]
	private bool isTextClearedOnFocus = true;
	
	[SerializeField]
	private AudioClip textfieldGainFocusSound = null;
	
	[SerializeField]
	private AudioClip textfieldLoseFocusSound = null;
	
	private GameObject caretGO = null;
	
	private bool isCaretShowing = false;
	
	private float caretFlashTimer = 0f;
	
	private bool hasCaret = true;
	
	private TouchScreenKeyboardType mobileKeyboardType;
    										
	private TouchScreenKeyboard keyboard = null;
	
	protected override void Awake()
	{
		base.Awake();
		
		// Child objects are found by the names "text", "caret" and "fill". Without a caret child,
		// all caret handling is turned off.
		GameObject textGo = GameObjectUtils.GetChildGameObjectByName(gameObject, "text");
		if (textGo != null)
		{
			textMesh = textGo.GetComponent<tk2dTextMesh>();
			defaultText = textMesh.text;
		}
		
		caretGO = GameObjectUtils.GetChildGameObjectByName(gameObject, "caret");
		if (caretGO == null)
		{
			HasCaret = false;
		}
		else
		{
			caretGO.SetActive(false);
		}
		
		GameObject fillGo = GameObjectUtils.GetChildGameObjectByName(gameObject, "fill");
		if (fillGo != null)
		{
			backgroundFill = fillGo.GetComponent<tk2dSlicedSprite>();
		}
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Dropping all subscribers here stops the field from holding on to listeners after it is
		// destroyed.
		TextfieldGainFocusEvent = null;
		TextfieldLoseFocusEvent = null;
		TextfieldTextModifiedEvent = null;
	}
	
	void CheckAndOpenKeyboard(string targetText)
   {
        keyboard = TouchScreenKeyboard.Open(targetText, mobileKeyboardType, false, false);
   }
   
	public void CloseKeyboard()
   {
        keyboard.active = false;
   } 
   
   /// <summary>
   /// False in the editor, so desktop input is used there even when the client platform reports a
   /// mobile one.
   /// </summary>
   private bool IsMobileKeyboardEnabled
   {
   	get
   	{
   		if (Application.isEditor)
   		{
   			return false;
   		}
   		
   		DorveRo.Network.PlatformType platform = DorveRo.Network.AuthenticationUtils.ClientPlatform;
   		return platform == DorveRo.Network.PlatformType.Android || platform == DorveRo.Network.PlatformType.Ios;
   	}
   }
	
	private void TextfieldGainFocus(bool isPlayingSound = true, bool isFiringEvent = true)
	{
		if (isPlayingSound)
		{
			PlaySound(textfieldGainFocusSound);
		}
		
		if (isFiringEvent && TextfieldGainFocusEvent != null)
		{
			TextfieldGainFocusEvent(this);
		}
		
		// The keyboard opens with the current text before the clearing step below runs.
		if (IsMobileKeyboardEnabled)
		{
			CheckAndOpenKeyboard(actualText);
		}
		
		// Clears when the placeholder is showing, or when clear-on-focus is set and a text mesh
		// exists.
		if (textMesh != null && isTextClearedOnFocus || containsDefaultText)
		{
			// clear text
			actualText = string.Empty;
			tk2dTextMeshUtils.SetText(textMesh, string.Empty);
			containsDefaultText = false;
		}
		
		if (HasCaret)
		{
			PositionCaret();
		}
		
		hasFocus = true;
	}
	
	private void TextfieldLoseFocus(bool isPlayingSound = true, bool isFiringEvent = true)
	{
		if (HasCaret)
		{
			HideCaret();
		}
		
		if (isPlayingSound)
		{
			PlaySound(textfieldLoseFocusSound);
		}
		
		if (isFiringEvent && TextfieldLoseFocusEvent != null)
		{
			TextfieldLoseFocusEvent(this);
		}
		
		hasFocus = false;
		
		// Only the mesh gets the placeholder, so `Text` still returns an empty string.
		if (textMesh != null && Text.Length == 0)
		{
			// set default text
			tk2dTextMeshUtils.SetText(textMesh, defaultText);
			containsDefaultText = true;
		}
	}
	
	/// <summary>
	/// Handles each character typed this frame in order. Backspace drops the last character, Return
	/// or Enter ends focus, and anything else is appended through `Text`, so each change fires the
	/// modified event.
	/// </summary>
	private void CheckKeyboardInput()
	{
		string fullInputString = Input.inputString;
		for (int i = 0; i < fullInputString.Length; ++i)
		{
			char nextChar = fullInputString[i];
			if (nextChar == '\b') // backspace
			{
				if (Text.Length > 0)
				{
					Text = actualText.Substring(0, actualText.Length - 1);
				}
			}
			else if (nextChar == '\n' || nextChar == '\r') // return
			{
				TextfieldLoseFocus();
			}
			else
			{
				Text = Text + nextChar; // append
			}
		}
	}
	
	void PositionCaret()
	{
		if (hasCaret && caretGO != null && textMesh != null && textMesh != null)
		{
			// Bounds extents are half the rendered width. For example, extents of 40 put the caret
			// at x = 52.
			caretGO.transform.localPosition = new Vector3(textMesh.GetComponent<Renderer>().bounds.extents.x + CARET_SPACE_OFFSET, caretGO.transform.localPosition.y, caretGO.transform.localPosition.z);
		}
	}
	
	void ToggleCaret()
	{
		if (HasCaret)
		{
			isCaretShowing = !isCaretShowing;
			caretGO.SetActive(isCaretShowing);
		}
	}
	
	void ShowCaret()
	{
		if (HasCaret && !isCaretShowing)
		{
			isCaretShowing = true;
			caretGO.SetActive(isCaretShowing);
		}
	}
	
	void HideCaret()
	{
		if (HasCaret && isCaretShowing)
		{
			isCaretShowing = false;
			caretGO.SetActive(isCaretShowing);
		}
	}
	
	void UpdateCaret()
	{
		if (HasCaret && caretFlashTimer >= CARET_FLASH_TIME)
		{
			ToggleCaret();
			caretFlashTimer = 0f;
		}
	}
	
	/// <summary>
	/// Returns false while mouse button 0 is held, so focus is only taken when a press is handled
	/// with the button up and the pointer over the collider.
	/// </summary>
	protected override bool HandlePress()
	{
		if (IsAcceptingInput)
		{
			Vector3 coordinates = Vector3.zero;
			bool isAMouseOrTouch = true;
			
			if (!Input.GetMouseButton(0))
			{
				isAMouseOrTouch = false;
			}
			coordinates = Input.mousePosition;
							
			RaycastHit hit;
			bool hittingSprite = ColliderHit(coordinates, out hit);
			if (isAMouseOrTouch)
			{
				return false;
			}
				
			if (hittingSprite)
			{
				TextfieldGainFocus();
			}
				
		}
		
		return true;
	}
	
	#region Properties
	
	public bool HasCaret
	{
		get
		{
			return hasCaret;
		}
		set
		{
			hasCaret = value;
		}
	}
	
	public bool HasFocus
	{
		get
		{
			return hasFocus;
		}
	}
	
	public string Text
	{
		get
		{
			return actualText;
		}
		// Masks with the regex "." applied to every character, so "abc" shows as "***" (newline is
		// the only character the pattern skips). The mesh is rewritten only when the shown text
		// differs, and the modified event fires only when the real text changed.
		set
		{
			string oldText = actualText;
			actualText = value;
			string displayedText;
			
			if (isTextHidden)
			{
				string searchPattern = ".";
				string replacePattern = "*";
				Regex r = new Regex(searchPattern);
				string newText = r.Replace(actualText, replacePattern);
				displayedText = newText;
			}
			else
			{
				displayedText = actualText;
			}
			
			if (textMesh != null && displayedText != textMesh.text)
			{
				tk2dTextMeshUtils.SetText(textMesh, displayedText);
			}
			
			PositionCaret();
			
			if (oldText != actualText && TextfieldTextModifiedEvent != null)
			{
				TextfieldTextModifiedEvent(this);
			}
		}
	}
	
	#endregion
	
	public override bool UpdateWidget()
	{
		// Get delta since last update
		TimeSpan span = DateTime.Now - m_lastTime;
		
                m_deltaTime = (float)(span.TotalMilliseconds * 0.001);
		
		m_lastTime = DateTime.Now;
		
		bool updated = base.UpdateWidget();
		
		if (hasFocus)
		{
			if (HasCaret)
			{
				caretFlashTimer += m_deltaTime;
				UpdateCaret();
			}
			
			if (IsMobileKeyboardEnabled)
			{
				// On mobile the keyboard's text replaces the field's text every frame, and the
				// keyboard's done flag ends focus.
				Text = keyboard.text;
				
				if (keyboard.done)
				{
					TextfieldLoseFocus();
				}
			}
			else
			{
				CheckKeyboardInput();
			}
		}
		
		return updated;
	}
	
	public void SetTextColor(Color color)
	{
		if (textMesh != null)
		{
			textMesh.color = color;
			textMesh.Commit();
		}
	}
	
	public void SetBackgroundFillColor(Color fillColor)
	{
		if (backgroundFill != null && backgroundFill.color != fillColor)
		{
			backgroundFill.color = fillColor;
		}
	}
	
	public override void NotBeingPressed()
	{
		TextfieldLoseFocus();
	}
	
	public TouchScreenKeyboardType MobileKeyboardType
   {
   	get
   	{
   		return mobileKeyboardType;
   	}
   	set
   	{
   		mobileKeyboardType = value;
   	}
   }
   
   public bool IsKeyboardActive
   {
   	get
   	{
   		if (keyboard != null)
   		{
   			return keyboard.active;
   		}
   		
   		return false;
   	}
   }
}
