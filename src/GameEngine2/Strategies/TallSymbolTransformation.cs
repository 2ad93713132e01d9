/*
 * Turns a reel that is fully covered by one bonus symbol into an animated tall symbol, and
 * restores it after the cycle. PrePaylineEvent counts the contributing [reel, row] pairs on each
 * reel. It keeps reels where every visible row contributes and every visible symbol name equals
 * BonusSymbolName. It then redisplays those symbols under replacement indexes and collects the
 * matching animation objects in LoopingAnimations. Those objects are played and pulled forward on
 * z, and the configured sound is dispatched before a one-second wait. CleanUp later returns them
 * to Idle, moves them back and empties the list, so it must follow PrePaylineEvent.
 */
namespace GameEngine2.Strategies
{
    using GameEngine2.ModelStrategies;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using static GameEngine2.GameEvents;

    public class TallSymbolTransformation : AWinCyclerSubStrategy
    {
        protected List<ASlotSymbolStrategy> MultiplierSymbols = new List<ASlotSymbolStrategy>();
        protected List<List<int>> parsedPaylines;
        /// <summary>
        /// Default name that PrePaylineEvent compares with exact equality; it can be replaced
        /// through BonusSymbolName.
        /// </summary>
        protected string bonusSymbolName = "WildSymbol";
        /// <summary>
        /// Name passed to PlaySoundEffect. Left as string.Empty, no sound event is sent.
        /// </summary>
        protected string soundEffect = string.Empty;

        /// <summary>
        /// Animation objects started by PrePaylineEvent. CleanUp uses this list to undo the
        /// animation and the z offset, then clears it.
        /// </summary>
        private List<GameObject> LoopingAnimations = new List<GameObject>();


        public TallSymbolTransformation()
        {

        }

        /// <summary>
        /// Keeps only the reel list. The resolve speed and wait time arguments are not stored, so
        /// ResolveSpeed and WaitTime keep whatever is assigned elsewhere.
        /// </summary>
        public override IEnumerator Init(List<ASlotReelStrategy> slotReelStrategies, float resolveSpeed, float waitTime)
        {
            this.SlotReelStrategies = slotReelStrategies;
            yield return null;
        }

        protected void HighlightPaylineSymbols(int paylineIndex, int paylineMask)
        {
        }

        protected void BuildAllPaylines()
        {
        }

        protected void BuildSinglePayline(ref SinglePayline payline, List<int> singlePayline, int paylineId)
        {
        }

        protected IEnumerator TraceSinglePayline(SinglePayline payline, int paylineMask)
        {
            yield return null;
        }

        protected string evalType { get; set; }
        public override string EvalType
        {
            get
            {
                return evalType;
            }
            set
            {
                evalType = value;
            }
        }

        protected float resolveSpeed { get; set; }
        public override float ResolveSpeed
        {
            get
            {
                return resolveSpeed;
            }
            set
            {
                resolveSpeed = value;
            }
        }

        protected float waitTime { get; set; }
        public override float WaitTime
        {
            get
            {
                return waitTime;
            }
            set
            {
                waitTime = value;
            }
        }
        
        public override string BonusSymbolName
        {
            get
            {
                return bonusSymbolName;
            }
            set
            {
                bonusSymbolName = value;
            }
        }

        public string SoundEffect {
            get {
                return soundEffect;
            }
            set {
                soundEffect = value;
            }
        }

        public override IEnumerator ShowOutcomes()
        {
            yield return null;
        }

        public override IEnumerator HideOutcomes()
        {
            yield return null;
        }
        public override IEnumerator EndCycleOutcomes()
        {
            yield return null;
        }

        
        public override IEnumerator PrePaylineEvent(int[][] reelRowsContributing)
        {
            // Despite its name, this holds reel indexes that qualify for the tall-symbol check.
            List<int> viableRows = new List<int>();

            // Counts the pairs that name reel i. PreCycleEvents passes each pair once, so a count
            // equal to the visible symbol count means every visible row contributed. Example: a
            // 3-row reel with [2,0], [2,1] and [2,2] qualifies; with only two of those it does
            // not.
            for (int i = 0; i < SlotReelStrategies.Count; i++)
            {
                int symbolsContributing = 0;
                foreach(int[] reelRow in reelRowsContributing)
                {
                    if (reelRow[0] == i)
                    {
                        symbolsContributing++;
                    }
                }
                if(symbolsContributing == SlotReelStrategies[i].VisibleSymbols().Count)
                {
                    viableRows.Add(i);
                }
            }

            
            foreach (int viableRow in viableRows)
            {
                bool tallSymbolFlag = true;
                foreach (ASlotSymbolStrategy symbol in SlotReelStrategies[viableRow].VisibleSymbols())
                {
                    
                    // Exact string comparison, unlike the Contains match in
                    // TallSymbolMultiAnimation. One differing symbol disqualifies the whole reel.
                    if(symbol.CurrentSymbolName != BonusSymbolName)
                    {
                        tallSymbolFlag = false;
                        break;
                    }
                }
                if (tallSymbolFlag)
                {
                    // The n-th visible symbol, counting from 1, is redisplayed with index 27 + n,
                    // so a 3-row reel uses 28, 29 and 30. The object stored in SymbolDictionary
                    // under that index's symbol name is kept for animation, and the symbol is
                    // tagged Looping.
                    int transformAmount = 0;
                    foreach (ASlotSymbolStrategy symbol in SlotReelStrategies[viableRow].VisibleSymbols())
                    {
                        transformAmount++;
                        symbol.DisplaySymbol(27 + transformAmount, -1, -1, true);
                        LoopingAnimations.Add(symbol.SymbolDictionary[symbol.GetSymbolName(27 + transformAmount)]);
                        symbol.State = "Looping";
                    }
                }
            }

            // The list is not cleared here, so objects left from an earlier call without CleanUp
            // are played again. An object moves 200 units toward negative z only while its z is
            // above -100, so one already pushed forward is not pushed again.
            bool transformedWaitFlag = false;
            foreach (GameObject loopingAnimation in LoopingAnimations) {
                transformedWaitFlag = true;
                loopingAnimation.GetComponent<Animator>().Play("Animation");
                if(loopingAnimation.transform.localPosition.z > -100)
                {
                    loopingAnimation.transform.localPosition += new Vector3(0, 0, -200);
                }
            }
            // The sound is dispatched only when a reel transformed and a name is set.
            if (transformedWaitFlag) {
                PlaySoundEffect(soundEffect);
            }
            // PreCycleEvents awaits this coroutine, so the one-second wait delays the next
            // sub-strategy's PrePaylineEvent. When nothing transformed, the method ends without
            // waiting.
            if (transformedWaitFlag) {
                yield return new WaitForSeconds(1f);
            }
        }
        

        public override IEnumerator CyclePaylineOutcome(long[] winParameters)
        {
            yield return null;
        }


        public override IEnumerator ShowBonusHighlight()
        {
            yield return null;
        }

        public override IEnumerator HideBonusHighlight()
        {
            yield return null;
        }

        /// <summary>
        /// Plays Idle and subtracts the -200 vector, which moves each object 200 units along
        /// positive z whatever its current z. Clearing the list afterwards makes a second CleanUp
        /// do nothing.
        /// </summary>
        public override IEnumerator CleanUp()
        {
            foreach (GameObject loopingAnimation in LoopingAnimations)
            {
                loopingAnimation.GetComponent<Animator>().Play("Idle");
                loopingAnimation.transform.localPosition -= new Vector3(0, 0, -200);
            }
            LoopingAnimations.Clear();
            yield return null;
        }

        /// <summary>
        /// Sends a PlaySoundEffect request on the game manager's SOUND_EVENT channel. A name equal
        /// to string.Empty sends nothing.
        /// </summary>
        protected void PlaySoundEffect(string soundName)
        {
            if (soundName != string.Empty)
            {
                SoundEventData eventData = new SoundEventData();
                eventData.Handler = SoundEventData.SoundEventHandler.PlaySoundEffect;
                eventData.SoundName = soundName;
                GameEngine2.GE2GameManager.GetInstance().Events.DispatchEvent(GameEngine2.GameEvents.CoreEvents.SOUND_EVENT, eventData);
            }
        }

        protected internal class SinglePayline
        {
            public GameObject containerObject;

            public SinglePayline()
            {

            }
        }


    }
}
