namespace GameEngine2.Strategies
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Linq;
  using GameEngine2;
  using GameEngine2.ModelStrategies;
  using UnityEngine;

  /// <summary>
  /// Main view adapter strategy.
  /// </summary>
  public class MainViewAdapterStrategy : AMainViewAdapterStrategy
  {
    /// <summary>
    /// The line bets.
    /// </summary>
    protected List<MetaInfoUnlock> lineBets;

    /// <summary>
    /// The visible HUD items.
    /// </summary>
    protected List<String> visibleHUDItems = new List<String>() { "HEADERBAR", "BACKBUTTON", "MAINMENU", "CHIPS", "LOYALTY", "VIP", "ACCUMULATOR", "ADVENTURES" };

    /// <summary>
    /// The suppression queue drained.
    /// </summary>
    protected bool suppressionQueueDrained;

    /// <summary>
    /// The On Close call back
    /// </summary>
    public System.Action<bool> OnCloseCallback;

    /// <summary>
    /// Initializes a new instance of the <see cref="GameEngine2.Strategies.MainViewAdapterStrategy"/> class.
    /// </summary>
    public MainViewAdapterStrategy()
    {
    }

    /// <summary>
    /// Inits the.
    /// </summary>
    /// <returns>The init.</returns>
    public override IEnumerator Init()
    {
      // Throws if the current subview is not a GenericView, since the cast result is used without
      // a check.
      GenericView view = ViewManager.GetInstance().GetViewController().GetSubview() as GenericView;
      view.visibleHUDItems = this.visibleHUDItems;
      this.lineBets = GE2GameManager.GetInstance().GetLineBetUnlocks();

      // Hook up to the event
      EventManager.SuppressionQueueDrained += this.OnSuppressionQueueDrained;

      yield return null;
    }

    /// <summary>
    /// Raised when the suppression queue has been drained.
    /// </summary>
    protected void OnSuppressionQueueDrained()
    {
      this.suppressionQueueDrained = true;
    }

    /// <summary>
    /// Gets or sets the visible hud items.
    /// </summary>
    /// <value>The visible hud items.</value>
    public override string VisibleHUDItems
    {
      get
      {
        // The items are joined with commas so the getter round-trips with the setter.
        return string.Join(",", this.visibleHUDItems.ToArray());
      }

      set
      {
        // Splits on commas with no trimming, so "CHIPS, VIP" yields " VIP" with a leading space. A
        // null value throws.
        this.visibleHUDItems = value.Split(',').ToList();
      }
    }

    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    public void OnDestroy()
    {
      // Unhook the event
      EventManager.SuppressionQueueDrained -= this.OnSuppressionQueueDrained;
    }

    /// <summary>
    /// Spends the credits.
    /// </summary>
    /// <returns>The credits.</returns>
    /// <param name="stringParams">String parameters.</param>
    public override IEnumerator SpendCredits(string[] stringParams)
    {
      // The amount of credits is retrieved from the PlayerPrefs key "LastBet" -> bet line index * the cost to play
      // On success the state changes to the 1st string in the array passed in,
      // otherwise it changes to the 2nd string
      TopNavController.instance.UpdateTopNav();
      string ValidState = string.Empty;
      string InValidState = string.Empty;

      // A missing success or failure state is logged but the spend still goes ahead; with an empty
      // state no state change is dispatched.
      if (stringParams.Length > 0)
      {
        ValidState = stringParams[0];
      }
      else
      {
        PSLog.LogError("You have not supplied a state for MainViewAdapterStrategy:SpendCredits to Move to on success", true, false);
      }

      if (stringParams.Length > 1)
      {
        InValidState = stringParams[1];
      }
      else
      {
        PSLog.LogError("You have not supplied a state for MainViewAdapterStrategy:SpendCredits to Move to on failure", true, false);
      }

      int lastBetIndex = PlayerPrefs.GetInt("LastBet", 0);
      long lastLineBet = GE2GameManager.GetInstance().getBetAtIndex(lastBetIndex);
      int baseBet = WagerController.GetCostToPlay();
            
      // Same wager rule as analytics: line bet at the saved index times the cost to play, e.g. 500
      // times 40 is 20000.
      long bet = lastLineBet * baseBet;
      
      // A negative lowest affordable index means no lower bet can be afforded, so the reduce-bet
      // option is turned off.
      bool canReduceBet = WagerController.GetLowestAffordableIndex() >= 0;

      if (PlayerProgressManager.GetInstance().SpendCredits(
                  ref OnCloseCallback, 
                  bet, 
                  canReduceBet, 
                  () => 
                  {
                      // Runs when the player picks a lower bet instead of buying chips; the wager
                      // is reduced for insufficient chips.
                      GE2GameManager.GetInstance().Events.DispatchEvent(
                        GameEvents.CoreEvents.CHANGE_WAGER, 
                        WagerController.eWagerType.eBetCurrentMax
                        );
                  },
                  false,
                  true,
                  true,
                  true
        ))
      {
        if (ValidState != string.Empty)
        {
          GE2GameManager.GetInstance().Events.DispatchEvent(GameEvents.CoreEvents.CHANGE_STATE, ValidState);
        }
      }
      else
      {
        if (InValidState != string.Empty)
        {
          GE2GameManager.GetInstance().Events.DispatchEvent(GameEvents.CoreEvents.CHANGE_STATE, InValidState);
        }
      }

      yield return null;
    }

    /// <summary>
    /// Triggers the inform of balances event.
    /// </summary>
    public override IEnumerator TriggerInformOfBalancesEvent()
    {
      CommonModelStrategy commonModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<CommonModelStrategy>(string.Empty, string.Empty, true);
      if (commonModel != null && commonModel.Common != null)
      {
        TriggerCommonDtoEvents.BalancesUpdate(commonModel.Common);

        // Once back from the slot game and levelup popping the balances back isn't enough to get the Vip
        // View to update because it is in a sub-state.. send this event off and all the vip subviews will update
        EventManager.OnUpdateVipDisplay();
      }

      yield return null;
    }

    /// <summary>
    /// Updates the main view HUD items.
    /// </summary>
    public override IEnumerator UpdateMainViewHUDItems()
    {
      CommonModelStrategy commonModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<CommonModelStrategy>(string.Empty, string.Empty, true);
      if (commonModel != null && commonModel.Common != null)
      {
        TriggerCommonDtoEvents.BalancesUpdate(commonModel.Common);
      }

      yield return null;
    }

    /// <summary>
    /// Triggers the level up event.
    /// </summary>
    public override IEnumerator TriggerLevelUpEvent()
    {
      // determine levelups (which trigger balances updates)
      CommonModelStrategy commonModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<CommonModelStrategy>(string.Empty, string.Empty, true);
      if (commonModel != null && commonModel.Common != null)
      {
        TriggerCommonDtoEvents.UnlocksUpdate(commonModel.Common);
        TriggerCommonDtoEvents.LevelUpdate(commonModel.Common);
      }

      yield return null;
    }

    /// <summary>
    /// Triggers the new betline flow.
    /// </summary>
    /// <returns>The new betline flow.</returns>
    public IEnumerator TriggerNewBetlineFlow()
    {
      CommonModelStrategy commonModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<CommonModelStrategy>(string.Empty, string.Empty, true);

      // Check to see if this is a new betline unlock   
      if (commonModel != null && commonModel.Common != null && commonModel.Common.LevelUpEvent != null && GE2GameManager.GetInstance().IsLineBetUnlockedAtLevel(commonModel.Common.LevelUpEvent.Level) == true)
      {
        FreeSpinStateModelStrategy FreeSpinModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<FreeSpinStateModelStrategy>(string.Empty, string.Empty, true);

        // If we have free spins, don't start the new betline flow yet, it'll happen after the free spins are over.
        if (FreeSpinModel != null && FreeSpinModel.returnedFreeSpins.HasValue == true)
        {
          yield break;
        }

        if (GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<int>("FreeSpinsTotal", 0) > 0)
        {
          yield break;
        }

        // The short waits space out closing the popup, cancelling auto spin and adjusting the
        // wager so each can take effect in order.
        yield return new WaitForSeconds(0.15f);

        // Close any popup that is open and for sure cancel auto spin
        GE2GameManager.GetInstance().Events.DispatchEvent(GameEvents.CoreEvents.CLOSE_POPUP_MENU, null);
        GE2GameManager.GetInstance().Events.DispatchEvent(GameEvents.CoreEvents.CANCEL_AUTOSPIN, null);
        // The remaining count is zeroed as well as cancelling, so no queued auto spin starts after
        // the popup closes.
        GE2GameManager.GetInstance().GameModel.writableModel.SetTypedElement<int>("AutoSpinsRemaining", 0);

        yield return new WaitForSeconds(0.25f);

        GE2GameManager.GetInstance().Events.DispatchEvent(GameEvents.CoreEvents.ADJUST_WAGER, null);
      }  
    }

    /// <summary>
    /// Triggers the challenge events.
    /// </summary>
    public override IEnumerator TriggerChallengeEvents()
    {
      yield return null;
    }

    /// <summary>
    /// Triggers the meta events.
    /// </summary>
    public override IEnumerator TriggerMetaEvents()
    {
      CommonModelStrategy commonModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<CommonModelStrategy>(string.Empty, string.Empty, true);
      if (commonModel != null && commonModel.Common != null)
      {
        TriggerCommonDtoEvents.TriggerMetaEvents(commonModel.Common);
      }

      yield return null;
    }

    /// <summary>
    /// Locks the hud.
    /// </summary>
    /// <returns>The hud.</returns>
    public override IEnumerator LockHud()
    {
      EventManager.OnLockView(true);

      yield return null;
    }

    /// <summary>
    /// Unlocks the hud.
    /// </summary>
    /// <returns>The hud.</returns>
    public override IEnumerator UnlockHud()
    {
      EventManager.OnUnlockView();

      yield return null;
    }

    /// <summary>
    /// Hides the pop up menu.
    /// </summary>
    public override void HidePopUpMenu()
    {
      PopupMenuManager.GetInstance().HidePopupMenu();
    }

    /// <summary>
    /// Shows the pop up menu.
    /// </summary>
    public override void ShowPopUpMenu()
    {
      PopupMenuManager.GetInstance().ShowPopupMenu();
    }

    /// <summary>
    /// Ensures that all of the queued popups have finished before continuing.
    /// </summary>
    /// <returns>The suppression queue.</returns>
    public override IEnumerator DrainSuppressionQueue()
    {
      // If we don't have anything queued, the empty event won't be triggered.  For
      // those cases short-circuit and bail out early.
      this.suppressionQueueDrained = !GlobalEventManager.GetInstance().SupressedEventsPending();

      // Turn off any popup suppression automatically, NoLevelUp should only suppress through the gambling
      EventManager.OnSuppressPopup(false);

      // Polls once per frame until the drained event arrives; if it never arrives, this coroutine
      // never ends.
      while (this.suppressionQueueDrained == false)
      {
        yield return null;
      }
    }

    /// <summary>
    /// Suppresses the popups.
    /// </summary>
    public void SuppressPopups()
    {
      EventManager.OnSuppressPopup(true);
    }

    public void HideMetaMeters()
    {
      EventManager.OnHideMetaMeters();
    }

    public void ShowMetaMeters()
    {
      EventManager.OnShowMetaMeters();
    }
  }
}
