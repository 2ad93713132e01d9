/*
 * A checkbox widget that flips its checked state when the pointer the base widget is tracking is
 * released over its collider. CheckCheckbox and UncheckCheckbox are the only places that write the
 * state. Each can play a clip and raise OnCheckboxModifiedEvent, and derived classes override them
 * to keep their visuals in step. Setting IsChecked and enabling the widget both go through them
 * silently, so listeners only hear about user toggles. Awake prepares audio and then calls
 * SetupDerivedCheckbox, so derived setup sees the serialized checked value.
 */
using UnityEngine;


public class CheckboxBase : GuiWidgetBase
{
    #region Public Events

    public delegate void CheckboxModifiedDelegate(CheckboxBase checkbox);

    /// <summary>
    /// Raised only by user toggles through HandlePress, because the IsChecked setter and
    /// SetCheckboxEnabled pass false for the event.
    /// </summary>
    public event CheckboxModifiedDelegate OnCheckboxModifiedEvent;
    #endregion

    #region Public Properties
    public object Tag
    {
        get { return m_tag; }
        set { m_tag = value; }
    }

    public bool IsChecked
    {
        get { return m_isChecked; }
        // Changes made in code play no sound and fire no event, but they still run the derived
        // overrides, so the visuals follow.
        set
        {
            if (true == value)
            {
                CheckCheckbox(false, false);
            }
            else
            {
                UncheckCheckbox(false, false);
            }
        }
    }
    #endregion
    #region Protected Functions
    protected virtual void SetupDerivedCheckbox()
    {
        // Virtual Empty function i mean derived objects to do setup after the base object
        // takes care of the common stuff.
    }

    protected override void Awake()
    {
        base.Awake();

        // An AudioSource is added only when at least one clip is assigned and none exists yet.
        // playOnAwake is turned off so it stays silent until a clip is played.
        if (null != checkboxCheckedSound || null != checkboxUncheckedSound)
        {
            if (null == GetComponent<AudioSource>())
            {
                AudioSource source = gameObject.AddComponent<AudioSource>();
                source.playOnAwake = false;
            }
        }

        SetupDerivedCheckbox();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Drops every subscriber so that none is invoked after this widget is destroyed.
        OnCheckboxModifiedEvent = null;
    }

    private void ToggleCheckbox()
    {
        // The flip only chooses the branch. CheckCheckbox or UncheckCheckbox then writes the same
        // value again, plays the clip and fires the event.
        m_isChecked = !m_isChecked;

        if (true == m_isChecked)
        {
            CheckCheckbox(true, true);
        }
        else
        {
            UncheckCheckbox(true, true);
        }
    }

    /// <summary>
    /// HandlePress.
    /// </summary>
    /// <returns><c>true</c>, if press was handled, <c>false</c> otherwise.</returns>
    protected override bool HandlePress()
    {
        // Returns false while the tracked finger or the left mouse button is still down, so the
        // press keeps being polled. Once it is released, the checkbox toggles only if the release
        // point hits the collider, and then true is returned. Also returns true straight away when
        // input is not accepted.
        if (IsAcceptingInput)
        {
            Vector3 pos = Vector3.zero;
            bool isTouching = true;

            // Check for click or touch
            if (Input.multiTouchEnabled)
            {
                bool isFound = false;

                for (int i = 0; i < Input.touchCount; i++)
                {
                    Touch touch = Input.GetTouch(i);
                    // Only the finger that started the press counts. An Ended or Canceled phase
                    // records that finger's last position but leaves isFound false, so it is
                    // treated as released.
                    if (touch.fingerId == fingerId)
                    {
                        pos = touch.position;
                        if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                            break;
                        isFound = true;
                    }
                }

                if (false == isFound)
                {
                    isTouching = false;
                }
            }
            else
            {
                if (!Input.GetMouseButton(0))
                {
                    isTouching = false;
                }

                pos = Input.mousePosition;
            }

            RaycastHit hit;
            bool isHit = ColliderHit(pos, out hit);
            // The hit test has already used the latest position. Still touching means the press is
            // not over yet.
            if (isTouching)
            {
                return false;
            }

            // Toggle the button if it was pressed
            if (isHit)
            {
                ToggleCheckbox();
            }
        }

        return true;
    }

    protected virtual void CheckCheckbox(bool isPlayingSound = true, bool isFiringEvent = true)
    {
        m_isChecked = true;

        if (true == isPlayingSound)
        {
            PlaySound(checkboxCheckedSound);
        }

        if (true == isFiringEvent)
        {
            if (null != OnCheckboxModifiedEvent)
            {
                OnCheckboxModifiedEvent(this);
            }
        }
    }

    protected virtual void UncheckCheckbox(bool isPlayingSound = true, bool isFiringEvent = true)
    {
        m_isChecked = false;

        if (true == isPlayingSound)
        {
            PlaySound(checkboxUncheckedSound);
        }

        if (true == isFiringEvent)
        {
            if (null != OnCheckboxModifiedEvent)
            {
                OnCheckboxModifiedEvent(this);
            }
        }
    }

    public bool IsEnabled { get { return m_isEnabled; } }

    public void SetCheckboxEnabled(bool isEnabled)
    {
        m_isEnabled = isEnabled;

        // Enabling restores input and always clears the checked state silently. Disabling leaves
        // m_isChecked as it was.
        if (true == isEnabled)
        {
            IsAcceptingInput = true;

            UncheckCheckbox(false, false);
        }
        else
        {
            CheckboxDisabled();
        }
    }

    protected virtual void CheckboxDisabled()
    {
        IsAcceptingInput = false;

        PressCanceled();
    }
    #endregion

    #region Protected Data
    [SerializeField]
    private AudioClip checkboxCheckedSound;
    [SerializeField]
    private AudioClip checkboxUncheckedSound;
    /// <summary>
    /// Set by SetCheckboxEnabled and reported by IsEnabled.
    /// </summary>
    private bool m_isEnabled = true;

    #endregion
    #region Private Data
    private object m_tag;
    /// <summary>
    /// Serialized, so the starting state comes from the Inspector. GameObjectCheckbox applies it to
    /// its visuals during setup.
    /// </summary>
    [SerializeField]
    private bool m_isChecked = false;
    #endregion
}
