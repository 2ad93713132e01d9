/*
 * Shows the result of a Lion Festival base-game spin. It unlocks the button, popsicle and view
 * unless a bonus blocks it, runs bonus events, and ends auto-spin when it is due. It then shows
 * every winning line. If the base controller is still current after that, it signals completion
 * and cycles paylines, then either moves into the free-spin bonus or starts the next auto spin.
 */
using UnityEngine;
using System.Collections;
using DorveRo.Analytics;

public class LionFestivalSlotsSpinController : ChinaMysterySlotsSpinController {

  protected override IEnumerator DisplaySpinResults(ISpinResult spinResult) {
    if (!SubView.SpinCompleteHandler.blockingBonusInProgress) {
      spinButton.SetButtonEnabled(true);

      if (!IsAutoSpinMode())
        popsicle.Unlock();

      // The view stays locked when a bonus game is about to start.
      if (!SubView.SpinCompleteHandler.willEnterBonusGame)
        EventManager.OnUnlockView();

      if (spinResult.TotalPayout == 0) {
        if (!IsAutoSpinMode()) {
          SubView.LoopIdleMessages();
        }
      } else {
        popsicle.SetMessage("Win: "+Util.formatNumber(spinResult.TotalPayout));
      }
    }
    
    SetSpinning(false);  

    yield return StartCoroutine(SubView.SpinCompleteHandler.HandleBonusEvents(spinResult));

    if (!SubView.SpinCompleteHandler.willEnterBonusGame) {
      if (willExitAutoSpinMode || remainingAutoSpinCount <= 0) {
        EndAutoSpins();
        ((LionFestivalSlotsSubView)SubView).DisableSkip();
      }
    }

    EventManager.OnWagerComplete();

    if (spinResult.TotalPayout > 0) {
      if (IsAutoSpinMode() || SubView.SpinCompleteHandler.willEnterBonusGame) {
        ((LionFestivalSlotsSubView)SubView).EnableSkip();
      }

      SubView.CalculateOffset(spinResult);
      
      LionFestivalSlotsSubView subView = (LionFestivalSlotsSubView)SubView;
      yield return subView.coroutainer.StartCoroutine(subView.ShowAllPaylineWin(spinResult));
    }  

    // Bonus handling may have switched the current controller, so the rest runs only while the
    // base controller is still in charge.
    if (SubView.CurrentSpinController is SlotsSpinController) {
      if (IsAutoSpinMode()) {
        if (willExitAutoSpinMode || remainingAutoSpinCount <= 0) {
          EndAutoSpins();
          ((LionFestivalSlotsSubView)SubView).DisableSkip();
        }
      }

      SlotsEventManager.OnSpinComplete(false);
      yield return StartCoroutine(SpinResultHelper(spinResult));

      // The move into free spins waits until the payline cycle for this result has finished.
      if (SubView.SpinCompleteHandler.willEnterBonusGame) {
        ((LionFestivalSpinCompleteHandler)SubView.SpinCompleteHandler).TransitionToSecondScreenBonusGame();
      }

      if (IsAutoSpinMode() && !SubView.SpinCompleteHandler.willEnterBonusGame) {
        ((LionFestivalSlotsSubView)SubView).DisableSkip();
        AutoSpin();
        spinButton.spinText.transform.localPosition = new Vector3(-8f, 20f, -2f);
      }
    }
  }  
}
