/*
 * Shows one of three child objects for a checkbox's checked, unchecked and disabled states.
 * References left unassigned are looked up by child name during setup. Each state-change override
 * calls the base method first, so IsChecked already holds the new value before the visuals are
 * switched.
 */
using UnityEngine;


public class GameObjectCheckbox : CheckboxBase
{
    #region Protected Functions
    protected override void SetupDerivedCheckbox()
    {
        base.SetupDerivedCheckbox();

        // Inspector assignments win; only empty slots are filled from children named checked,
        // unchecked and disabled.
        if ( null == m_checkboxCheckedVisual )
        {
            m_checkboxCheckedVisual = GameObjectUtils.GetChildGameObjectByName(gameObject, "checked");
        }

        if (null == m_checkboxUncheckedVisual)
        {
            m_checkboxUncheckedVisual = GameObjectUtils.GetChildGameObjectByName(gameObject, "unchecked");
        }

        if (null == m_checkboxDisabledVisual)
        {
            m_checkboxDisabledVisual = GameObjectUtils.GetChildGameObjectByName(gameObject, "disabled");
        }

        // The disabled visual is optional. Without both the checked and unchecked visuals, setup
        // stops here and the starting state is never applied to the visuals.
        if( (null == m_checkboxCheckedVisual) || (null == m_checkboxUncheckedVisual))
        {
            PSLog.LogError(this, "Checkbox named \"" + name + "\" is lacking a check or unchecked state and isn't going to function correctly!");
            return;
        }

        // Applies the serialized state with no sound or event, which also hides the disabled
        // visual.
        if (true == IsChecked)
        {
            CheckCheckbox(false, false);
        }
        else
        {
            UncheckCheckbox(false, false);
        }
    }

    protected override void CheckCheckbox(bool isPlayingSound = true, bool isFiringEvent = true)
    {
        base.CheckCheckbox(isPlayingSound, isFiringEvent);

        // Both visuals read IsChecked, so when both exist exactly one of the pair is shown.
        if (null != m_checkboxCheckedVisual)
        {
            m_checkboxCheckedVisual.SetActive(IsChecked);
        }

        if (null != m_checkboxUncheckedVisual)
        {
            m_checkboxUncheckedVisual.SetActive(!IsChecked);
        }

        if (null != m_checkboxDisabledVisual)
        {
            // Any state change hides the disabled visual, so re-enabling through
            // SetCheckboxEnabled, which unchecks, brings back the unchecked look.
            m_checkboxDisabledVisual.SetActive(false);
        }
    }

    protected override void UncheckCheckbox(bool isPlayingSound = true, bool isFiringEvent = true)
    {
        base.UncheckCheckbox(isPlayingSound, isFiringEvent);

        if (null != m_checkboxUncheckedVisual)
        {
            m_checkboxUncheckedVisual.SetActive(!IsChecked);
        }

        if (null != m_checkboxCheckedVisual)
        {
            m_checkboxCheckedVisual.SetActive(IsChecked);
        }

        if (null != m_checkboxDisabledVisual)
        {
            m_checkboxDisabledVisual.SetActive(false);
        }
    }

    protected override void CheckboxDisabled()
    {
        base.CheckboxDisabled();

        // Being disabled hides both normal visuals whatever IsChecked holds, and IsChecked itself
        // is left unchanged.
        if (null != m_checkboxDisabledVisual)
        {
            m_checkboxDisabledVisual.SetActive(true);
        }

        if (null != m_checkboxCheckedVisual)
        {
            m_checkboxCheckedVisual.SetActive(false);
        }

        if (null != m_checkboxUncheckedVisual)
        {
            m_checkboxUncheckedVisual.SetActive(false);
        }
    }
    #endregion

    #region Protected Data
    [SerializeField]
    protected GameObject m_checkboxCheckedVisual = null;
    [SerializeField]
    protected GameObject m_checkboxUncheckedVisual = null;
    [SerializeField]
    protected GameObject m_checkboxDisabledVisual = null;
    #endregion
}
