using UnityEngine;


/// <summary>
/// Toggle button that shows either an "active" or an "inactive" child container, each holding its
/// own up, down and disabled visuals.
/// </summary>
public class ToggleButton : GameObjectButton
{
    public delegate void ToggleButtonHandlerDelegate(ToggleButton button);

    public event ToggleButtonHandlerDelegate ButtonToggledEvent;
    #region Public Properties
    public virtual bool IsButtonActive { get { return m_isButtonActive; } }
    #endregion

    #region Protected Functions
    protected override void SetupDerivedButton()
    {
        // Containers assigned in the Inspector are kept; the visual states are looked up in
        // whichever container is used.
        if (null == m_inactiveContainer)
        {
            m_inactiveContainer = GameObjectUtils.GetChildGameObjectByName(gameObject, "inactive");
        }
        m_inactiveVisualStates = new GameObjectButtonVisualStatesStruct(GameObjectUtils.GetChildGameObjectByName(m_inactiveContainer, "up"), GameObjectUtils.GetChildGameObjectByName(m_inactiveContainer, "down"), GameObjectUtils.GetChildGameObjectByName(m_inactiveContainer, "disabled"));
        if ((null == m_inactiveVisualStates.UpVisual) && (null == m_inactiveVisualStates.DownVisual))
        {
            PSLog.LogError(this, "Button \"" + name + "\" is lacking both a down and up state for inactive state and isn't going to function correctly!");
            // Returning here skips base.SetupDerivedButton, so the button is left without any
            // visuals.
            return;
        }

        if (null == m_activeContainer)
        {
            m_activeContainer = GameObjectUtils.GetChildGameObjectByName(gameObject, "active");
        }
        m_activeVisualStates = new GameObjectButtonVisualStatesStruct(GameObjectUtils.GetChildGameObjectByName(m_activeContainer, "up"), GameObjectUtils.GetChildGameObjectByName(m_activeContainer, "down"), GameObjectUtils.GetChildGameObjectByName(m_activeContainer, "disabled"));
        if ((null == m_activeVisualStates.UpVisual) && (null == m_activeVisualStates.DownVisual))
        {
            PSLog.LogError(this, "Button named \"" + name + "\" is lacking both a down and up state for active state and isn't going to function correctly!");
            return;
        }

        if ((null == m_inactiveContainer) || (null == m_activeContainer))
        {
            PSLog.LogError(this, "Button named \"" + name + "\" is lacking active or inactive state and isn't going to function correctly!");
            return;
        }

        // ToggleVisual has to run before the base setup, so the base picks up the visuals of the
        // current state.
        ToggleVisual();

        base.SetupDerivedButton();
    }

    /// <summary>
    /// ButtonPressed.
    /// </summary>
    /// <param name="isPlayingSound">If set to <c>true</c> is playing sound.</param>
    /// <param name="isFiringEvent">If set to <c>true</c> is firing event.</param>
    protected override void ButtonPressed(bool isPlayingSound = true, bool isFiringEvent = true)
    {
        // active state is drive in visual separate to logic so we can turn it another way later.  ALso so we can set the button up differently and not trigger the event
        SetButtonActive(!m_isButtonActive);

        // and do the normal button press system work
        base.ButtonPressed(isPlayingSound, isFiringEvent);
    }

    protected virtual void OnButtonActiveChanged()
    {
        //empty for derived objects to over ride
    }

    public void SetButtonActive(bool state, bool isFiringToggleEvent = true)
    {
        m_isButtonActive = state;

        OnButtonActiveChanged();

        if (isFiringToggleEvent)
        {
            if (ButtonToggledEvent != null)
            {
                ButtonToggledEvent(this);
            }
        }

        // Listeners are told first and the visuals switch afterwards, so a handler still sees the
        // previous container on screen.
        ToggleVisual();
    }

    private void ToggleVisual()
    {
        if (true == IsButtonActive)
        {
            // The new container is switched on before the old one is switched off, so there is no
            // frame where neither shows.
            m_activeContainer.SetActive(true);
            m_buttonUpVisual = m_activeVisualStates.UpVisual;
            m_buttonDownVisual = m_activeVisualStates.DownVisual;
            m_buttonDisabledVisual = m_activeVisualStates.DisabledVisual;
            m_inactiveContainer.SetActive(false);
        }
        else
        {
            m_inactiveContainer.SetActive(true);
            m_buttonUpVisual = m_inactiveVisualStates.UpVisual;
            m_buttonDownVisual = m_inactiveVisualStates.DownVisual;
            m_buttonDisabledVisual = m_inactiveVisualStates.DisabledVisual;
            m_activeContainer.SetActive(false);
        }
    }

    #endregion

    private struct GameObjectButtonVisualStatesStruct
    {
        public GameObject UpVisual;
        public GameObject DownVisual ;
        public GameObject DisabledVisual;

        public GameObjectButtonVisualStatesStruct(GameObject upVisual, GameObject downVisual, GameObject disableVisual)
        {
            UpVisual = upVisual;
            DownVisual = downVisual;
            DisabledVisual = disableVisual;
        }
    }

    #region local Data
    [SerializeField]
    private bool m_isButtonActive; // mirror what is being changed in the visual so can flop between them

    [SerializeField]
    private GameObject m_inactiveContainer = null;
    private GameObjectButtonVisualStatesStruct m_inactiveVisualStates;
    [SerializeField]
    private GameObject m_activeContainer = null;
    private GameObjectButtonVisualStatesStruct m_activeVisualStates;
    #endregion
}
