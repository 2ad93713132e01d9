/*
 * Animates a count-up of newly awarded free spins on the spin button, layered on the skip
 * behaviour it inherits. IncrementFreeSpinsUsingModelName reads the free-spin counters from the
 * writable model and each named model's returnedFreeSpins, and GetIncrementValues turns them into
 * a start and end count. Increment then runs as a coroutine that waits once, then plays a sound
 * and shows each number in turn. A button press stops any running count-up and runs the inherited
 * skip handling. Unless that has been switched off, the press then resets the amount and, when the
 * strategy is now in a free spin state, jumps straight to the stored targetAmount.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static GameEngine2.GameEvents;
using GameEngine2.ModelStrategies;
using UnityEngine;

namespace GameEngine2.Strategies
{
  public class SpinButtonFreeSpinSkipState : SpinButtonSkipState
  {
    protected float startIncrementDelay = 2.0f;
    protected float incrementDelay = 0.12f;
    protected string incrementSoundName = "FreeGameCountUp";
    protected float incrementSoundVolume = 0.25f;
    /// <summary>
    /// Built by CreateIncrementSoundEventData and dispatched on every step of the count-up; the
    /// sound name and volume setters rebuild it, so later steps pick up the change.
    /// </summary>
    protected SoundEventData incrementSoundData;
    protected Coroutine incrementCoroutine;
    /// <summary>
    /// End value of the pending count-up; null when no count-up is pending, which stops
    /// HandleButtonPress from forcing the final number.
    /// </summary>
    protected int? targetAmount;
    protected string freeSpinTypeText = "FREE";
    protected string freeSpinSpinText = "SPIN";
    /// <summary>
    /// Set through DisableSetAmountOnButtonPress; when true, a button press only stops the count-up
    /// and skips.
    /// </summary>
    protected bool setAmountOnButtonPressDisabled;

    public override void Init(ASpinButtonStrategy spinButtonStrategy)
    {
      base.Init(spinButtonStrategy);
      CreateIncrementSoundEventData();
    }

    #region Cameo event handlers
    protected void CreateIncrementSoundEventData()
    {
      incrementSoundData = new SoundEventData();
      incrementSoundData.Handler = SoundEventData.SoundEventHandler.PlaySoundEffect;
      incrementSoundData.Volume = IncrementSoundVolume;
      incrementSoundData.SoundName = IncrementSoundName;
    }

    /// <summary>
    /// Waits StartIncrementDelay once, then shows every value from start to end inclusive, so 7..12
    /// takes six steps of IncrementDelay, each with one sound.
    /// </summary>
    protected IEnumerator Increment(
      int start,
      int end)
    {
      yield return new WaitForSeconds(StartIncrementDelay);

      for (int n = start; n <= end; n++)
      {
        GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.SOUND_EVENT, incrementSoundData);
        SetAmountText(n);
        yield return new WaitForSeconds(IncrementDelay);
      }
    }

    protected void SetAmountText(
      int n)
    {
      SpinButtonStrategy.SpinButtonComponent.SetTypeText(FreeSpinTypeText);
      SpinButtonStrategy.SpinButtonComponent.SetSpinText(FreeSpinSpinText);
      SpinButtonStrategy.SpinButtonComponent.SetAmount(n);
    }

    /// <summary>
    /// The count shown before this award is the total minus spins already processed minus this and
    /// all later awards. For example, with total 20, processed 5, current award 5 and later awards
    /// 3, start is 20 - 5 - 8 = 7 and end is 7 + 5 = 12.
    /// </summary>
    protected void GetIncrementValues(
      string currentModelName,
      List<string> unprocessedModelNames,
      out int start,
      out int end)
    {
      int freeSpinsTotal = 
        GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<int>("FreeSpinsTotal");
      int freeSpinsProcessed = 
        GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<int>("FreeSpinsProcessed");
      FreeSpinStateModelStrategy currentModel = 
        GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<FreeSpinStateModelStrategy>(currentModelName);
      int returnedSpins;
      // A name with no matching model, or a model whose returnedFreeSpins is null, counts as an
      // award of zero.
      if (currentModel == null)
      {
        returnedSpins = 0;
      }
      else
      {
        int? returnedFreeSpins = currentModel.returnedFreeSpins;
        returnedSpins = returnedFreeSpins.HasValue ? returnedFreeSpins.GetValueOrDefault() : 0;
      }
      int currentAward = returnedSpins;
      // Later models are subtracted as well because their spins are already in FreeSpinsTotal but
      // must not appear until their own count-up.
      int laterAwards = unprocessedModelNames.Select(x =>
      {
        FreeSpinStateModelStrategy model = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<FreeSpinStateModelStrategy>(x);
        int num;
        if (model == null)
        {
          num = 0;
        }
        else
        {
          int? returnedFreeSpins = model.returnedFreeSpins;
          num = returnedFreeSpins.HasValue ? returnedFreeSpins.GetValueOrDefault() : 0;
        }
        return num;
      }).Sum();
      start = freeSpinsTotal - freeSpinsProcessed - (currentAward + laterAwards);
      end = start + currentAward;
    }
    #endregion

    public float StartIncrementDelay
    {
      get
      {
        return startIncrementDelay;
      }
      set
      {
        startIncrementDelay = value;
      }
    }

    public float IncrementDelay
    {
      get
      {
        return incrementDelay;
      }
      set
      {
        incrementDelay = value;
      }
    }

    public string IncrementSoundName
    {
      get
      {
        return incrementSoundName;
      }
      set
      {
        incrementSoundName = value;
        CreateIncrementSoundEventData();
      }
    }

    public float IncrementSoundVolume
    {
      get
      {
        return incrementSoundVolume;
      }
      set
      {
        incrementSoundVolume = value;
        CreateIncrementSoundEventData();
      }
    }

    public string FreeSpinTypeText
    {
      get
      {
        return freeSpinTypeText;
      }
      set
      {
        freeSpinTypeText = value;
      }
    }

    public string FreeSpinSpinText
    {
      get
      {
        return freeSpinSpinText;
      }
      set
      {
        freeSpinSpinText = value;
      }
    }

    public override void Execute()
    {
      base.Execute();
      // A new entry into this state starts with no pending target from an earlier count-up.
      targetAmount = new int?();
    }

    /// <summary>
    /// Uses an empty name as the current model and no later models.
    /// </summary>
    public void IncrementFreeSpins()
    {
      IncrementFreeSpinsUsingModelName(new string[1]
      {
        string.Empty
      });
    }

    /// <summary>
    /// The first parameter names the model whose award is animated; the rest name models whose
    /// awards come later.
    /// </summary>
    public void IncrementFreeSpinsUsingModelName(
      string[] stringParams)
    {
      if (stringParams.Length == 0)
        return;
      string currentModelName = stringParams[0];
      List<string> unprocessedModelNames = stringParams.Skip(1).ToList();
      int start = 0;
      int end = 0;
      // Cleared before calculating, so an award of zero or less leaves no stale target behind.
      targetAmount = new int?();
      GetIncrementValues(currentModelName, unprocessedModelNames, out start, out end);
      if (end - start <= 0)
        return;
      targetAmount = end;
      // Any count-up still running is stopped first, so a second call restarts the count instead
      // of running two at once.
      StopIncrement();
      incrementCoroutine = StartCoroutine(Increment(start, end));
    }

    public void StopIncrement()
    {
      if (!(incrementCoroutine != null))
        return;
      StopCoroutine(incrementCoroutine);
      incrementCoroutine = null;
    }

    public void DisableSetAmountOnButtonPress(
      string[] stringParams)
    {
      if (stringParams == null || stringParams.Length == 0)
        return;
      // bool.Parse accepts only "true" or "false", ignoring case, and throws FormatException on
      // any other text.
      setAmountOnButtonPressDisabled = bool.Parse(stringParams[0]);
    }

    public override void HandleButtonPress()
    {
      // Stopped before the skip handling so the coroutine cannot overwrite the amount set below.
      StopIncrement();
      base.HandleButtonPress();

      if (setAmountOnButtonPressDisabled)
        return;

      SpinButtonStrategy.SetAmount();

      // The target is shown only when the strategy has moved to the free spin state and a count-up
      // was pending; it is then cleared so a later press does not show it again.
      if (!(SpinButtonStrategy.CurrentSpinButtonState is SpinButtonFreeSpinState) ||
          !targetAmount.HasValue)
        return;

      SetAmountText(targetAmount.Value);
      targetAmount = new int?();
    }
  }
}
