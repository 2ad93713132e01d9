/*
 * Drives the spin button during free spins, keeping the counts in the shared writable model.
 * FreeSpinsProcessed goes up by one in DecrementAmount. FreeSpinsRemaining is recomputed as
 * FreeSpinsTotal minus processed in both SetAmount and DecrementAmount. SetAmountText shows the
 * remaining count, or a two-line final-spin label once none remain. Spin adds the round payout to
 * FreeSpinTotalWinAmount. It then moves the game on, and when no spins remain it also clears the
 * counters.
 */
using static GameEngine2.GameEvents;
using GameEngine2.ModelStrategies;
using UnityEngine;

namespace GameEngine2.Strategies
{
  public class SpinButtonFreeSpinState : SpinButtonState
  {
    protected string finalSpinLine1Text = "LAST\nFREE";
    protected string finalSpinLine2Text = "SPIN";
    protected Vector3 finalSpinLine1Position = new Vector3(-8f, -60f, -2f);
    protected Vector3 finalSpinLine2Position = new Vector3(-8f, 16f, -2f);

    public override void Init(ASpinButtonStrategy spinButtonStrategy)
    {
      base.Init(spinButtonStrategy);
      // Processed starts at zero on Init, so the first remaining count equals FreeSpinsTotal.
      SetFreeSpinsProcessed(0);
    }

    protected bool EvaluateRetriggerComponent()
    {
      return GE2GameManager.GetInstance().GameModel.ComponentModel.getTriggered("FreeSpinState");
    }

    protected void UpdateTotalWinAmount()
    {
      WritableModel writableModel = GE2GameManager.GetInstance().GameModel.writableModel;
      writableModel.SetTypedElement(
        "FreeSpinTotalWinAmount",
        writableModel.GetTypedElement<long>("FreeSpinTotalWinAmount") + writableModel.GetTypedElement<long>("TotalPayout"));
    }

    protected void SetAmountText()
    {
      int freeSpinsRemaining = GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<int>("FreeSpinsRemaining");
      
      // Any remaining count above zero is shown as a number; zero or a negative value switches to
      // the final-spin label with an empty amount.
      if (freeSpinsRemaining > 0)
      {
        SpinButtonStrategy.SpinButtonComponent.SetTypeText(TypeText);
        SpinButtonStrategy.SpinButtonComponent.SetSpinText(SpinText);
        SpinButtonStrategy.SpinButtonComponent.SetAmount(freeSpinsRemaining);
        SpinButtonStrategy.SpinButtonComponent.spinText.gameObject.transform.localPosition = SpinTextPosition;
        SpinButtonStrategy.SpinButtonComponent.typeText.gameObject.transform.localPosition = TypeTextPosition;
      }
      else
      {
        SpinButtonStrategy.SpinButtonComponent.SetTypeText(FinalSpinLine1Text);
        SpinButtonStrategy.SpinButtonComponent.SetSpinText(FinalSpinLine2Text);
        SpinButtonStrategy.SpinButtonComponent.SetAmount(string.Empty);
        SpinButtonStrategy.SpinButtonComponent.spinText.gameObject.transform.localPosition = FinalSpinLine1Position;
        SpinButtonStrategy.SpinButtonComponent.typeText.gameObject.transform.localPosition = FinalSpinLine2Position;
      }
    }

    protected void SetFreeSpinsProcessed(int n)
    {
      GE2GameManager.GetInstance().GameModel.writableModel.SetTypedElement("FreeSpinsProcessed", n);
    }

    protected int GetFreeSpinsProcessed()
    {
      return GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<int>("FreeSpinsProcessed");
    }

    public string FinalSpinLine1Text
    {
      get
      {
        return finalSpinLine1Text;
      }
      set
      {
        finalSpinLine1Text = value;
      }
    }

    public string FinalSpinLine2Text
    {
      get
      {
        return finalSpinLine2Text;
      }
      set
      {
        finalSpinLine2Text = value;
      }
    }

    public Vector3 FinalSpinLine1Position
    {
      get
      {
        return finalSpinLine1Position;
      }
      set
      {
        finalSpinLine1Position = value;
      }
    }

    public Vector3 FinalSpinLine2Position
    {
      get
      {
        return finalSpinLine2Position;
      }
      set
      {
        finalSpinLine2Position = value;
      }
    }

    public override void Execute()
    {
      SpinButtonStrategy.SpinButtonComponent.SetDefaultColor(ButtonColor);

      // With ExplicitSetAmount set, only the label is refreshed from the stored FreeSpinsRemaining
      // without recomputing it or disabling the button.
      if (!ExplicitSetAmount)
        SetAmount();
      else
        SetAmountText();

      StartCoroutine(AddEffect());
      // -1 is Unity's SleepTimeout.NeverSleep, so the screen stays awake while free spins play.
      Screen.sleepTimeout = -1;
    }

    public override void SetAmount()
    {
      // The button is disabled while free spins run on their own.
      SpinButtonStrategy.SpinButtonComponent.SetButtonEnabledWithColor(false, ButtonColor);

      GE2GameManager.GetInstance().GameModel.writableModel.SetTypedElement(
        "FreeSpinsRemaining",
        GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<int>("FreeSpinsTotal") -
        GetFreeSpinsProcessed());

      SetAmountText();
    }

    public override void DecrementAmount()
    {
      // For example, total 10 with 3 processed becomes 4 processed and 6 remaining.
      SetFreeSpinsProcessed(GetFreeSpinsProcessed() + 1);

      GE2GameManager.GetInstance().GameModel.writableModel.SetTypedElement(
        "FreeSpinsRemaining",
        GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<int>("FreeSpinsTotal") -
        GetFreeSpinsProcessed());

      SetAmountText();
    }

    public override void Spin()
    {
      // The payout is added before the end-of-round check, so the last free spin's payout is
      // included in the total.
      UpdateTotalWinAmount();

      // Only an exact zero ends the round; both counters are reset so the next award starts from
      // zero.
      if (GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<int>("FreeSpinsRemaining") == 0)
      {
        SetFreeSpinsProcessed(0);
        GE2GameManager.GetInstance().GameModel.writableModel.SetTypedElement("FreeSpinsTotal", 0);
        ChangeGameStateEventData = "OnFreeSpinComplete";
      }
      else
        ChangeGameStateEventData = "OnOutcomeReceivedComplete";

      GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.CHANGE_STATE, ChangeGameStateEventData);
    }
  }
}
