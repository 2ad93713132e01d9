using UnityEngine;


public class ScalingToggleButton : ScalingButton
{
    public delegate void ToggleButtonHandlerDelegate(ScalingToggleButton button);

    /// <summary>
    /// Chooses which of the two gradient pairs Awake fills from the gradient found on the Fill
    /// object.
    /// </summary>
    private enum ScalingToggleButtonDefaultColorEnum
    {
        ActiveIsDefaultColors,
        InActiveIsDefaultColors,
        IgnoreDefaultColors
    }

    public event ToggleButtonHandlerDelegate ButtonToggledEvent;

    #region Public Properties
    public virtual bool IsButtonActive { get { return m_isButtonActive; } }

    public ColorUtils.ColorGradient ActiveGradientColors
    {
        get { return m_activeGradientColors; } 
        set{m_activeGradientColors = value;}
    }

    public ColorUtils.ColorGradient InActiveGradientColors
    {
        get { return m_inActiveGradientColors; }
        set { m_inActiveGradientColors = value; }
    }
    #endregion

    #region Protected Functions
    protected override void Awake()
    {
        base.Awake();

        // The fill colour follows the active state, so the grey-clearing on release is turned off.
        IsHandlingButtonUpColor = false;

        ColorUtils.ColorGradient defaultGradient = GetDefaultButtonFillGradientColors();

        switch (m_defaultColorUseEnum)
        {
            case ScalingToggleButtonDefaultColorEnum.ActiveIsDefaultColors:
                m_activeGradientColors.StartColor = defaultGradient.StartColor;
                m_activeGradientColors.EndColor = defaultGradient.EndColor;
            break;

            case ScalingToggleButtonDefaultColorEnum.InActiveIsDefaultColors:
                m_inActiveGradientColors.StartColor = defaultGradient.StartColor;
                m_inActiveGradientColors.EndColor = defaultGradient.EndColor;
            break;

            case ScalingToggleButtonDefaultColorEnum.IgnoreDefaultColors:
            break;
        }

        UpdateToggleButtonVisual();
    }

    protected override void ButtonUp(bool isPlayingSound = true, bool isFiringEvent = true)
    {
        base.ButtonUp(isPlayingSound, isFiringEvent);

        // While disabled, the grey tint is left in place instead of being overwritten by the state
        // colours.
        if (true == IsEnabled)
        {
            UpdateToggleButtonVisual();
        }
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
        // empty for derived objects to over ride
    }

    /// <summary>
    /// Passing false for isFiringToggleEvent lets callers set the starting state without notifying
    /// listeners.
    /// </summary>
    public void SetButtonActive(bool state, bool isFiringToggleEvent = true)
    {
        m_isButtonActive = state;

        OnButtonActiveChanged();

        UpdateToggleButtonVisual();

        if (isFiringToggleEvent)
        {
            if (ButtonToggledEvent != null)
            {
                ButtonToggledEvent(this);
            }
        }
    }

    private void UpdateToggleButtonVisual()
    {
        if (true == IsButtonActive)
        {
            SetButtonFillGradientColors(m_activeGradientColors.StartColor, m_activeGradientColors.EndColor);
        }
        else
        {
            SetButtonFillGradientColors(m_inActiveGradientColors.StartColor, m_inActiveGradientColors.EndColor);
        }
    }

    #endregion

    #region local Data
    [SerializeField]
    private bool m_isButtonActive; // mirror what is being changed in the visual so can flop between them

    [SerializeField]
    private ScalingToggleButtonDefaultColorEnum m_defaultColorUseEnum = ScalingToggleButtonDefaultColorEnum.IgnoreDefaultColors;
    [SerializeField]
    private ColorUtils.ColorGradient m_activeGradientColors = new ColorUtils.ColorGradient();
    [SerializeField]
    private ColorUtils.ColorGradient m_inActiveGradientColors = new ColorUtils.ColorGradient();
    #endregion
}
