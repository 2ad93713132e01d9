/*
 * Drives the presentation of a spin's wins across a list of sub-strategies. FetchData loads
 * payline, scatter and ways results from the game model. ShowOutcomes, PreCycleEvents and
 * HighlightAllWinningSymbols turn those results into [reel, row] pairs for the sub-strategies.
 * CycleSingleOutcomes then steps through every scatter, ways and payline win in that order,
 * pausing between wins. Sub-strategies whose EvalType is "Wait" or "wait" are awaited, and the
 * rest run alongside. A CHANGE_STATE "OnSkip" event sets skipPressed, which stops waits and
 * cycling until Reset clears it; EndCycleOutcomes stops the running cycle through
 * LastStartedCoroutine.
 */
namespace GameEngine2.Strategies
{
    using GameEngine2;
    using static GameEngine2.GameEvents;
    using GameEngine2.ModelStrategies;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    public class WinCyclerStrategy : AWinCyclerStrategy
    {
        /// <summary>
        /// Flat payline results, read as triples of payline index, wild count and payline mask.
        /// FetchData sets it to null when no payline model is found.
        /// </summary>
        protected long[] PayLineWins = new long[0];
        /// <summary>
        /// FetchData replaces these with the model lookups, which can be null, so every reader
        /// checks for null first.
        /// </summary>
        protected ScatterPayModelStrategy ScatterPayWins = new ScatterPayModelStrategy();
        protected WaysModelStrategy WaysWins = new WaysModelStrategy();

        /// <summary>
        /// True while CycleSingleOutcomes runs. Clearing it makes the cycle leave at its next
        /// sub-strategy check.
        /// </summary>
        protected bool isCyclingOutcomes;
        /// <summary>
        /// Set by the OnSkip event and cleared only by Reset. While it is set, ShowOutcomes,
        /// CycleOutcomes and CycleSingleOutcomes return at once, and every timed wait ends early.
        /// </summary>
        protected bool skipPressed;

        protected List<AWinCyclerSubStrategy> subStrategies;
        protected List<ASlotReelStrategy> slotReelStrategies;
        protected float showOutcomesDelay;
        protected bool highlightSymbolsOnShowOutcomes;
        /// <summary>
        /// Most recent cycle coroutine, kept so EndCycleOutcomes can stop it.
        /// </summary>
        private Coroutine LastStartedCoroutine;
        /// <summary>
        /// Set by CycleOutcomesOnce so that the cycle, when it finishes, dispatches NextEvent once.
        /// </summary>
        protected bool nextEventActive;

        /// <summary>
        /// State value dispatched on CHANGE_STATE after a single cycle. The default is the same
        /// string Handle_CHANGE_STATE treats as a skip.
        /// </summary>
        protected string nextEvent = "OnSkip";

        protected string paylineModelName = "PaylineModelStrategy";
        protected string waysModelName = "WaysModelStrategy";
        protected string scatterModelName = "ScatterPayModelStrategy";

        /// <summary>
        /// Names compared with each sub-strategy's name. Matches are skipped when showing outcomes,
        /// cycling and showing bonus highlights. They are not skipped when hiding outcomes,
        /// highlighting, running pre-cycle events, ending the cycle or hiding bonus highlights.
        /// </summary>
        private List<string> ignoredSubStrategyNames = new List<string>();

        public WinCyclerStrategy()
        {
               
        }

        /// <summary>
        /// SlotReelStrategies, ResolveSpeed, WaitTime and SubStrategies must be set before this
        /// runs, because each sub-strategy receives them here. Sub-strategies are initialised one
        /// after another, each awaited.
        /// </summary>
        public override IEnumerator Init()
        {
            GE2GameManager.GetInstance().Events.RegisterEvent(GameEvents.CoreEvents.CHANGE_STATE, new GameEvents.EventDelegate(this.Handle_CHANGE_STATE));
            foreach (AWinCyclerSubStrategy winStrat in this.SubStrategies)
            {
                yield return this.StartCoroutine(winStrat.Init(SlotReelStrategies, ResolveSpeed, WaitTime));
            }
            yield return null;
        }

        /// <summary>
        /// Skips unregistering while GE2GameManager reports that the application is quitting.
        /// </summary>
        public void OnDestroy()
        {
            if (!GE2GameManager.isApplicationQuitting)
            {
                GE2GameManager.GetInstance().Events.UnRegisterAll(this);
            }
        }

        /// <summary>
        /// Payloads that are not strings become null through the as cast and are ignored. Only the
        /// exact string "OnSkip" has an effect.
        /// </summary>
        protected void Handle_CHANGE_STATE(object eventData)
        {
            string dataString = eventData as String;
            if (dataString == "OnSkip")
            {
                skipPressed = true;
                // Hiding and ending the cycle run as coroutines alongside the skip flag.
                this.StartCoroutine(this.HideOutcomes());
                this.StartCoroutine(this.EndCycleOutcomes());
            }
        }

        public override List<AWinCyclerSubStrategy> SubStrategies
        {
            get
            {
                return subStrategies;
            }
            set
            {
                subStrategies = value;
            }
        }

        public List<string> IgnoredSubStrategyNames
        {
            get
            {
                return ignoredSubStrategyNames;
            }
            set
            {
                ignoredSubStrategyNames = value;
            }
        }

        public override List<ASlotReelStrategy> SlotReelStrategies
        {
            get
            {
                return this.slotReelStrategies;
            }
            set
            {
                this.slotReelStrategies = value;
            }
        }

        public override float ShowOutcomesDelay
        {
            get
            {
                return showOutcomesDelay;
            }
            set
            {
                showOutcomesDelay = value;
            }
        }

        protected float resolveSpeed { get; set; }
        public override float ResolveSpeed
        {
            get
            {
                return this.resolveSpeed;
            }
            set
            {
                this.resolveSpeed = value;
            }
        }

        protected float waitTime { get; set; }
        public override float WaitTime
        {
            get
            {
                return this.waitTime;
            }
            set
            {
                this.waitTime = value;
            }
        }

        public override Boolean HighlightSymbolsOnShowOutcomes
        {
            get
            {
                return highlightSymbolsOnShowOutcomes;
            }
            set
            {
                highlightSymbolsOnShowOutcomes = value;
            }
        }

        /// <summary>
        /// Pause between consecutive wins, in seconds. The cycle always waits at least 0.1 seconds,
        /// even when this value is lower.
        /// </summary>
        public float CycleGapWaitTime { get; set; }

        public override string NextEvent
        {
            get
            {
                return nextEvent;
            }
            set
            {
                nextEvent = value;
            }
        }

        public override string PaylineModelName
        {
            get
            {
                return paylineModelName;
            }
            set
            {
                paylineModelName = value;
            }
        }

        public override string WaysModelName
        {
            get
            {
                return waysModelName;
            }
            set
            {
                waysModelName = value;
            }
        }

        public override string ScatterModelName
        {
            get
            {
                return scatterModelName;
            }
            set
            {
                scatterModelName = value;
            }
        }

        /// <summary>
        /// Clears the skip flag. Until this runs, a skip from an earlier cycle keeps blocking
        /// ShowOutcomes and cycling.
        /// </summary>
        public override void Reset()
        {
            skipPressed = false;
        }

        /// <summary>
        /// Looks up each model by its configured name. A missing payline model sets PayLineWins to
        /// null, while the scatter and ways fields take the lookup result as it is.
        /// </summary>
        public override IEnumerator FetchData()
        {
            GameEngine2.GameModel gameModel = GameEngine2.GE2GameManager.GetInstance().GameModel;
            PaylineModelStrategy paylineModel = gameModel.ComponentModel.getModel<PaylineModelStrategy>(this.PaylineModelName, string.Empty, true);
            ScatterPayModelStrategy scatterPayModel = gameModel.ComponentModel.getModel<ScatterPayModelStrategy>(this.ScatterModelName, string.Empty, true);
            WaysModelStrategy waysPayModel = gameModel.ComponentModel.getModel<WaysModelStrategy>(this.WaysModelName, string.Empty, true);

            if (paylineModel != null)
            {
                this.PayLineWins = paylineModel.PLW;
            }
            else
            {
                this.PayLineWins = null;
            }

            this.ScatterPayWins = scatterPayModel;
            this.WaysWins = waysPayModel;

            yield return null;

        }

        public override IEnumerator ShowOutcomes()
        {
            
            if (this.skipPressed)
            {
                yield break;
            }

            foreach (AWinCyclerSubStrategy winStrat in this.SubStrategies)
            {
                if (IgnoredSubStrategyNames.Contains(winStrat.name))
                    continue;

                // Each sub-strategy's ShowOutcomes is started without waiting, before FetchData
                // refreshes the results.
                this.StartCoroutine(winStrat.ShowOutcomes());
            }

            // StartCoroutine runs FetchData up to its first yield before returning, so the fresh
            // results are already in place for the check below.
            this.StartCoroutine(this.FetchData());

            // Waits only when at least one scatter, ways or payline win exists. The wait polls
            // Time.time every frame and ends after ShowOutcomesDelay seconds or on a skip.
            // Example: a delay of 2 starting at time 10 waits until Time.time reaches 12.
            if((ScatterPayWins != null && ScatterPayWins.ProcessedScatter != null && ScatterPayWins.ProcessedScatter.Count > 0) ||
               (WaysWins != null && WaysWins.ProcessedWays != null && WaysWins.ProcessedWays.Count > 0) ||
               (PayLineWins != null && PayLineWins.Length > 0))
            {
                if (this.HighlightSymbolsOnShowOutcomes)
                {
                    this.HighlightAllWinningSymbols();
                }

                float currentTime = Time.time;
                float targetTime = currentTime + this.ShowOutcomesDelay;

                while (currentTime < targetTime && !skipPressed)
                {
                    yield return null;
                    currentTime = Time.time;
                }
            }

        }

        /// <summary>
        /// Every sub-strategy is told to hide, ignored ones included, and none is awaited.
        /// </summary>
        public override IEnumerator HideOutcomes()
        {
            foreach (AWinCyclerSubStrategy winStrat in this.SubStrategies)
            {
                this.StartCoroutine(winStrat.HideOutcomes());
            }
            yield return null;
        }

        /// <summary>
        /// Builds one list of "reel,row" strings from scatter, ways and payline wins, dropping
        /// repeats and keeping first-seen order. It then converts the list back to [reel, row]
        /// arrays for each sub-strategy's HighlightSymbols, which are started without waiting.
        /// Scatter and ways entries whose length is not 2 are skipped.
        /// </summary>
        public override void HighlightAllWinningSymbols()
        {
            int i = 0;
            string tags;
            List<string> winningReelRowStrings = new List<string>();

            //============
            // Scatter Pay
            //============

            if ((ScatterPayWins != null) && (ScatterPayWins.ProcessedScatter != null))
            {
                for (i = 0; i < ScatterPayWins.ProcessedScatter.Count; i++)
                {
                    SingleScatterPayModelStrategy scatterDTO = ScatterPayWins.ProcessedScatter[i];
                    foreach (int[] reelRow in scatterDTO.ReelRowsContributing)
                    {
                        if (reelRow.Length == 2)
                        {
                            tags = reelRow[0].ToString() + "," + reelRow[1].ToString();

                            if (!winningReelRowStrings.Contains(tags))
                            {
                                winningReelRowStrings.Add(tags);
                            }
                        }
                    }
                }
            }

            //==========
            // Ways WIN
            //==========

            if ((WaysWins != null) && (WaysWins.ProcessedWays != null))
            {
                for (i = 0; i < WaysWins.ProcessedWays.Count; i++)
                {
                    SingleWaysModelStrategy waysDTO = WaysWins.ProcessedWays[i];
                    foreach (int[] reelRow in waysDTO.ReelRowsContributing)
                    {
                        if (reelRow.Length == 2)
                        {
                            tags = reelRow[0].ToString() + "," + reelRow[1].ToString();
                            if (!winningReelRowStrings.Contains(tags))
                            {
                                winningReelRowStrings.Add(tags);
                            }
                        }
                    }
                }
            }

            //==========
            // Paylines
            //==========
            if (GameEngine2.GE2GameManager.GetInstance().getCurrentStage().MetaData.Paylines != null && PayLineWins != null)
            {

                List<List<int>> parsedPaylines = GameEngine2.GE2GameManager.GetInstance().getCurrentStage().MetaData.Paylines.PaylineList;

                // Assumes PayLineWins has a length that is a multiple of 3 whenever stage
                // paylines exist.
                for (i = 0; i < PayLineWins.Length; i += 3)
                {
                    long[] winParameters = new List<long>(PayLineWins).GetRange(i, 3).ToArray();
                    //WinLine[]
                    //      payline index
                    //      number of wild symbols
                    //      payline mask
                    int paylineIndex = (int)winParameters[0];
                    int paylineMask = (int)winParameters[2];

                    // The payline index picks a row for each reel from the stage table; an index
                    // outside the table throws.
                    List<int> symbolIndecies = parsedPaylines[paylineIndex];
                    for (int reelIndex = 0; reelIndex < symbolIndecies.Count; ++reelIndex)
                    {
                        // Tests bit reelIndex of the mask. Example: mask 5 (binary 101) on payline
                        // [1,1,0,2,2] adds reel 0 row 1 and reel 2 row 0, leaving reels 1, 3 and 4
                        // out.
                        if (((paylineMask & (1 << reelIndex)) >> reelIndex) == 1)
                        {
                            // add it!
                            tags = reelIndex.ToString() + "," + symbolIndecies[reelIndex].ToString();
                            if (!winningReelRowStrings.Contains(tags))
                            {
                                winningReelRowStrings.Add(tags);
                            }
                        }
                    }
                }
            }

            // Splits each tag back into two integers. The strings serve only to compare pairs by
            // value while deduplicating.
            int[][] reelRowsContributing = winningReelRowStrings.Select(tag => tag.Split(',').Select(s => int.Parse(s)).ToArray()).ToArray();

            foreach (AWinCyclerSubStrategy winStrat in this.SubStrategies)
            {
                this.StartCoroutine(winStrat.HighlightSymbols(reelRowsContributing));
            }
        }

        /// <summary>
        /// Uses loop -1, so passes repeat until EndCycleOutcomes or a skip stops them. The handle
        /// is kept so EndCycleOutcomes can stop this coroutine.
        /// </summary>
        public override void CycleOutcomes()
        {
            if (this.skipPressed)
            {
                return;
            }
            LastStartedCoroutine = this.StartCoroutine(this.CycleSingleOutcomes(-1));
        }

        /// <summary>
        /// Runs one pass and marks NextEvent for dispatch when the pass ends. The pass is started,
        /// not awaited, so this returns after one frame.
        /// </summary>
        public override IEnumerator CycleOutcomesOnce()
        {
            nextEventActive = true;
            LastStartedCoroutine = this.StartCoroutine(this.CycleSingleOutcomes(1));
            yield return null;
        }

        /// <summary>
        /// loop counts the remaining passes. Positive values drop by one per pass, and negative
        /// values never reach zero, so -1 repeats until stopped.
        /// </summary>
        public virtual IEnumerator CycleSingleOutcomes(int loop = -1)
        {
            if (this.skipPressed)
            {
                yield break;
            }

            this.isCyclingOutcomes = true;

            // Reloads payline wins by PaylineModelName, as FetchData does; a null result keeps
            // the previous value.
            GameEngine2.ModelStrategies.PaylineModelStrategy paylineModel = GameEngine2.GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<GameEngine2.ModelStrategies.PaylineModelStrategy>(this.PaylineModelName, string.Empty, true);
            if ((paylineModel != null) && (paylineModel.PLW != null))
            {
                this.PayLineWins = paylineModel.PLW;
            }

            int i = 0;
            int numScatter = 0;
            int numWays = 0;
            int numPaylines = 0;
            // Scatter and ways results are not reloaded here and stay as FetchData last left them.
            if ((ScatterPayWins != null) && (ScatterPayWins.ProcessedScatter != null) && (ScatterPayWins.ProcessedScatter.Count > 0))
            {
                numScatter = ScatterPayWins.ProcessedScatter.Count;
            }
            if ((WaysWins != null) && (WaysWins.ProcessedWays != null) && (WaysWins.ProcessedWays.Count > 0))
            {
                numWays = WaysWins.ProcessedWays.Count;
            }
            if ((PayLineWins != null) && (PayLineWins.Length > 0))
            {
                numPaylines = PayLineWins.Length;
            }

            // With no wins at all, no pass runs, but a pending NextEvent is still dispatched
            // below.
            if (numWays == 0 && numScatter == 0 && numPaylines == 0)
            {
                loop = 0;
            }

            while (loop != 0)
            {
                //============
                // Scatter Pay
                //============

                if ((ScatterPayWins != null) && (ScatterPayWins.ProcessedScatter != null))
                {
                    for (i = 0; i < ScatterPayWins.ProcessedScatter.Count; i++)
                    {
                        // Each win goes to every non-ignored sub-strategy. Those with EvalType
                        // "Wait" or "wait" finish before the next sub-strategy starts, and the
                        // others overlap. The ways and payline sections repeat this pattern.
                        foreach (AWinCyclerSubStrategy winStrat in this.SubStrategies)
                        {
                            // Ends the whole coroutine, including later sections and passes,
                            // without dispatching NextEvent.
                            if (!this.isCyclingOutcomes)
                            {
                                yield break;
                            }

                            if (IgnoredSubStrategyNames.Contains(winStrat.name))
                                continue;

                            if ((winStrat.EvalType == "Wait") || (winStrat.EvalType == "wait"))
                            {
                                yield return this.StartCoroutine(winStrat.CycleScatterPayOutcome(ScatterPayWins.ProcessedScatter[i]));
                            }
                            else
                            {
                                this.StartCoroutine(winStrat.CycleScatterPayOutcome(ScatterPayWins.ProcessedScatter[i]));
                            }

                        }

                        // The gap is at least 0.1 seconds: a CycleGapWaitTime of 0 or less still
                        // waits 0.1, while a value of 2 waits 2 seconds. A skip cuts the gap
                        // short.
                        float currentTime = Time.time;
                        float targetTime = currentTime + System.Math.Max(.1f, this.CycleGapWaitTime);
                        while (currentTime < targetTime && !skipPressed)
                        {
                            yield return null;
                            currentTime = Time.time;
                        }

                        // skip, reset to not cycling and break loop
                        if (skipPressed)
                        {
                            // Nothing exits here. The coroutine leaves at the next sub-strategy
                            // check, so a skip after the final win of a single pass lets it run on
                            // to the NextEvent dispatch.
                            this.isCyclingOutcomes = false;
                        }
                    }
                }

                //==========
                // Ways Win
                //==========

                if ((WaysWins != null) && (WaysWins.ProcessedWays != null))
                {
                    for (i = 0; i < WaysWins.ProcessedWays.Count; i++)
                    {
                        foreach (AWinCyclerSubStrategy winStrat in this.SubStrategies)
                        {
                            if (!this.isCyclingOutcomes)
                            {
                                yield break;
                            }

                            if (IgnoredSubStrategyNames.Contains(winStrat.name))
                                continue;

                            if ((winStrat.EvalType == "Wait") || (winStrat.EvalType == "wait"))
                            {
                                yield return this.StartCoroutine(winStrat.CycleWaysWinOutcome(WaysWins.ProcessedWays[i]));
                            }
                            else
                            {
                                this.StartCoroutine(winStrat.CycleWaysWinOutcome(WaysWins.ProcessedWays[i]));
                            }

                        }

                        float currentTime = Time.time;
                        float targetTime = currentTime + System.Math.Max(.1f, this.CycleGapWaitTime);
                        while (currentTime < targetTime && !skipPressed)
                        {
                            yield return null;
                            currentTime = Time.time;
                        }

                        // skip, reset to not cycling and break loop
                        if (skipPressed)
                        {
                            this.isCyclingOutcomes = false;
                        }
                    }
                }

                //============
                // Paylines
                //============

                if (PayLineWins != null)
                {
                    // PayLineWins is read as consecutive triples, each passed whole to every
                    // sub-strategy. GetRange throws if fewer than three values remain at the end.
                    for (i = 0; i < PayLineWins.Length; i += 3)
                    {

                        long[] winParameters = new List<long>(PayLineWins).GetRange(i, 3).ToArray();

                        //WinLine[]
                        //      payline index
                        //      number of wild symbols
                        //      payline mask

                        foreach (AWinCyclerSubStrategy winStrat in this.SubStrategies)
                        {

                            if (!this.isCyclingOutcomes)
                            {
                                yield break;
                            }

                            if (IgnoredSubStrategyNames.Contains(winStrat.name))
                                continue;

                            if ((winStrat.EvalType == "Wait") || (winStrat.EvalType == "wait"))
                            {
                                yield return this.StartCoroutine(winStrat.CyclePaylineOutcome(winParameters));
                            }
                            else
                            {
                                this.StartCoroutine(winStrat.CyclePaylineOutcome(winParameters));
                            }
                        }

                        float currentTime = Time.time;
                        float targetTime = currentTime + System.Math.Max(.1f, this.CycleGapWaitTime);
                        while (currentTime < targetTime && !skipPressed)
                        {
                            yield return null;
                            currentTime = Time.time;
                        }

                        // skip, reset to not cycling and break loop
                        if (skipPressed)
                        {
                            this.isCyclingOutcomes = false;
                        }
                    }
                }

                // Yields one frame between passes.
                yield return null;

                if (loop > 0) { loop--; }
            }

            // Only a CycleOutcomesOnce run reaches this with the flag set. The flag is cleared so
            // the event is sent once, and a null or empty NextEvent sends nothing.
            if (nextEventActive && !string.IsNullOrEmpty(NextEvent)) {
                GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.CHANGE_STATE, NextEvent);
                nextEventActive = false;
            }
        }
        
        /// <summary>
        /// Gathers the same deduplicated [reel, row] pairs as HighlightAllWinningSymbols. Ignored
        /// names are not filtered here.
        /// </summary>
        public override IEnumerator PreCycleEvents()
        {
            int i = 0;
            List<string> winningReelRowStrings = new List<string>();
            string reelRowString;

            //============
            // Scatter Pay
            //============

            if ((ScatterPayWins != null) && (ScatterPayWins.ProcessedScatter != null))
            {
                for (i = 0; i < ScatterPayWins.ProcessedScatter.Count; i++)
                {
                    SingleScatterPayModelStrategy scatterDTO = ScatterPayWins.ProcessedScatter[i];
                    foreach (int[] reelRow in scatterDTO.ReelRowsContributing)
                    {
                        if (reelRow.Length == 2)
                        {
                            reelRowString = reelRow[0].ToString() + "," + reelRow[1].ToString();

                            if (!winningReelRowStrings.Contains(reelRowString))
                            {
                                winningReelRowStrings.Add(reelRowString);
                            }
                        }
                    }
                }
            }

            //==========
            // Ways WIN
            //==========

            if ((WaysWins != null) && (WaysWins.ProcessedWays != null))
            {
                for (i = 0; i < WaysWins.ProcessedWays.Count; i++)
                {
                    SingleWaysModelStrategy waysDTO = WaysWins.ProcessedWays[i];
                    foreach (int[] reelRow in waysDTO.ReelRowsContributing)
                    {
                        if (reelRow.Length == 2)
                        {
                            reelRowString = reelRow[0].ToString() + "," + reelRow[1].ToString();
                            if (!winningReelRowStrings.Contains(reelRowString))
                            {
                                winningReelRowStrings.Add(reelRowString);
                            }
                        }
                    }
                }
            }

            //==========
            // Paylines
            //==========
            if (GameEngine2.GE2GameManager.GetInstance().getCurrentStage().MetaData.Paylines != null && PayLineWins != null)
            {

                List<List<int>> parsedPaylines = GameEngine2.GE2GameManager.GetInstance().getCurrentStage().MetaData.Paylines.PaylineList;

                // Assumes PayLineWins has a length that is a multiple of 3 whenever stage
                // paylines exist.
                for (i = 0; i < PayLineWins.Length; i += 3)
                {
                    long[] winParameters = new List<long>(PayLineWins).GetRange(i, 3).ToArray();
                    //WinLine[]
                    //      payline index
                    //      number of wild symbols
                    //      payline mask
                    int paylineIndex = (int)winParameters[0];
                    int paylineMask = (int)winParameters[2];

                    List<int> symbolIndecies = parsedPaylines[paylineIndex];
                    for (int reelIndex = 0; reelIndex < symbolIndecies.Count; ++reelIndex)
                    {
                        if (((paylineMask & (1 << reelIndex)) >> reelIndex) == 1)
                        {
                            // add it!
                            reelRowString = reelIndex.ToString() + "," + symbolIndecies[reelIndex].ToString();
                            if (!winningReelRowStrings.Contains(reelRowString))
                            {
                                winningReelRowStrings.Add(reelRowString);
                            }
                        }
                    }
                }
            }

            int[][] reelRowsContributing = winningReelRowStrings.Select(tags => tags.Split(',').Select(s => int.Parse(s)).ToArray()).ToArray();

            foreach (AWinCyclerSubStrategy winStrat in this.SubStrategies)
            {
                // Each PrePaylineEvent is awaited in list order. A slow one, such as
                // TallSymbolTransformation's one-second wait, therefore delays every later
                // sub-strategy.
                yield return this.StartCoroutine(winStrat.PrePaylineEvent(reelRowsContributing));
            }

            yield break;
        }

        /// <summary>
        /// Clearing isCyclingOutcomes makes a cycle started elsewhere leave at its next check.
        /// StopCoroutine stops only the stored outer coroutine; sub-strategy coroutines it already
        /// started run on, and each sub-strategy's EndCycleOutcomes is started without waiting.
        /// </summary>
        public override IEnumerator EndCycleOutcomes()
        {
            this.isCyclingOutcomes = false;
            if (LastStartedCoroutine != null)
            {
                this.StopCoroutine(LastStartedCoroutine);
            }
            LastStartedCoroutine = null;
            foreach (AWinCyclerSubStrategy winStrat in this.SubStrategies)
            {
                this.StartCoroutine(winStrat.EndCycleOutcomes());
            }
            yield return null;
        }

        /// <summary>
        /// Runs only when the component model reports a trigger. Ignored sub-strategies are
        /// skipped, and "Wait" ones are awaited in order.
        /// </summary>
        public override IEnumerator ShowBonusHighlight()
        {
            if (GE2GameManager.GetInstance().GameModel.ComponentModel.getAnyTriggered())
            {
                foreach (AWinCyclerSubStrategy winStrat in this.SubStrategies)
                {
                    if (IgnoredSubStrategyNames.Contains(winStrat.name))
                        continue;

                    if ((winStrat.EvalType == "Wait") || (winStrat.EvalType == "wait"))
                    {
                        yield return this.StartCoroutine(winStrat.ShowBonusHighlight());
                    }
                    else
                    {
                        this.StartCoroutine(winStrat.ShowBonusHighlight());
                    }
                }
            }
        }

        /// <summary>
        /// Unlike ShowBonusHighlight, this runs without a trigger check and includes ignored
        /// sub-strategies.
        /// </summary>
        public override IEnumerator HideBonusHighlight()
        {
            foreach (AWinCyclerSubStrategy winStrat in this.SubStrategies)
            {
                if ((winStrat.EvalType == "Wait") || (winStrat.EvalType == "wait"))
                {
                    yield return this.StartCoroutine(winStrat.HideBonusHighlight());
                }
                else
                {
                    this.StartCoroutine(winStrat.HideBonusHighlight());
                }
            }
            yield return null;
        }

        /// <summary>
        /// Replaces the ignore list with a fresh copy of the given names, so later changes to the
        /// array have no effect. A null array throws in the foreach.
        /// </summary>
        public void SetIgnoredSubStrategies (string[] parameters) {
            ignoredSubStrategyNames = new List<string>();
            foreach(string param in parameters) {
                ignoredSubStrategyNames.Add(param);
            }
        }

        /// <summary>
        /// Swaps in a new empty list rather than clearing, so a list obtained earlier through
        /// IgnoredSubStrategyNames keeps its contents.
        /// </summary>
        public void ClearIgnoredSubStrategies () {
            ignoredSubStrategyNames = new List<string>();
        }

        public override IEnumerator CleanUp()
        {
           yield return null;
        }



    }
}
