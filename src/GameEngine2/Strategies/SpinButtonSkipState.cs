/*
 * Shows a skip label on the spin button while a named component trigger is active.
 * CurrentTriggerName picks the trigger and falls back to DefaultTriggerName. Execute and SetAmount
 * do nothing unless that trigger fires. A button press restores the strategy's previous button
 * state, then dispatches a change-state event, "OnSkip" unless ChangeGameStateEventData is
 * replaced.
 */
using UnityEngine;
using static GameEngine2.GameEvents;

namespace GameEngine2.Strategies
{
  public class SpinButtonSkipState : SpinButtonState
  {
    protected string currentTriggerName;
    protected string changeGameStateEventData = "OnSkip";
    protected Vector3 skipTextPosition = new Vector3(-8f, 20f, -2f);
    protected string defaultTriggerName = "Win";

    #region Cameo event handlers
    protected bool SkipButtonEnabled()
    {
      return GE2GameManager.GetInstance().GameModel.ComponentModel.getTriggered(CurrentTriggerName);
    }
    #endregion

    public override string ChangeGameStateEventData
    {
      get { return changeGameStateEventData; }
      set { changeGameStateEventData = value; }
    }

    /// <summary>
    /// Overridden so the skip label uses its own position.
    /// </summary>
    public override Vector3 SpinTextPosition
    {
      get { return skipTextPosition; }
      set { skipTextPosition = value; }
    }

    public string DefaultTriggerName
    {
      get
      {
        return defaultTriggerName;
      }
      set
      {
        defaultTriggerName = value;
      } }

    public string CurrentTriggerName
    {
      get
      {
        // A null or empty name falls back to the default, so clearing the trigger name restores
        // "Win" unless the default is changed.
        return string.IsNullOrEmpty(currentTriggerName) ? DefaultTriggerName : currentTriggerName;
      }
      set
      {
        currentTriggerName = value;
      }
    }

    public override void Execute()
    {
      // When the trigger is not active, the button keeps whatever the previous state set up.
      if (!SkipButtonEnabled())
        return;

      SpinButtonStrategy.SpinButtonComponent.SetDefaultColor(ButtonColor);
      SpinButtonStrategy.SpinButtonComponent.SetButtonEnabledWithColor(false, ButtonColor);
      SpinButtonStrategy.SpinButtonComponent.SetSpinText(SpinText);
      SpinButtonStrategy.SpinButtonComponent.SetTypeText(string.Empty);
      SpinButtonStrategy.SpinButtonComponent.SetAmount(string.Empty);
      StartCoroutine(AddEffect());
      SpinButtonStrategy.Enable();
      SpinButtonStrategy.SpinButtonComponent.spinText.gameObject.transform.localPosition = skipTextPosition;
      SpinButtonStrategy.SpinButtonComponent.typeText.gameObject.transform.localPosition = typeTextPosition;
    }

    public override void SetAmount()
    {
      if (!SkipButtonEnabled())
        return;

      SpinButtonStrategy.SpinButtonComponent.SetTypeText(string.Empty);
      SpinButtonStrategy.SpinButtonComponent.SetSpinText(SpinText);
    }

    public override void HandleButtonPress()
    {
      base.HandleButtonPress();
      // The previous button state is restored before the change-state event is dispatched.
      SpinButtonStrategy.RestoreSpinButtonState();
      GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.CHANGE_STATE, ChangeGameStateEventData);
    }

    public void SetTriggerName(
      string[] stringParams)
    {
      // Null or empty parameters leave the current trigger unchanged.
      if (stringParams == null || stringParams.Length <= 0)
        return;
      CurrentTriggerName = stringParams[0];
    }

    public void ResetTriggerName()
    {
        CurrentTriggerName = DefaultTriggerName;
    }
  }
}
