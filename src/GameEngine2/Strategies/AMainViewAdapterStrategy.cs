namespace GameEngine2.Strategies
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using GameEngine2;

  /// <summary>
  /// A main view adapter strategy.
  /// </summary>
  public abstract class AMainViewAdapterStrategy : AViewStrategy
  {
    /// <summary>
    /// Gets or sets the visible hud items.
    /// </summary>
    /// <value>The visible hud items.</value>
    public virtual string VisibleHUDItems
    {
      // Holds the HUD item names as a single string; the concrete strategy decides how it is
      // split.
      get;
      set;
    }

    /// <summary>
    /// Init this instance.
    /// </summary>
    public abstract IEnumerator Init();

    /// <summary>
    /// Spends the credits.
    /// </summary>
    /// <returns>The credits.</returns>
    /// <param name="stringParams">String parameters.</param>
    public abstract IEnumerator SpendCredits(string[] stringParams);

    /// <summary>
    /// Triggers the inform of balances event.
    /// </summary>
    public abstract IEnumerator TriggerInformOfBalancesEvent();

    /// <summary>
    /// Updates the main view HUD items.
    /// </summary>
    public abstract IEnumerator UpdateMainViewHUDItems();

    /// <summary>
    /// Triggers the level up event.
    /// </summary>
    public abstract IEnumerator TriggerLevelUpEvent();

    /// <summary>
    /// Triggers the challenge events.
    /// </summary>
    public abstract IEnumerator TriggerChallengeEvents();

    /// <summary>
    /// Triggers the meta events.
    /// </summary>
    public abstract IEnumerator TriggerMetaEvents();

    /// <summary>
    /// Locks the hud.
    /// </summary>
    public abstract IEnumerator LockHud();

    /// <summary>
    /// Unlocks the hud.
    /// </summary>
    public abstract IEnumerator UnlockHud();

    /// <summary>
    /// Hides the pop up menu.
    /// </summary>
    public abstract void HidePopUpMenu();

    /// <summary>
    /// Shows the pop up menu.
    /// </summary>
    public abstract void ShowPopUpMenu();

    /// <summary>
    /// Drains the suppression queue.
    /// </summary>
    /// <returns>The suppression queue.</returns>
    public abstract IEnumerator DrainSuppressionQueue();
  }
}
