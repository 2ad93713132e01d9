/*
 * Runs a drag-to-reveal panel as a four-state machine. Dragging its Slider past popThreshold opens
 * it, and dragging back the other way or tapping outside its colliders closes it. Opening and
 * closing freeze the slider, run the overridable OnOpen or OnClose coroutine, then set the final
 * state and let the slider move again. Buttons inside the slider stop taking input once a drag
 * goes far enough and resume when the drag ends. Lock forces the panel closed and keeps it
 * unslideable, and Unlock allows sliding again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PopSlideItem : MonoBehaviour {

    protected enum State
    {
        CLOSED,
        OPENING,
        OPEN,
        CLOSING
    }

    /// <summary>
    /// Starts as CLOSED, the enum's default value, so the Reset call in Awake does nothing on a
    /// fresh panel.
    /// </summary>
    protected State state;

    public Slider slider;
    /// <summary>
    /// The sign gives the direction: a positive value opens on a drag of at least that much in +x
    /// or +y, a negative one on a drag of at most that value, and closing needs the same distance
    /// the opposite way.
    /// </summary>
    public float popThreshold;
    public bool isLocked = false;
    /// <summary>
    /// Holds the close coroutine started by Lock or Unlock so it can be stopped; closes started by
    /// PopClose, Reset or other Lock cases are not stored here.
    /// </summary>
    private IEnumerator CloseE = null;

    /// <summary>
    /// Every collider from this object down, gathered once in Awake; a tap that hits one of these
    /// keeps the panel open.
    /// </summary>
    private List<Collider> containedColliders = new List<Collider>();
    private List<BaseButton> m_childButtons = new List<BaseButton>();
    private bool buttonsActive = true;
    /// <summary>
    /// Magnitude of the drag offset at which child buttons are released and stop taking input.
    /// </summary>
    public float buttonMoveThreshold = 2f;
    

    protected virtual void Awake () 
    {
        // Get the slider if it wasn't set in the editor
        if (slider == null)
        {
            slider = GameObjectUtils.GetChildGameObjectByName(gameObject, "Slider").GetComponent<Slider>();
        }

        slider.endDragEvent += new Slider.SliderPositionHandlerDelegate(OnSliderEndDrag);
        slider.draggingEvent += new Slider.SliderPositionHandlerDelegate(OnSliderDragging);

        slider.SetUIAnchorPosition(Vector3.zero);
        slider.SetUIBounds(0, 0, 0, 0);

        Transform sliderTransform = slider.GetUITransform();

        // Buttons are collected once here, so buttons added under the slider later are not
        // affected by drags.
        Component[] childButtons = sliderTransform.GetComponentsInChildren<BaseButton>();        
        foreach (BaseButton btn in childButtons)
        {
            m_childButtons.Add(btn);
        }

        BuildColliderList(transform);

        Reset();
	}

    protected virtual void Start()
    {
        
    }

    protected virtual void OnDestroy()
    {
    }

	
	// Update is called once per frame
	protected virtual void Update () 
    {
        if (state == State.OPEN)
        {
            bool shouldClose = true;
            RaycastHit hitInfo;

            // On touch input, the panel closes only when some touch has just begun and no current
            // touch hits a contained collider; touches that only move or rest never close it.
            if (Input.multiTouchEnabled)
            {
                Touch touch;
                bool hasTouch = false;
                for (int i = 0; i < Input.touchCount; i++)
                {
                    touch = Input.GetTouch(i);
                    if (touch.phase == TouchPhase.Began)
                    {
                        hasTouch = true;
                    }
                    // Any touch over the panel, new or not, keeps it open for this frame.
                    if ((RaycastManager.GetInstance().Raycast(touch.position, out hitInfo)) && containedColliders.Contains(hitInfo.collider))
                    {
                        shouldClose = false;
                    }
                }
                shouldClose = hasTouch && shouldClose;
            }
            else if (Input.GetMouseButtonDown(0)) // A mouse click outside the area will close
            {
                if ((RaycastManager.GetInstance().Raycast((Vector2)Input.mousePosition, out hitInfo)) && containedColliders.Contains(hitInfo.collider))
                {
                    shouldClose = false;
                }
            }
            else
            {
                // No new click or touch means there is nothing to react to this frame.
                shouldClose = false;
            }
            
            if (shouldClose)
            {
                PopClose();
            }
        }
	}

    private void BuildColliderList(Transform transform)
    {
        if (transform.GetComponent<Collider>() != null)
        {
            containedColliders.Add(transform.GetComponent<Collider>());
        }

        foreach (Transform child in transform)
        {
            // Depth-first walk over all children, inactive ones included.
            BuildColliderList(child);
        }
    }

    private void OnSliderEndDrag(Slider slider, Vector2 dragOffset)
    {
        // Once the drag has ended, re-activate the buttons
        if (!buttonsActive)
        {
            buttonsActive = true;
            foreach (BaseButton btn in m_childButtons)
            {
                // Disabled buttons stay off input even after the drag ends.
                if (btn.CurrentState != BaseButton.ButtonStateEnum.Disabled)
                {
                    btn.IsAcceptingInput = true;
                }
            }
        }
    }

    private void OnSliderDragging(Slider slider, Vector2 dragOffset)
    {
        // as soon as the drag meets a certain threshold, disable the buttons
        if (buttonsActive && dragOffset.magnitude >= buttonMoveThreshold)
        {
            buttonsActive = false;
            foreach (BaseButton btn in m_childButtons)
            {
                if (btn.CurrentState != BaseButton.ButtonStateEnum.Disabled)
                {
                    // Enabled buttons are forced Up so none is left pressed once the touch turns
                    // out to be a slide.
                    btn.ChangeState(BaseButton.ButtonStateEnum.Up);
                }
                btn.IsAcceptingInput = false;
            }
        }

        switch (state)
        {
        case State.CLOSED:
            bool shouldPop = false;
            if (this.slider.horizontalEnabled)
            {
                // E.g. with popThreshold 50 a drag to x 60 opens, and with -50 a drag to x -60
                // opens; a threshold of 0 opens on any drag, since one of the two tests always
                // holds.
                if ((popThreshold <= 0 && dragOffset.x <= popThreshold) || 
                    (popThreshold >= 0 && dragOffset.x >= popThreshold))
                {
                    shouldPop = true;
                }
            }
            // Vertical is checked only when the horizontal test has not already decided.
            if (this.slider.verticalEnabled && !shouldPop)
            {
                if ((popThreshold <= 0 && dragOffset.y <= popThreshold) || 
                    (popThreshold >= 0 && dragOffset.y >= popThreshold))
                {
                    shouldPop = true;
                }
            }
            if (shouldPop)
            {
                PopOpen();
            }    
            break;        
        case State.OPEN:
            bool shouldClose = false;
            if (this.slider.horizontalEnabled)
            {
                // Mirrors opening: with popThreshold 50 a drag to x -50 or less closes, and with
                // -50 a drag to x 50 or more.
                if ((popThreshold <= 0 && dragOffset.x >= -popThreshold) || 
                    (popThreshold >= 0 && dragOffset.x <= -popThreshold))
                {
                    shouldClose = true;
                }
            }
            if (this.slider.verticalEnabled && !shouldClose)
            {
                if ((popThreshold <= 0 && dragOffset.y >= -popThreshold) || 
                    (popThreshold >= 0 && dragOffset.y <= -popThreshold))
                {
                    shouldClose = true;
                }
            }
            if (shouldClose)
            {
                PopClose();
            }    
            break;
        }
    }

    protected void PopOpen()
    {
        // Ignored while locked or not fully closed, so the repeated drag events of one gesture
        // open the panel once.
        if (!isLocked && state == State.CLOSED)
        {
            SoundManager.GetInstance().PlaySoundEffect("main",SoundList.SFX_ui_small_infowindow_appear, 0.5f);

            state = State.OPENING;
            // The slider is frozen and its drag ended, so the drag that opened the panel does not
            // keep moving it.
            slider.SetSlideable(false);
            slider.ForceEndDrag();
            // Started by name so Reset and Lock can stop it with StopCoroutine("coOpen").
            StartCoroutine("coOpen");
        }
    }

    private IEnumerator coOpen()
    {
        // State becomes OPEN only after OnOpen finishes, so Update ignores outside taps until
        // then.
        yield return StartCoroutine(OnOpen());

        state = State.OPEN;
        slider.SetSlideable(true);
    }

    protected void PopClose()
    {
        if (!isLocked && state == State.OPEN)
        {
            SoundManager.GetInstance().PlaySoundEffect("main",SoundList.SFX_message_click_vanish_generic, 0.5f);

            state = State.CLOSING;
            slider.SetSlideable(false);
            slider.ForceEndDrag();
            StartCoroutine(coClose(false));

            if (MetaControllers.GetInstance().ProgressiveController != null)
            {
                MetaControllers.GetInstance().ProgressiveController.hideProgressiveContainerElements();
            }
        }
    }

    private IEnumerator coClose(bool lockWhenClosed)
    {
        // A tap effect is made on every close, including those started by Reset, Lock and Unlock.
        EffectsManager.GetInstance().CreateTapEffect();
        
        yield return StartCoroutine(OnClose());

        state = State.CLOSED;

        // Only closes started by Lock pass true; if the panel was unlocked before the close
        // finishes, sliding is enabled instead.
        if (lockWhenClosed && isLocked)
        {
            slider.SetSlideable(false);
        }
        else
        {
            slider.SetSlideable(true);
        }
    }

    protected virtual IEnumerator OnOpen()
    {
        yield return null;
    }

    protected virtual IEnumerator OnClose()
    {
        yield return null;
    }

    public virtual void Reset()
    {
        // A locked panel is left in its current state.
        if (!isLocked)
        {
            switch (state)
            {
            case State.CLOSED:
            case State.CLOSING:
                break;
            case State.OPENING:
                // StopCoroutine by name stops coOpen here, since it was started by name.
                StopCoroutine("coOpen");                
                // Reset closes without the sound, slider freeze or progressive hide that PopClose
                // adds.
                StartCoroutine(coClose(false));
                break;
            case State.OPEN:
                StartCoroutine(coClose(false));
                break;
            }
        }
    }

    public virtual void Lock()
    {
        // Set first so any later PopOpen or PopClose is ignored.
        isLocked = true;
        switch (state)
        {
        case State.CLOSED:
            slider.SetSlideable(false);
            break;
        case State.CLOSING:
            // Unity cannot start coroutines on an inactive object, so the close is only restarted
            // when the object is active.
            if (gameObject.activeInHierarchy)
            {
                // Only a close stored in CloseE is stopped; it is replaced by one that keeps the
                // slider locked when done.
                if (CloseE != null)
                {
                    StopCoroutine(CloseE);
                }
                CloseE = coClose(true);
                StartCoroutine(CloseE);
            }
            break;
        case State.OPENING:
            if (gameObject.activeInHierarchy)
            {
                StopCoroutine("coOpen");
                StartCoroutine(coClose(true));
            }
            break;
        case State.OPEN:
            if (gameObject.activeInHierarchy)
            {                
                // An open panel is closed and stays unslideable once closed.
                StartCoroutine(coClose(true));
            }
            break;
        }
    }

    public virtual void Unlock()
    {
        isLocked = false;
        switch (state)
        {
        case State.CLOSED:
        case State.OPENING:
        case State.OPEN:
            slider.SetSlideable(true);
            break;
        // A panel still closing restarts its close without locking, since it was just unlocked.
        case State.CLOSING:
            if (CloseE != null)
            {
                // The stored close is stopped and cleared before a new one is stored, so CloseE
                // always refers to the latest close.
                StopCoroutine(CloseE);
                CloseE = null;
            }
            CloseE = coClose(false);
            StartCoroutine(CloseE);
            break;
        }
    }

}
