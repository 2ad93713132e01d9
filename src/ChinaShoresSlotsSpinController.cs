/*
 * Overrides result display for the China Shores base-game spin controller and inherits everything
 * else from ChinaMysterySlotsSpinController. After a spin it re-enables the UI, runs bonus events
 * through the spin-complete handler, and ends autospin when the count runs out. It then shows
 * payline wins and either hands off to the second-screen free-spin bonus or starts the next
 * autospin.
 */
using UnityEngine;
using System.Collections;
using DorveRo.Analytics;

public class ChinaShoresSlotsSpinController : ChinaMysterySlotsSpinController
{
    protected override IEnumerator DisplaySpinResults(ISpinResult spinResult)
    {
        if (!SubView.SpinCompleteHandler.blockingBonusInProgress)
        {
            spinButton.SetButtonEnabled(true);

            if (!IsAutoSpinMode()) {
                popsicle.Unlock();
            }

            // This read happens before this spin's HandleBonusEvents runs, while the reads from
            // 721 onward see the value that call leaves.
            if (!SubView.SpinCompleteHandler.willEnterBonusGame)
            EventManager.OnUnlockView();

            if (spinResult.TotalPayout == 0)
            {
                if (!IsAutoSpinMode())
                {
                    SubView.LoopIdleMessages();
                }
            }
            else
            {
                popsicle.SetMessage("Win: " + Util.formatNumber(spinResult.TotalPayout));
            }
        }

        SetSpinning(false);

        yield return StartCoroutine(SubView.SpinCompleteHandler.HandleBonusEvents(spinResult));

        if (!SubView.SpinCompleteHandler.willEnterBonusGame)
        {
            // Autospin ends once an exit was requested or the count has reached zero, and skip is
            // disabled with it.
            if (willExitAutoSpinMode || remainingAutoSpinCount <= 0)
            {
                EndAutoSpins();
                (SubView as ChinaShoresSlotSubView).DisableSkip();
            }
        }

        EventManager.OnWagerComplete();
        if (spinResult.TotalPayout > 0)
        {
            if (IsAutoSpinMode() || SubView.SpinCompleteHandler.willEnterBonusGame)
            {
                (SubView as ChinaShoresSlotSubView).EnableSkip();

            }
            SubView.CalculateOffset(spinResult);
            ChinaShoresSlotSubView shss = SubView as ChinaShoresSlotSubView;
            yield return shss.coroutainer.StartCoroutine(shss.ShowAllPaylineWin(spinResult));

        }

        // The remaining steps run only while the subview's current controller is a
        // SlotsSpinController.
        if (SubView.CurrentSpinController is SlotsSpinController)
        {
            if (IsAutoSpinMode())
            {
                if (willExitAutoSpinMode || remainingAutoSpinCount <= 0)
                {
                    EndAutoSpins();
                    (SubView as ChinaShoresSlotSubView).DisableSkip();
                }
            }

            // notify subview this spin is complete - this enables going to other games for example
            // context switch if some event requires it
            SlotsEventManager.OnSpinComplete(false);

            yield return StartCoroutine(SpinResultHelper(spinResult));

            // The second-screen bonus starts only after the payline cycle for this result has
            // finished.
            if (SubView.SpinCompleteHandler.willEnterBonusGame)
            {
                (SubView.SpinCompleteHandler as ChinaShoresSpinCompleteHandler).TransitionToSecondScreenBonusGame();
            }

            // Autospin goes on only when no bonus is pending, and the button text is reset after
            // the next spin is started.
            if (IsAutoSpinMode()
                && !SubView.SpinCompleteHandler.willEnterBonusGame)
            {
                (SubView as ChinaShoresSlotSubView).DisableSkip();
                AutoSpin();

                // reset spin text
                spinButton.spinText.transform.localPosition = new Vector3(SPIN_BUTTON_VISIBLE_X + 130, 20, -2);
            }
        }


    }
}
