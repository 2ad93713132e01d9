/*
 * Plays one shared multiplier animation on the bonus symbols that take part in a win, followed by
 * a base sound and, if configured, a tier sound. Init stores the reels and timings and loads the
 * payline layouts from the current stage's metadata. It also records the largest reel length and
 * builds one SinglePayline holder per payline. PrePaylineEvent highlights every contributing
 * symbol, collects those whose name equals BonusSymbolName, and plays "{n}x" using the first value
 * from SymbolMultiplierModelStrategy. CleanUp returns the collected symbols to Idle and empties
 * the list, so it has to run before the next PrePaylineEvent or the old symbols are animated
 * again.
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
    public class K3MultiplierStrategy : AWinCyclerSubStrategy
    {
        /// <summary>
        /// Ends up holding the largest ReelBySymbolIndex length across all
        /// reels. It starts at 0, so an empty reel list leaves it at 0.
        /// </summary>
        protected int maximumNumSymbols = 0;
        protected List<List<int>> parsedPaylines;
        /// <summary>
        /// Holds one entry per parsedPaylines entry in the same order, so list index equals
        /// paylineId; BuildAllPaylines replaces it.
        /// </summary>
        protected List<K3MultiplierStrategy.SinglePayline> processedPaylines = new List<SinglePayline>();
        protected List<ASlotSymbolStrategy> MultiplierSymbols = new List<ASlotSymbolStrategy>();
        /// <summary>
        /// Seconds between the base sound and the tier sound in PrePaylineEvent.
        /// </summary>
        protected float tieredSoundEffectSpeed = .5f;
  

        /// <summary>
        /// Compared with exact equality in PrePaylineEvent and against the symbol object's name in
        /// HighlightPaylineSymbols.
        /// </summary>
        protected string bonusSymbolName = "WildSymbol";

        protected internal class SinglePayline
        {
            public GameObject containerObject;
        }

        public K3MultiplierStrategy()
        {
        }

        public override System.Collections.IEnumerator Init(List<ASlotReelStrategy> slotReelStrategies, float resolveSpeed, float waitTime)
        {
            SlotReelStrategies = slotReelStrategies;
            ResolveSpeed = resolveSpeed;
            WaitTime = waitTime;
            // Each inner list gives one row per reel; HighlightPaylineSymbols reads entry i as the
            // row on reel i.
            parsedPaylines = GE2GameManager.GetInstance().getCurrentStage().MetaData.Paylines.PaylineList;

            foreach (ASlotReelStrategy reel in slotReelStrategies)
            {
                if (reel.ReelBySymbolIndex.Length > maximumNumSymbols)
                {
                    maximumNumSymbols = reel.ReelBySymbolIndex.Length;
                }
            }
            // Runs after parsedPaylines is set, because BuildAllPaylines builds nothing when it is
            // null.
            BuildAllPaylines();
            yield return null;
        }


        /// ///////////////////////////////////////////////////////////////////////////////
        // Implementation details
        /// ///////////////////////////////////////////////////////////////////////////////

        protected void HighlightPaylineSymbols(int paylineIndex, int paylineMask)
        {
            List<int> parsedPayline = parsedPaylines[paylineIndex];
            float resolveSpeedDelta = 0.0f;

            for (int i = 0; i < parsedPayline.Count; ++i)
            {
                // Bit i of the mask selects reel i; e.g. mask 5 (binary 101) checks only reels 0
                // and 2.
                if (((paylineMask >> i) & 1) == 1)
                {
                    ASlotSymbolStrategy symbol = SlotReelStrategies[i].GetSlotSymbol(parsedPayline[i]);
                    // Checks the GameObject name of the current symbol's dictionary entry, not
                    // CurrentSymbolName.
                    if (symbol.SymbolDictionary[symbol.CurrentSymbolName].name == bonusSymbolName)
                    {
                        MultiplierSymbols.Add(symbol);
                    }

                    // Each selected reel adds an equal share of ResolveSpeed; e.g. 1.0 over a
                    // 5-reel payline adds 0.2 per selected reel.
                    float spacedResolveSpeed = ResolveSpeed / (parsedPayline.Count);
                    resolveSpeedDelta += spacedResolveSpeed;
                }
            }
        }

        protected void BuildAllPaylines()
        {
            if (parsedPaylines != null)
            {
                int paylineId = 0;
                // A fresh list on each call, so rebuilding drops the earlier holders instead of
                // adding to them.
                processedPaylines = new List<K3MultiplierStrategy.SinglePayline>();

                foreach (List<int> payline in this.parsedPaylines)
                {
                    K3MultiplierStrategy.SinglePayline processedPayline = new K3MultiplierStrategy.SinglePayline();
                    BuildSinglePayline(ref processedPayline, payline, paylineId);
                    processedPaylines.Add(processedPayline);
                    ++paylineId;
                }
            }
        }

        protected void BuildSinglePayline(ref SinglePayline payline, List<int> singlePayline, int paylineId)
        {


        }

        protected System.Collections.IEnumerator TraceSinglePayline(SinglePayline payline, int paylineMask)
        {

            yield return null;

        }

        protected string evalType { get; set; }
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

        /// <summary>
        /// Sets the delay before the tier sound; the default is half a second.
        /// </summary>
        public float TieredSoundEffectSpeed
        {
            get { return tieredSoundEffectSpeed; }
            set { tieredSoundEffectSpeed = value; }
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

        protected string soundEffect = string.Empty;
        public string SoundEffect
        {
            get { return soundEffect;}
            set { soundEffect = value; }
        }

        protected System.Collections.Generic.List<string> tieredSoundEffect = new List<string>();
        /// <summary>
        /// Indexed directly by the tier value from the model, so tier n needs at least n + 1
        /// entries.
        /// </summary>
        public System.Collections.Generic.List<string> TieredSoundEffect
        {
            get { return tieredSoundEffect;}
            set { tieredSoundEffect = value; }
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
            // Unlike the reset in PrePaylineEvent's sibling strategy, this only plays Idle and
            // leaves State unchanged.
            foreach (ASlotSymbolStrategy archer in MultiplierSymbols)
            {
                if (archer.SymbolDictionary[archer.CurrentSymbolName].GetComponent<Animator>() != null)
                {
                    archer.SymbolDictionary[archer.CurrentSymbolName].GetComponent<Animator>().Play("Idle");
                }
            }
            MultiplierSymbols.Clear();
        }

        public override System.Collections.IEnumerator PrePaylineEvent(int[][] reelRowsContributing)
        {
            foreach (int[] reelRow in reelRowsContributing)
            {
                ASlotSymbolStrategy reelSymbol = SlotReelStrategies[reelRow[0]].GetSlotSymbol(reelRow[1]);
                // Exact equality, so a name that only contains BonusSymbolName is not collected.
                if (reelSymbol.CurrentSymbolName == this.BonusSymbolName)
                {
                    MultiplierSymbols.Add(reelSymbol);
                }
                // Every contributing symbol is highlighted, whether or not it was collected.
                reelSymbol.ShowHighlight();
            }
            
                
            SymbolMultiplierModelStrategy multiplierAmount = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<SymbolMultiplierModelStrategy>(string.Empty, string.Empty, true);
            // Only the first multiplier is used for all collected symbols; e.g. [2, 5] plays "2x"
            // everywhere.
            if (multiplierAmount.PossibleMultipliers.Length > 0)
            {
                int MultiplierAmount = multiplierAmount.PossibleMultipliers[0];
                bool soundEffectFlag = false;
                foreach (ASlotSymbolStrategy archer in MultiplierSymbols)
                {
                    // Set for any collected symbol, even one without an Animator, so the sounds
                    // and waits still run.
                    soundEffectFlag = true;
                    if (archer.SymbolDictionary[archer.CurrentSymbolName].GetComponent<Animator>() != null)
                    {
                        archer.SymbolDictionary[archer.CurrentSymbolName].GetComponent<Animator>().Play(MultiplierAmount.ToString() + "x");
                    }
                }
                if (soundEffectFlag)
                {
                    this.PlaySoundEffect(this.soundEffect) ;
                    yield return new WaitForSeconds(this.tieredSoundEffectSpeed);
                    // The tier sound needs a non-empty list and at least one tier; tier 1 plays
                    // tieredSoundEffect[1].
                    if (this.tieredSoundEffect.Count >=1 && multiplierAmount.PossibleMultiplierTiers.Count() > 0)
                    {
                        this.PlaySoundEffect(this.tieredSoundEffect[multiplierAmount.PossibleMultiplierTiers[0]]);
                    }
                    // A fixed pause after the sounds so the multiplier animation can play before
                    // paylines continue.
                    yield return new WaitForSeconds(1.5f);
                    
                    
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
            // Clears the collected symbols so the next spin starts with an empty MultiplierSymbols
            // list.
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
