using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameEngine2.ModelStrategies;
using UnityEngine;

namespace GameEngine2.Strategies
{
  /// <summary>
  /// Chili fire bonus: burns marked symbols away stage by stage, drops falling symbols into the
  /// gaps, then hands back to the final spin result.
  /// </summary>
  internal class ChiliFireFadeAwayFeatureStrategy : AViewStrategy
  {
    private string bonusSymbol = "CHILIES";

    public AReelSetStrategy ReelSet { get; set; }
    public GameObject ReelFireObject { get; set; }
    public ReelStopSoundStrategy ReelStopSoundStrategy { get; set; }

    public void SetSymbolPadding()
    {
      var spinModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<SpinModelStrategy>("", "", true);
      var fadeAwayModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<ChiliFireFadeAwayModelStrategy>("", "", true);
      if (spinModel != null && fadeAwayModel != null && fadeAwayModel.FadeAwayStages != null)
      {
        var firstStage = fadeAwayModel.FadeAwayStages.FirstOrDefault();
        if (firstStage != null && firstStage.FallingSymbols != null && firstStage.FallingSymbols.Any())
        {//Update the SpinResultPaddingBefore to include the first falling symbol, so it can start moving during the pre-spin jiggle.
          // Each reel's last falling symbol becomes a one-symbol padding row above the result, so
          // the first drop can already show during the pre-spin jiggle.
          var fallingSymbols = firstStage.FallingSymbols;// Fading Symbols are only in 1st Stage
          //Updating what the fadeAway symbols should look like for undoing wilds. This does not update the visuals, it only changes the values in the model.
          spinModel.SpinResultPaddingBefore = fallingSymbols.Select(x => new[] { x.LastOrDefault() }).ToArray();
        }
      }
    }

    public IEnumerator FadeAway()
    {
      #region Step 1

      var spinModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<SpinModelStrategy>("", "", true);
      var fadeAwayModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<ChiliFireFadeAwayModelStrategy>("", "", true);
      // No null checks here, unlike SetSymbolPadding; the caller must only start this when the
      // model has at least one stage.
      var fadeAwayStages = fadeAwayModel.FadeAwayStages;
      //Fade away the first stage.
      var firstStage = fadeAwayStages.First();

      ReelFireObject.SetActive(true);
      var reelFireAnimator = ReelFireObject.GetComponent<Animator>();
      reelFireAnimator.Play("Intro");
      PlaySoundEffect("ChiliFire");
      PlaySoundEffect("YeeHaa");
      // 0.44 s lets the fire intro build before the marked symbols start to burn.
      yield return new WaitForSeconds(0.44f);

      for (int reel = 0; reel < firstStage.SymbolStates.Length; reel++)
      {
        for (int row = 0; row < firstStage.SymbolStates[reel].Length; row++)
        {
          // In SymbolStates a value of 1 or more marks a symbol to burn, and a negative value is
          // how many rows the symbol falls.
          if (firstStage.SymbolStates[reel][row] >= 1)
          {
            var symbol = ReelSet.SlotReelStrategies[reel].GetSlotSymbol(row);
            var animator = symbol.SymbolDictionary[symbol.CurrentSymbolName].GetComponent<Animator>();
            if (animator != null)
            {
              animator.Play("Intro");
            }
          }
        }
      }

      // 1.25 s for the burn clips, then another 1.25 s idle, so 2.5 s in total before the first
      // drop.
      yield return new WaitForSeconds(1.25f);

      // Let the symbols idle for a moment once new one is shown.
      yield return new WaitForSeconds(1.25f);

      List<ASlotSymbolStrategy> chiliSymbols = new List<ASlotSymbolStrategy>();

      #endregion Step 1


      #region Step 2 (Falling & Filling)

      for (int stageIndex = 0; stageIndex < fadeAwayStages.Length; stageIndex++)
      {
        //Setup, Grab the stateSymbols for the symbols that need to be fade, and the produceSymbol for the symbols that need to be shown.
        var stage = fadeAwayStages[stageIndex];
        var nextStage = stageIndex < fadeAwayStages.Length - 1 ? fadeAwayStages[stageIndex + 1] : null;
        var symbolStates = stage.SymbolStates;
        var fallingSymbols = stage.FallingSymbols;

        #region Step 2.1 

        //Turn off symbols using animation state, and remove from the reel stops.
        for (int reel = 0; reel < symbolStates.Length; reel++)
        {
          for (int row = 0; row < symbolStates[reel].Length; row++)
          {
            if (symbolStates[reel][row] >= 1)
            {
              var symbol = ReelSet.SlotReelStrategies[reel].GetSlotSymbol(row);
              // RowIndex -1 takes the burnt symbol out of row lookups, so the row search in the
              // fall step never picks it.
              symbol.RowIndex = -1; //Remove this symbol from it's reel, so it doesn't move.
              var spinStrategy = (GarvetraReelSpinStrategy)ReelSet.SlotReelStrategies[reel].ReelSpinStrategy;
              // Moving the burnt symbol to the front of the reel list frees it to be reused as a
              // falling symbol.
              spinStrategy.MakeSlotSymbolFirst(symbol);
            }
          }
        }

        for (int reel = 0; reel < fallingSymbols.Length; reel++)
        {
          for (int row = 0; row < fallingSymbols[reel].Length; row++)
          {
            var symbolType = fallingSymbols[reel][row];
            var symbol = ReelSet.SlotReelStrategies[reel].SlotSymbolStrategies[row];
            // Row r of the falling list is drawn at row r-1, so the top falling symbol sits at -1,
            // above the window, until the fall moves it down.
            symbol.DisplaySymbol(symbolType, reel, Mathf.Max(row - 1, -1), true); //Store the symbols we'll be moving, so we can move them later, after all the symbols have been removed.
          }
        }

        #endregion Step 2.1

        #region Step 2.2 (Play Looping Intro Animations)

        // Next stage's burn marks start looping now, so they glow while this stage falls; none
        // play after the last stage.
        if (nextStage != null)
        { //Play fire animations for 'chili' symbols on last round using matching symbolState.
          for (int reel = 0; reel < nextStage.SymbolStates.Length; reel++)
          {
            for (int row = 0; row < nextStage.SymbolStates[reel].Length; row++)
            {
              if (nextStage.SymbolStates[reel][row] >= 1)
              {
                var symbol = ReelSet.SlotReelStrategies[reel].GetSlotSymbol(row);
                var animator = symbol.SymbolDictionary[symbol.CurrentSymbolName].GetComponent<Animator>();
                if (animator != null)
                {
                  animator.Play("Loop");
                  chiliSymbols.Add(symbol);
                }
              }
            }
          }

          yield return new WaitForSeconds(0.06f);
        }

        #endregion Step 2.2

        #region Step 2.3 (Fall)

        var fallingSymbolTime = 0f;
        //Move the symbols down into place.
        for (int reel = 0; reel < symbolStates.Length; reel++)
        {
          for (int row = 0; row < symbolStates[reel].Length; row++)
          {
            var value = symbolStates[reel][row];
            if (value < 0)
            {//Using negative number to indicate how many slots a symbol should move down.                 
              var distance = Mathf.Abs(value);
              // Last() takes the last symbol at that row; a reused symbol placed earlier in the
              // list is skipped.
              var symbol = ReelSet.SlotReelStrategies[reel].SlotSymbolStrategies.Where(x => x.RowIndex == row).Last();
              symbol.RowIndex = Mathf.Abs(row + distance);
              // Speed is 0.12 s per row, so a drop of 3 rows takes 0.36 s.
              var time = distance * 0.12f; //TWEAK MOVEMENT SPEED - Adjust movement speed here.
              var garvetraSpinStrategy = (GarvetraReelSpinStrategy)ReelSet.SlotReelStrategies[reel].ReelSpinStrategy;
              StartCoroutine(garvetraSpinStrategy.MoveDownSlotSymbol(symbol, distance, time));
              if (time > fallingSymbolTime)
              {
                fallingSymbolTime = time;
              }
            }
          }
        }

        for (int reel = 0; reel < fallingSymbols.Length; reel++)
        {
          for (int row = 0; row < fallingSymbols[reel].Length; row++)
          {
            // Each falling symbol moves down by its list length minus one; with 3 falling symbols
            // each moves 2 rows in 0.24 s.
            var distance = fallingSymbols[reel].Length - 1;
            var symbol = ReelSet.SlotReelStrategies[reel].SlotSymbolStrategies[row];
            var time = (distance * 0.12f); //TWEAK MOVEMENT SPEED - Adjust movement speed here.
            var garvetraSpinStrategy = (GarvetraReelSpinStrategy)ReelSet.SlotReelStrategies[reel].ReelSpinStrategy;
            StartCoroutine(garvetraSpinStrategy.MoveDownSlotSymbol(symbol, distance, time));
            // Depth is fixed only once the fall ends, so new symbols draw above those already in
            // place.
            StartCoroutine(BringSymbolsToFront(ReelSet.SlotReelStrategies[reel], time));
            if (time > fallingSymbolTime)
            {
              fallingSymbolTime = time;
            }
          }
        }

        PlaySoundEffect("Cascade", 0.12f);

        // Waits for the longest fall of this stage; the shorter ones are done by then.
        yield return new WaitForSeconds(fallingSymbolTime);

        #endregion Step 2.3

        #region Step 2.4 Stop Looping Intro Animations

        //Display the produce symbols. Stop the fire animations for chilis.
        for (int index = 0; index < chiliSymbols.Count; index++)
        {
          var animator = chiliSymbols[index].SymbolDictionary[chiliSymbols[index].CurrentSymbolName].GetComponent<Animator>();
          if (animator != null)
          {
            animator.Play("End");
          }
        }

        //Clear symbols last used, so they can be used for the next round.
        chiliSymbols.Clear();

        PlaySoundEffect("Oray");

        yield return new WaitForSeconds(0.35f);

        #endregion Step 2.4

        //Allow this step to continue until there are no more stages to fade away.
      }

      #endregion Step 2 (Falling & Filling)


      #region Step 3 (Transition from Cascading Symbols to Actual Symbols)

      foreach (var reel in ReelSet.SlotReelStrategies)
      {
        // Once the cascade ends each reel takes its final result from the spin model, matched by
        // position in the reel list.
        reel.ReelBySymbolIndex = spinModel.FinalReelsBySymbolIndex[ReelSet.SlotReelStrategies.IndexOf(reel)];
      }

      reelFireAnimator.Play("Outro");

      StopSoundEffect("ChiliFire");
      // Waits for the animator to return to Idle before hiding; if no path leads back to Idle this
      // never ends.
      while (reelFireAnimator.GetCurrentAnimatorStateInfo(0).IsName("Idle") == false)
      {
        yield return null;
      }
      ReelFireObject.SetActive(false);

      #endregion Step 3

    }

    public IEnumerator JiggleBonusSymbols()
    {
      // Reset before and after, so sound selection starts fresh for this jiggle and for the next
      // reel stop.
      ReelStopSoundStrategy.Reset();
      var reelStrategies = ReelSet.SlotReelStrategies;
      for (int index = 0; index < reelStrategies.Count; index++)
      {
        var reel = reelStrategies[index];
        var soundName = ReelStopSoundStrategy.FindReelStopSoundName(reel);
        // Only reels that get a stop sound play it, jiggle and wait 0.1 s, so with 3 such reels
        // the whole call takes 0.8 s.
        if (string.IsNullOrEmpty(soundName) == false)
        {
          PlaySoundEffect(soundName);
          PlayBonusSymbolAnimation(reel, "Jiggle");
          yield return new WaitForSeconds(0.1f);
        }
      }

      yield return new WaitForSeconds(0.5f);
      ReelStopSoundStrategy.Reset();
    }


    #region Private Methods

    private void PlaySoundEffect(string soundName, float delay = 0f)
    {
      var eventData = new SoundEventData();
      eventData.Handler = SoundEventData.SoundEventHandler.PlaySoundEffect;
      eventData.SoundName = soundName;
      eventData.AfterDelay = delay;
      GE2GameManager.GetInstance().Events.DispatchEvent(GameEvents.CoreEvents.SOUND_EVENT, eventData);
    }

    private void StopSoundEffect(string soundName)
    {
      var eventData = new SoundEventData();
      eventData.Handler = SoundEventData.SoundEventHandler.StopSoundEffect;
      eventData.SoundName = soundName;
      GE2GameManager.GetInstance().Events.DispatchEvent(GameEvents.CoreEvents.SOUND_EVENT, eventData);
    }

    private void PlayBonusSymbolAnimation(ASlotReelStrategy slotReelStrategy, string animationName)
    {
      foreach (var slotSymbol in slotReelStrategy.SlotSymbolStrategies)
      {
        if (slotSymbol.CurrentSymbolName == bonusSymbol)
        {
          Animator animator = slotSymbol.SymbolDictionary[slotSymbol.CurrentSymbolName].GetComponent<Animator>();
          if (animator != null)
          {
            animator.Play(animationName);
          }
        }
      }
    }

    private IEnumerator BringSymbolsToFront(ASlotReelStrategy slotReelStrategy, float delay)
    {
      yield return new WaitForSeconds(delay);
      // Two extra frames after the move time let the last movement frame apply before depth is
      // sorted.
      yield return null;
      yield return null;

      foreach (var subStrategy in slotReelStrategy.ReelSpinStrategy.SubStrategies)
      {
        var strategy = subStrategy as GarvetraAdjustSlotSymbolDepthStrategy;
        if (strategy != null)
        {
          strategy.BringSymbolsToFront(slotReelStrategy.ReelSpinStrategy);
        }
      }
    }

    #endregion Private Methods

  }
}
