/*
 * Drives multiplier animations on wild symbols before paylines are shown. Init only stores the
 * reel strategies. PrePaylineEvent works in three steps. First it collects bonus-named visible
 * symbols from the contributing reels into MultiplierSymbols. Then it reads per-reel multiplier
 * lists from FreyasMagicMultiplierModelStrategy and plays a value animation with a sound for each
 * reel. After a pause it moves those symbols to a looping intro state and marks them Animating.
 * CleanUp calls ClearMultipliers, which returns the collected symbols to Idle and empties the
 * list. Most other overrides only yield once.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using static GameEngine2.GameEvents;
using System.Linq;
using GameEngine2.ModelStrategies;

namespace GameEngine2.Strategies
{
    public class FreyasMagicMultiplierStrategy :AWinCyclerSubStrategy
    {
        protected List<List<int>> parsedPaylines;
        /// <summary>
        /// Symbols collected by PrePaylineEvent; being in this list decides which visible symbols
        /// animate, and only ClearMultipliers empties it, so entries build up across calls until
        /// CleanUp runs.
        /// </summary>
        protected List<ASlotSymbolStrategy> MultiplierSymbols = new List<ASlotSymbolStrategy>();
  

        /// <summary>
        /// Matched by substring in PrePaylineEvent, so any symbol name that contains this text
        /// counts, e.g. a name with a suffix after "WildSymbol".
        /// </summary>
        protected string bonusSymbolName = "WildSymbol";

        protected internal class SinglePayline
        {
            public GameObject containerObject;
        }

        public FreyasMagicMultiplierStrategy()
        {
        }

        /// <summary>
        /// Stores the reels only; resolveSpeed and waitTime are not kept here, and the single yield
        /// lets callers run it as a coroutine.
        /// </summary>
        public override System.Collections.IEnumerator Init(List<ASlotReelStrategy> slotReelStrategies, float resolveSpeed, float waitTime)
        {
            this.SlotReelStrategies = slotReelStrategies;
            yield return null;
        }


        /// ///////////////////////////////////////////////////////////////////////////////
        // Implementation details
        /// ///////////////////////////////////////////////////////////////////////////////

        protected void HighlightPaylineSymbols(int paylineIndex, int paylineMask)
        {
           
        }

        protected void BuildAllPaylines()
        {
      
        }

        protected void BuildSinglePayline(ref SinglePayline payline, List<int> singlePayline, int paylineId)
        {


        }

        protected System.Collections.IEnumerator TraceSinglePayline(SinglePayline payline, int paylineMask)
        {

            yield return null;

        }

        protected string evalType { get; set; }
        /// <summary>
        /// The overrides read and write protected auto-properties with no checks.
        /// </summary>
        public override string EvalType
        {
            get { return evalType; }
            set { evalType = value; }
        }

        protected float resolveSpeed { get; set; }
        public override float ResolveSpeed
        {
            get { return resolveSpeed; }
            set { resolveSpeed = value; }
        }

        protected float waitTime { get; set; }
        public override float WaitTime
        {
            get { return waitTime; }
            set { waitTime = value; }
        }

        public override string BonusSymbolName
        {
            get { return bonusSymbolName; }
            set { this.bonusSymbolName = value; }
        }

        /// <summary>
        /// Empty by default, and PlaySoundEffect skips empty names, so no multiplier sound plays
        /// unless this is set.
        /// </summary>
        protected string soundEffect = string.Empty;
        public string SoundEffect
        {
            get { return soundEffect;}
            set { soundEffect = value; }
        }


        /// ///////////////////////////////////////////////////////////////////////////////

        public override System.Collections.IEnumerator ShowOutcomes()
        {
            yield return null;
        }

        public override System.Collections.IEnumerator HideOutcomes()
        {
            yield return null;
        }

        public override System.Collections.IEnumerator EndCycleOutcomes()
        {
            yield return null;
        }

        protected void ClearMultipliers()
        {
            // A symbol whose current object has no Animator keeps both its animation and its
            // State; only animated symbols are reset.
            foreach (ASlotSymbolStrategy archer in MultiplierSymbols)
            {
                if (archer.SymbolDictionary[archer.CurrentSymbolName].GetComponent<Animator>() != null)
                {
                    archer.SymbolDictionary[archer.CurrentSymbolName].GetComponent<Animator>().Play("Idle");
                    archer.State = null;
                }
                             
            }
            // Cleared after the loop, because changing a List during its own foreach throws.
            MultiplierSymbols.Clear();
        }

        /// <summary>
        /// Each entry in reelRowsContributing is {reel, row}. The check inside the loop looks at
        /// the contributing symbol, not the visible one. So either every visible wild on that
        /// reel is collected (when the contributing symbol's name contains BonusSymbolName) or none
        /// is.
        /// </summary>
        public override System.Collections.IEnumerator PrePaylineEvent(int[][] reelRowsContributing)
        {
            foreach (int[] reelRow in reelRowsContributing)
            {
                // reelRow[0] is the reel index and reelRow[1] the row on that reel.
                ASlotSymbolStrategy reelSymbol = SlotReelStrategies[reelRow[0]].GetSlotSymbol(reelRow[1]);
                // Built fresh for each contributing entry; two entries on the same reel add that
                // reel's wilds to MultiplierSymbols twice.
                List<ASlotSymbolStrategy> tmpList = new List<ASlotSymbolStrategy>();
                foreach (ASlotSymbolStrategy symbol in SlotReelStrategies[reelRow[0]].VisibleSymbols())
                {
                    if (!reelSymbol.CurrentSymbolName.Contains(BonusSymbolName))
                    {
                        tmpList.Clear();
                        break;
                    }

                    if (symbol.CurrentSymbolName.Contains(BonusSymbolName))
                    {
                        tmpList.Add(symbol);
                    }
                }
                foreach (ASlotSymbolStrategy multiplier in tmpList)
                {
                    MultiplierSymbols.Add(multiplier);
                }
            }
            // Set once any symbol animates and never reset, so every later reel with a non-empty
            // list also plays the sound and waits half a second.
            bool WaitFlag = false;
            FreyasMagicMultiplierModelStrategy multiplierAmount = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<FreyasMagicMultiplierModelStrategy>(string.Empty, string.Empty, true);
            // Entry i of PossibleMultipliers belongs to SlotReelStrategies[i], and only its first
            // value is used; e.g. [[], [3], []] animates only reel 1's collected symbols.
            if (multiplierAmount.PossibleMultipliers.Count > 0)
            {
                List<List<int>> multipliers = multiplierAmount.PossibleMultipliers;
                for (int i = 0; i < multipliers.Count; i++)
                {
                    if (multipliers[i].Count > 0)
                    {
                        Debug.Log(multipliers[i].First());
                        
                        foreach (ASlotSymbolStrategy aSymbol in SlotReelStrategies[i].VisibleSymbols())
                        {
                                if (MultiplierSymbols.Contains(aSymbol))
                                {
                                    // The state name is built from the value: 3 plays "3x".
                                    aSymbol.SymbolDictionary[aSymbol.CurrentSymbolName].GetComponent<Animator>().Play(multipliers[i].First() + "x");
                                    WaitFlag = true;
                            }
                        }
                        if (WaitFlag)
                        {        
                            this.PlaySoundEffect(this.soundEffect);
                            yield return new WaitForSeconds(.5f);
                        }
                        
                    }
                }
                // One extra pause after all reels, only if some symbol animated, so the value
                // animations can play before the loop starts.
                if (WaitFlag)
                {
                    yield return new WaitForSeconds(1.5f);
                }
                // The second pass uses the same reel-index mapping and switches to the loop state,
                // e.g. 3 plays "Loop3xIntro"; the Animating state set here is cleared by
                // ClearMultipliers.
                for (int i = 0; i < multipliers.Count; i++)
                {
                    if (multipliers[i].Count > 0)
                    {
                        foreach (ASlotSymbolStrategy aSymbol in SlotReelStrategies[i].VisibleSymbols())
                        {
                            if(MultiplierSymbols.Contains(aSymbol))
                            {
                                aSymbol.SymbolDictionary[aSymbol.CurrentSymbolName].GetComponent<Animator>().Play("Loop" + multipliers[i].First() +"xIntro");
                                aSymbol.State = "Animating";
                            }
                        }
                       
                    }
                }
               
            }
           
        }

        public override System.Collections.IEnumerator CyclePaylineOutcome(long[] winParameters)
        {
            yield return null;
        }

        public override System.Collections.IEnumerator ShowBonusHighlight()
        {
            yield return null;
        }

        public override System.Collections.IEnumerator HideBonusHighlight()
        {
            yield return null;
        }

        public override System.Collections.IEnumerator CleanUp()
        {
            // Resets the animations and empties MultiplierSymbols so the next PrePaylineEvent
            // starts with no symbols collected.
            this.ClearMultipliers();
            yield return null;
        }

        protected void PlaySoundEffect(string soundName)
        {
            // Only names other than the empty string are sent, as a SOUND_EVENT through the game
            // manager's event dispatcher.
            if (soundName != string.Empty)
            {
                SoundEventData soundEvent = new SoundEventData();
                soundEvent.Handler = SoundEventData.SoundEventHandler.PlaySoundEffect;
                soundEvent.SoundName = soundName;
                GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.SOUND_EVENT, soundEvent);
            }
        }
    }
}
