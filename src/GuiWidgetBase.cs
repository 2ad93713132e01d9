using UnityEngine;
using System;

/// <summary>
/// SelectionBase makes a scene-view click select this object and not its child renderers.
/// </summary>
[SelectionBase]
public class GuiWidgetBase : MonoBehaviour
{
	private const float HIT_RAY_LENGTH = 0.01f;

	[SerializeField] private GameObjectUtils.CameraChoiceEnum autoSetCamera;
	// Can be assigned in the inspector, or automatically assigns the correct camera.
	public Camera viewCamera;

    //WARNING: This is currently not used, and is unlikely to ever be used, since touch input is pretty emphatic that it only allows one tap at a time.
    //Why might we need multiple fingers?
    //We need multiple fingers to say, allow users two wield multiple weapons on the touch.
    //Multi-fingers is useless for GUI buttons.
    protected int fingerId;


	// If true, when the control is touched or clicked, it will be considered "Pressed". If false, it is allowed
	// to escape and be re-acquired.
	private bool m_isTrackingPress = false;

	protected DateTime m_lastTime;
	protected float m_deltaTime = 1.0f;

	private float m_trackedZPos;
	
	// Wait a small amount of time between activations to prevent the user from double clicking.
	[SerializeField] private float m_pressedWaitTime;
	private float m_pressWaitTimer;
	private bool m_isWaitingAfterPress = false;

	private bool m_isAcceptingInput = true;

	public float TrackedZPos
	{
		get { return m_trackedZPos; }
		set { m_trackedZPos = value; }
	}
	
	public bool IsAcceptingInput
	{
		get { return m_isAcceptingInput; }
		set 
		{ 
			m_isAcceptingInput = value; 

			// Turning input off drops any press in progress so it cannot finish later.
			if (!m_isAcceptingInput)
			{
				PressCanceled();
			}
		}
	}
	
	protected virtual void Awake()
	{
		if (viewCamera == null)
		{
			viewCamera = GameObjectUtils.FindViewCamera(gameObject, autoSetCamera);
		}
		
		if (GetComponent<Collider>() == null)
		{
			GameObjectUtils.AddBoxCollider(gameObject);
		}
		
		// If the GuiWidgetManager not being in the scene is all ready an error, don't log it twice
		// it will get logged in the scene manager
		if (GuiWidgetManager.GetInstance() != null)
		{
			GuiWidgetManager.GetInstance().AddGuiWidget(this);
		}
	}
	
	protected virtual void Start() 
	{ 
		
	}
	
	void Update()
	{
	}
	
	// This function is handled from the GuiWidgetManger, which lets control passing (blocking) between widgets
	// Returns TRUE when its tracking, used to block other widgets from input.
	public virtual bool UpdateWidget()
	{    
		if (m_isAcceptingInput)
		{
			// If the button had been pressed, wait a small amount of time between activations
			// to prevent the user from double clicking.
			if (m_isWaitingAfterPress)
			{
				m_pressWaitTimer += Time.deltaTime;
				
				// A m_pressedWaitTime of zero or less ends the cooldown on the first frame it is
				// checked.
				if (m_pressWaitTimer >= m_pressedWaitTime)
				{
					m_isWaitingAfterPress = false;
				}
			}
			else if (m_isTrackingPress)
			{
				// HandlePress returns true when the press is finished, which ends tracking.
				m_isTrackingPress = !HandlePress();
			}
			else if (IsBeingPressed())
			{
				m_isTrackingPress = true;
			}
		}
		
		return m_isTrackingPress;
	}
	
	protected virtual void OnDestroy()
	{
		if (null != GuiWidgetManager.GetInstance())
		{
			GuiWidgetManager.GetInstance().RemoveGuiWidget(this);
		}
	}
	
	protected bool IsWaitingBetweenPresses()
	{
		return m_pressedWaitTime > 0;
	}
	
	protected void ResetPressWaitTimer()
	{
		m_pressWaitTimer = 0;
		m_isWaitingAfterPress = true;
	}
	
	protected void PressCanceled()
	{
		m_isTrackingPress = false;
	}
	
	protected bool ColliderHit(Vector2 inputPos, out RaycastHit hitInfo)
	{
		return RaycastManager.GetInstance().Raycast(GetComponent<Collider>(), inputPos, viewCamera, out hitInfo);
	}
	
	protected bool IsBeingPressed()
	{
		// With multitouch enabled only touches in their Began phase count, and a press is taken
		// only when exactly one finger is down.
		if (Input.multiTouchEnabled)
		{
			for (int i = 0; i < Input.touchCount; i++)
			{
				Touch touch = Input.GetTouch(i);
				
				if (touch.phase != TouchPhase.Began)
				{
					continue;
				}

				RaycastHit hitInfo;
				if (ColliderHit(touch.position, out hitInfo))
				{
					Ray ray = viewCamera.ScreenPointToRay(touch.position);
					
					// Nothing in between us and the slider.  We have the finger!
					if (!(Physics.Raycast (ray, hitInfo.distance - HIT_RAY_LENGTH)))
					{
						fingerId = touch.fingerId;
						if (Input.touchCount == 1) // This entire system only works for one finger at a time.
						{
							HandleInitialPress();
							return true;
						}
					}
				}
				// If it did not hit, then remove the finger from this gui control and return false
				else
				{
					NotBeingPressed();
				}
			}
		}
		else
		{
			if (Input.GetMouseButtonDown (0))
			{
				RaycastHit hitInfo;
				if (ColliderHit(Input.mousePosition, out hitInfo))
				{
					Ray ray = viewCamera.ScreenPointToRay(Input.mousePosition);

					// Nothing in between us and the button.  We have the finger!
					if (!(Physics.Raycast (ray, hitInfo.distance - HIT_RAY_LENGTH)))
					{
						HandleInitialPress();
						return true;
					}
				}
				else // finger is not over at this time, otherwise it would not set this to false!!  
				{
					NotBeingPressed();	
				}
			}
		}
		
		return false;
	}
	
	// message sent to the GuiWidget that the user is no longer pressing the screen
	public virtual void NotBeingPressed()
	{
	}

	/// If the initial press fails, this method will return false.  Otherwise will return true.
	protected virtual bool HandlePress()
	{
		return true;
	}

	protected virtual void HandleInitialPress()
	{
	}
	
	protected void PlaySound(AudioClip source)
	{
		if (GetComponent<AudioSource>() &&
		    source != null)
		{
			GetComponent<AudioSource>().PlayOneShot(source);
		}
	}
	
	protected void UpdateColliderBounds()
	{
		Bounds worldBounds = GameObjectUtils.GetGameObjectBounds(gameObject);
		
		// Assumes the collider is a BoxCollider; Awake adds one when none exists, but any other
		// collider type makes this cast throw.
		BoxCollider boxCollider = (BoxCollider)GetComponent<Collider>();
		boxCollider.center = worldBounds.center;
		boxCollider.size = worldBounds.size;
	}
}
