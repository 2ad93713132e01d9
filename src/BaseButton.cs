using System;
using UnityEngine;

/// <summary>
/// Touch and mouse button with a four-state model. A press fires either C# events or SendMessage to
/// targetObject, and targetObject gets a message only when messageName is set.
/// </summary>
public class BaseButton : GuiWidgetBase
{
	#region Definitions

	// The states of the button, which is the main way to keep track of the current look and feel
	public enum ButtonStateEnum
	{
		Down,
		Up,
		Pressed,
		Disabled,
	}

	public delegate void ButtonHandlerDelegate(BaseButton button);

	public class ButtonDelegateTagPair
	{
		public ButtonHandlerDelegate ButtonDelegate { get; private set; }
		public object ButtonTag { get; private set; }
		
		public ButtonDelegateTagPair(ButtonHandlerDelegate passedButtonDelegate, object passedButtonTag)
		{
			this.ButtonDelegate = passedButtonDelegate;
			this.ButtonTag = passedButtonTag;
		}
	}
	#endregion

	[SerializeField] private AudioClip buttonDownSound;
	[SerializeField] private AudioClip buttonUpSound;
	[SerializeField] private AudioClip buttonPressedSound;

	/// <summary>
	/// The target of any Method or Message calls, if any are desired
	/// </summary>
	public GameObject targetObject;
	public string messageName = string.Empty;
	public string messageString = string.Empty;
	/// <summary>
	/// Arbitrary caller data, exposed through Tag.
	/// </summary>
	private object m_tag;
	public bool SendSourceObject;


	#region Private member variables

	// The current state of the button
	protected ButtonStateEnum m_curState = ButtonStateEnum.Up;

	private tk2dTextMesh m_buttonText;
	private tk2dTextMesh m_buttonTextShadow;

	private bool m_inputHandled;
	private bool m_isButtonAwake;

	// This is actually the flag that occurs after a button is tapped, moving the
	// touch finger or mouse off of the button
	protected bool m_buttonWasPressedDown;

	/* Add any callback delegates to this to implement custom behavior or timings */
	private Func<ButtonStateEnum, bool> shouldAllowChangeStateCallback;

	#endregion


	#region Events

	// Event driven buttons
	public event ButtonHandlerDelegate ButtonPressedEvent;		// called when pressed
	public event ButtonHandlerDelegate ButtonAutoFireEvent;		// called when held down
	public event ButtonHandlerDelegate ButtonDownEvent;			// called when touch begins
	public event ButtonHandlerDelegate ButtonUpEvent;			// called when no longer touched

	#endregion

	public object Tag
	{
		get { return m_tag; }
		set { m_tag = value; }
	}

	public ButtonStateEnum CurrentState { get { return m_curState; } }
	public bool IsEnabled { get { return m_curState != ButtonStateEnum.Disabled; } }

	protected bool IsButtonAwake { get { return m_isButtonAwake; } }

	public void setShouldAllowChangeStateCallback(Func<ButtonStateEnum, bool> callback)
	{
		this.shouldAllowChangeStateCallback = callback;
	}
	
	#region Unity lifecycle

	/// <summary>
	/// Overload this function to handle any custom class construction
	/// </summary>
	protected virtual void SetupDerivedButton() { }

	// Find the button text objects and set up audio
	protected override void Awake()
	{
		base.Awake();

		// Check for known object
		GameObject btnText = null;
		GameObject txtShadow = null;

		btnText = this.gameObject.GetChildGameObjectByName("btnText");
		if (null != btnText)
		{
			this.m_buttonText = btnText.GetComponent<tk2dTextMesh>();

			txtShadow = btnText.GetChildGameObjectByName("shadow");
			if (null != txtShadow)
			{
				this.m_buttonTextShadow = txtShadow.GetComponent<tk2dTextMesh>();
			}
		}
		else
			{
			btnText = this.gameObject.GetChildGameObjectByName("Text");
			if (null != btnText)
			{
				this.m_buttonText = btnText.GetComponent<tk2dTextMesh>();
				
				txtShadow = btnText.GetChildGameObjectByName("shadow");
				if (null != txtShadow)
				{
					this.m_buttonTextShadow = txtShadow.GetComponent<tk2dTextMesh>();
				}
			}
		}

		// Adds an AudioSource only when some clip is assigned and none exists yet. It is set not
		// to play on awake, so it stays silent until a state change.
		if((this.buttonDownSound != null || this.buttonPressedSound != null || this.buttonUpSound != null)
		   && (this.GetComponent<AudioSource>() == null))
		{
			AudioSource source = this.gameObject.AddComponent<AudioSource>();
			source.playOnAwake = false;
		}

		// Run derivative class
		SetupDerivedButton();

		m_isButtonAwake = true;
	}

	/// <summary>
	/// Drops all subscribers so that destroyed buttons keep no references to listeners.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();

		ButtonPressedEvent = null;
		ButtonAutoFireEvent = null;
		ButtonUpEvent = null;
		ButtonDownEvent = null;

	}
	#endregion

	public void SetButtonText(string text)
	{
		if (null != m_buttonText)
		{
			// maxChars is sized to the text length, because tk2dTextMesh drops characters beyond
			// maxChars. A null text throws here.
			m_buttonText.maxChars = text.Length;
			tk2dTextMeshUtils.SetText(m_buttonText, text);
			
			if(null != m_buttonTextShadow)
			{
				m_buttonTextShadow.maxChars = text.Length;
				tk2dTextMeshUtils.SetText(m_buttonTextShadow, text);
			}
		}
		else
		{
			PSLog.LogError(this, "Trying to set text on button named " + this.name + " which doesn't have a GameObject called Text or btnText with a tk2dTextMesh on it!");
		}
	}

	/// <summary>
	/// Set the color of the button's text
	/// </summary>
	public void SetButtonTextColor(Color color)
	{
		m_buttonText.color = color;
		m_buttonText.Commit();
	}

	#region Enable/Disable methods


	// Set whether or not the button is enabled
	public virtual void SetButtonEnabled(bool isEnabled)
	{
		// When the button is already in the requested enabled state, nothing is done, so no state
		// change or sound happens.
		if (isEnabled == this.IsEnabled)
		{
			return;
		}

		if (isEnabled)
		{
			IsAcceptingInput = true;

			if( isEnabled )
			{
				// Re-enabling goes to Up silently, with no sound and no events.
				ChangeState( ButtonStateEnum.Up, false, false );
			}
		}
		else
		{
			ChangeState( ButtonStateEnum.Disabled );
		}
	}

	#endregion

	/// <summary>
	/// The main method for handling state and triggering callbacks
	/// </summary>
	public void ChangeState(ButtonStateEnum state, bool isPlayingSound = true, bool isFiringEvent = true)
	{
		if(this.shouldAllowChangeStateCallback != null && !this.shouldAllowChangeStateCallback(state))
		{
			return;
		}

		if (m_curState != state)
		{
			m_curState = state;
			// NOTE: Don't fire event twice if target object is defined
			isFiringEvent = isFiringEvent && !m_inputHandled;

			switch (m_curState)
			{
			case ButtonStateEnum.Pressed:
				this.ButtonPressed(isPlayingSound, isFiringEvent);
				break;
			case ButtonStateEnum.Down:
				this.ButtonDown(isPlayingSound, isFiringEvent);
				break;
			case ButtonStateEnum.Up:
				this.ButtonUp(isPlayingSound, isFiringEvent);
				break;
			case ButtonStateEnum.Disabled:
					this.ButtonDisabled();
				break;
			}
		}
	}

	#region State Handlers

	// Every case where a touch or mouse button has been pressed and released
	protected virtual void ButtonPressed(bool isPlayingSound = true, bool isFiringEvent = true)
	{
		if(isPlayingSound && SoundManager.GetInstance().IsSoundEnabled())
		{
			this.PlaySound(buttonPressedSound);
		}
		EffectsManager.GetInstance().CreateTapEffect();

			if (isFiringEvent)
			{
				if(ButtonPressedEvent != null && targetObject != null )
				{
					PSLog.LogWarning(this, "Using event delegates and target object at the same time, should avoid this, pick one or the other");
				}

				if(ButtonPressedEvent != null)
				{
					ButtonPressedEvent(this);
				}
				if(targetObject)
				{
					if (messageString != null)
					{
						// SendSourceObject sends this GameObject instead of messageString. Both
						// variants tolerate a missing receiver.
						if (SendSourceObject)
						{
							targetObject.SendMessage(messageName, this.gameObject, SendMessageOptions.DontRequireReceiver);
						}
						else
						{
							targetObject.SendMessage(messageName, messageString, SendMessageOptions.DontRequireReceiver);
						}
					}
					else
					{
						targetObject.SendMessage( messageName );
					}
				}
			}
	}

	protected virtual void ButtonUp(bool isPlayingSound = true, bool isFiringEvent = true)
	{
		if(isPlayingSound)
		{
			this.PlaySound(buttonUpSound);
		}

		if (isFiringEvent && ButtonUpEvent != null)
		{
			ButtonUpEvent(this);
		}
	}

	protected virtual void ButtonDown(bool isPlayingSound = true, bool isFiringEvent = true)
	{
		if(isPlayingSound)
		{
			this.PlaySound(buttonDownSound);
		}

		if (isFiringEvent && ButtonDownEvent != null)
		{
			ButtonDownEvent(this);
		}
	}

	/// <summary>
	/// Disabling clears the press-in-progress flag and input acceptance, then cancels any active
	/// press.
	/// </summary>
	protected virtual void ButtonDisabled()
	{
		m_buttonWasPressedDown = false;
		IsAcceptingInput = false;
		PressCanceled();
	}
	#endregion

	#region Button Updaters

	// Check to see if either the mouse button or touch is tapping on the mouse collider
	// Manage events accordingly
	protected override bool HandlePress()
	{
		bool buttonCheckHit = true;

		if (IsAcceptingInput)
		{
			Vector3 screenPoint = new Vector3();
			bool isFingerDown = true;

			// With multi-touch, only the touch whose fingerId matches this button counts. An Ended
			// or Canceled phase leaves isFingerFound false, so it is treated as a release at that
			// touch's position.
			if (Input.multiTouchEnabled)
			{
				bool isFingerFound = false;
				
				// Check for a specific finger being used
				for (int i = 0; i < Input.touchCount; i++)
				{
					Touch t = Input.GetTouch(i);
					if (t.fingerId == this.fingerId)
					{
						screenPoint = t.position;
						if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
						{
							break;
						}
						isFingerFound = true;
					}
				}
				
				if (!isFingerFound)
				{
					isFingerDown = false;
				}
			}
			else
			{
				if (!Input.GetMouseButton(0))
				{
					isFingerDown = false;
				}

				screenPoint = Input.mousePosition;
			}

			RaycastHit hit;
			bool wasHit = ColliderHit(screenPoint, out hit);

			if (wasHit) // CASE: Finger or mouse hovers over button
			{
				bool isVisibleInputMode = true;
				
				// Down is entered only when exactly one touch is active, so multi-finger gestures
				// never press the button.
				if (Input.multiTouchEnabled && Input.touchCount != 1)
				{
					isVisibleInputMode = false;
				}
				
				if (!m_buttonWasPressedDown && isVisibleInputMode)
				{
					if (this.m_curState != ButtonStateEnum.Down)
					{
						ChangeState( ButtonStateEnum.Down );
					}
					m_buttonWasPressedDown = true;
				}
			}
			else // Not Hitting
			{
				if (m_curState != ButtonStateEnum.Up)
				{
					ChangeState( ButtonStateEnum.Up );
				}

				buttonCheckHit = false;
			}

			// Fires on every HandlePress call while the state is Down, which gives a repeat while
			// held.
			if (m_curState == ButtonStateEnum.Down && ButtonAutoFireEvent != null)
			{
				ButtonAutoFireEvent(this);
			}

			if (isFingerDown) // Still holding the touch down. Do nothing.
			{
				return false;
			} 
			else if (buttonCheckHit) // CASE: Release and it's over the button
			{
				if (m_buttonWasPressedDown) // Ended over button
				{
					ChangeState( ButtonStateEnum.Pressed );
					if (gameObject.activeInHierarchy && IsWaitingBetweenPresses())
					{
						ResetPressWaitTimer();
					}
				}
			}
			else
			{
				m_buttonWasPressedDown = false;
			}
		}

		// Reached after a release or when input is not accepted. Any non-disabled state returns to
		// Up and the press flag is cleared.
		if (m_curState != ButtonStateEnum.Disabled && m_curState != ButtonStateEnum.Up)
		{
			m_buttonWasPressedDown = false;
			ChangeState(ButtonStateEnum.Up);
		}

		return true;
	}

	/// <summary>
	/// To be used when an animated close effect occurs to prevent multiple pressed events to fire.
	/// </summary>
	public void ClearButtonPressedEvent() 
	{
		ButtonPressedEvent = null;
	}

	/// <summary>
	/// Override of base class method, clears the input handled flag.
	/// </summary>
	public override bool UpdateWidget()
	{
		m_inputHandled = false;
		return base.UpdateWidget();
	}

	/// <summary>
	/// Override of base class method, marks the input as handled.
	/// </summary>
	public override void NotBeingPressed()
	{
		m_inputHandled = true;
		base.NotBeingPressed();
	}
	#endregion
}
