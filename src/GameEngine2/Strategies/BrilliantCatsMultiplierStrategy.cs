/*
 * Plays multiplier reveal animations on winning "GEM" symbols after a ways win. ShowMultipliers is
 * a coroutine. It reads the ways model and the multiplier model from the game manager's component
 * model. It then finds GEM symbols whose reel and row appear in any processed way, and animates
 * each one with the multiplier taken from its reel. When the big-win flag is set, all scratch
 * intros start together before the staggered reveals; otherwise each symbol plays a plain intro in
 * turn. ReelSet must be assigned before any method runs, and sounds go out as events through the
 * game manager's dispatcher.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using GameEngine2.ModelStrategies;
using GameEngine2;
using static GameEngine2.GameEvents;
using GameEngine2.Strategies;
using UnityEngine;

namespace GameEngine2.Strategies
{
  internal class BrilliantCatsMultiplierStrategy : AViewStrategy
  {
    /// <summary>
    /// These names are the keys used to look up each model in the component model, and can be
    /// replaced through the properties below.
    /// </summary>
    protected string waysModelName = "GarvetraWaysModelStrategy";
    protected string multiplierModelName = "BrilliantCatsMultiplierModelStrategy";
    
    public AReelSetStrategy ReelSet { get; set; }

    public string WaysModelName
    {
      get { return waysModelName; }
      set { waysModelName = value; }
    }

    public string MultiplierModelName
    {
      get { return multiplierModelName; }
      set { multiplierModelName = value; }
    }

    public IEnumerator ShowMultipliers()
    {
      var waysModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<WaysModelStrategy>(waysModelName, "", true);
      // Stops without animating when there is no ways model or it has no processed ways, so a spin
      // without a ways win leaves the GEMs untouched.
      if (waysModel == null || waysModel.ProcessedWays.Any() == false)
      {
        yield break;
      }

      var multiplierModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<BrilliantCatsMultiplierModelStrategy>(multiplierModelName, "", true);
      if (multiplierModel == null || multiplierModel.PossibleMultipliers.Any() == false)
      {
        yield break;
      }
      // Get list of possible multipliers for each reel
      var possibleMultipliers = multiplierModel.PossibleMultipliers.Select(x => x.FirstOrDefault()).ToArray();

      // Resets every visible GEM to Idle1x with its Multiplier parameter at 0, so GEMs that are
      // not part of the win show the default state.
      PlaySymbolAnimation("GEM", "Idle1x");

      // Searches each reel's full SlotSymbolStrategies list rather than VisibleSymbols, and keeps
      // a GEM only if a processed way lists its exact ReelIndex and RowIndex.
      var winningMultiplierSymbols = ReelSet.SlotReelStrategies.SelectMany(slotReel => slotReel.SlotSymbolStrategies.Where
        (slotSymbol => slotSymbol.CurrentSymbolName == "GEM" && IsWinningSymbol(waysModel.ProcessedWays, slotSymbol.ReelIndex, slotSymbol.RowIndex))).ToList();

      var eligibleForBigWin = multiplierModel.PossibleBigWin;
      if (eligibleForBigWin == true)
      {
        PlaySoundEffect("TriggerBanner_Stem_Tame", 0f);

        // All scratch intros are started in the same frame, and then one 0.55s wait covers the
        // whole group.
        for (int i = 0; i < winningMultiplierSymbols.Count; i++)
        {
          var slotSymbol = winningMultiplierSymbols[i];
          // Only the first entry of each reel's array is used; for example, PossibleMultipliers
          // [[2,5],[3]] gives 2 for reel 0 and 3 for reel 1.
          var multiplier = possibleMultipliers[slotSymbol.ReelIndex];

          // Manually start the intro animations.
          var animator = slotSymbol.SymbolDictionary[slotSymbol.CurrentSymbolName].GetComponent<Animator>();
          if (animator != null)
          {
            // The Animator is enabled before Play because a disabled Animator does not advance its
            // states.
            animator.enabled = true;
            animator.Play("MultiScratchIntro" + multiplier + "x");
          }
        }

        yield return new WaitForSeconds(0.55f);
      }

      // Reveals the symbols one after another. The big-win path waits 0.35s plus 0.1s per symbol
      // and the plain path waits 0.55s, so three GEMs take 1.35s or 1.65s; a symbol without an
      // Animator adds no wait.
      for (int i = 0; i < winningMultiplierSymbols.Count; i++)
      {
        var slotSymbol = winningMultiplierSymbols[i];
        var multiplier = possibleMultipliers[slotSymbol.ReelIndex];

        var animator = slotSymbol.SymbolDictionary[slotSymbol.CurrentSymbolName].GetComponent<Animator>();
        if (animator != null)
        {
          animator.enabled = true;
          // The Multiplier parameter stays set after the reveal until PlaySymbolAnimation's reset
          // sets it back to 0.
          animator.SetInteger("Multiplier", multiplier);

          if (eligibleForBigWin == true)
          {
            PlaySoundEffect("WildAnimation_" + multiplier + "X", 0f);
            animator.Play("MultiScratch" + multiplier + "x");
            yield return new WaitForSeconds(0.35f);

            // Optional intermediary wait
            yield return new WaitForSeconds(0.1f);
          }
          else
          {
            animator.Play("Intro" + multiplier + "x");
            yield return new WaitForSeconds(0.55f);
          }
        }
      }
    }

    public void PlayMultiplierRespinGlow()
    {
      PlaySymbolAnimation("GEM", "IntroRespin");
    }

    public void CleanUp()
    {
      PlaySymbolAnimation("GEM", "Idle1x");
    }

    /// <summary>
    /// The delay is passed on as AfterDelay in the SOUND_EVENT data, so timing is left to whoever
    /// handles the event.
    /// </summary>
    private void PlaySoundEffect(string soundName, float delay = 0f)
    {
      var eventData = new SoundEventData();
      eventData.Handler = SoundEventData.SoundEventHandler.PlaySoundEffect;
      eventData.SoundName = soundName;
      eventData.AfterDelay = delay;
      GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.SOUND_EVENT, eventData);
    }

    private void StopSoundEffect(string soundName)
    {
      var eventData = new SoundEventData();
      eventData.Handler = SoundEventData.SoundEventHandler.StopSoundEffect;
      eventData.SoundName = soundName;
      GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.SOUND_EVENT, eventData);
    }

    /// <summary>
    /// Matches only visible symbols whose name is exactly equal to symbolName. When
    /// resetMultiplierParameter is true, the Multiplier parameter is zeroed before Play so an
    /// earlier reveal value does not carry into the new state.
    /// </summary>
    private void PlaySymbolAnimation(string symbolName, string animationName, bool resetMultiplierParameter = true)
    {
      foreach (var slotReel in ReelSet.SlotReelStrategies)
      {
        List<ASlotSymbolStrategy> symbols = slotReel.VisibleSymbols();
        foreach (var symbol in symbols)
        {
          if (symbol.CurrentSymbolName == symbolName)
          {
            var animator = symbol.SymbolDictionary[symbol.CurrentSymbolName].GetComponent<Animator>();
            if (animator != null)
            {
              if (resetMultiplierParameter == true)
              {
                animator.SetInteger("Multiplier", 0);
              }
              animator.Play(animationName);
            }
          }
        }
      }
    }

    /// <summary>
    /// Entries that are null or shorter than two elements are skipped; element 0 is the reel and
    /// element 1 is the row. For example, a way with [[0,1],[1,2]] makes the symbol at reel 1, row
    /// 2 a winner.
    /// </summary>
    private bool IsWinningSymbol(List<SingleWaysModelStrategy> ways, int reel, int row)
    {
      return ways.Where(x => x.ReelRowsContributing.Where
        (y => y != null && y.Length >= 2 && y[0] == reel && y[1] == row).Any()).Any();
    }
  }
}
