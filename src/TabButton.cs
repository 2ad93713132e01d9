using UnityEngine;


public class TabButton : ToggleButton
{
    #region Protected Functions
    /// <summary>
    /// An active tab is disabled so pressing it again cannot switch it off; an inactive tab accepts
    /// input again.
    /// </summary>
    protected override void OnButtonActiveChanged()
    {
        base.OnButtonActiveChanged();

        if (true == IsButtonActive)
        {
            SetButtonEnabled(false);
        }
        else
        {
            SetButtonEnabled(true);
        }
    }

    /// <summary>
    /// ButtonPressed.
    /// </summary>
    /// <param name="isPlayingSound">If set to <c>true</c> is playing sound.</param>
    /// <param name="isFiringEvent">If set to <c>true</c> is firing event.</param>
    protected override void ButtonPressed(bool isPlayingSound = true, bool isFiringEvent = true)
    {
        // The enable state is applied again after the base press, which has already toggled the
        // state and fired the event.
        base.ButtonPressed(isPlayingSound, isFiringEvent);

        if (true == IsButtonActive)
        {
            SetButtonEnabled(false);
        }
        else
        {
            SetButtonEnabled(true);
        }
    }
    #endregion
}
