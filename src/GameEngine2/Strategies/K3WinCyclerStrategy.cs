/*
 * Drives the win presentation by sending outcome events to a list of sub-strategies. FetchData
 * reads the payline, scatter and ways win models from the game model by name into fields.
 * CycleSingleOutcomes then steps through scatter wins, ways wins and payline wins in that order
 * and hands each win to every sub-strategy not ignored. It waits for sub-strategies whose EvalType
 * is "Wait" or "wait" and starts the rest without waiting. HighlightAllWinningSymbols and
 * PreCycleEvents merge win positions into distinct reel/row pairs for the sub-strategies. The
 * shared isCyclingOutcomes flag lets EndCycleOutcomes stop a running cycle, and ignored
 * sub-strategies still receive the highlight, hide, end and cleanup calls.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GameEngine2.ModelStrategies;

namespace GameEngine2.Strategies
{
    public class K3WinCyclerStrategy : AWinCyclerStrategy
    {
        /// <summary>
        /// Flat array of payline wins, read three values at a time: index 0 of each triple is the
        /// payline index and index 2 a bit mask of contributing reels. The triple loops need its
        /// length to be a multiple of three. Null means no payline model was found.
        /// </summary>
        protected long[] PayLineWins = new long[0];
        /// <summary>
        /// This field and the next are replaced by FetchData with whatever getModel returns, which
        /// may be null, so every reader checks for null.
        /// </summary>
        protected ScatterPayModelStrategy ScatterPayWins = new ScatterPayModelStrategy();
        protected WaysModelStrategy WaysWins = new WaysModelStrategy();
        /// <summary>
        /// Set when a cycle starts and cleared by EndCycleOutcomes or at the end of
        /// CycleSingleOutcomes. The cycle loops check it before each sub-strategy call and exit at
        /// once when it is false.
        /// </summary>
        protected bool isCyclingOutcomes = false;
        protected List<AWinCyclerSubStrategy> subStrategies;
        /// <summary>
        /// Compared with each sub-strategy's name by exact string match.
        /// </summary>
        private List<string> ignoredSubStrategyNames = new List<string>();
        protected List<ASlotReelStrategy> slotReelStrategies;
        protected float showOutcomesDelay;
        protected bool highlightSymbolsOnShowOutcomes;

        /// <summary>
        /// Names passed to getModel to find the three win models; they can be changed through the
        /// matching properties.
        /// </summary>
        protected string paylineModelName = "GarvetraPaylineModelStrategy";
        protected string waysModelName = "GarvetraWaysModelStrategy";
        protected string scatterModelName = "GarvetraScatterPayModelStrategy";

        public K3WinCyclerStrategy()
        {

        }

        /// <summary>
        /// Runs each sub-strategy's Init in list order and waits for one to finish before starting
        /// the next. All of them get the same reel strategies and timing values. SubStrategies must
        /// be assigned first.
        /// </summary>
        public override IEnumerator Init()
        {
            foreach (AWinCyclerSubStrategy subStrategy in this.SubStrategies)
            {
                yield return StartCoroutine(subStrategy.Init(this.SlotReelStrategies, this.ResolveSpeed, this.WaitTime));
            }
            yield return null;
        }

        public override List<AWinCyclerSubStrategy> SubStrategies
        {
            get
            {
                return this.subStrategies;
            }
            set
            {
                this.subStrategies = value;
            }
        }

        public List<string> IgnoredSubStrategyNames
        {
            get
            {
                return this.ignoredSubStrategyNames;
            }
            set
            {
                this.ignoredSubStrategyNames = value;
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
                return this.showOutcomesDelay;
            }
            set
            {
                this.showOutcomesDelay = value;
            }
        }

        protected float resolveSpeed
        {
            get;
            set;
        }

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

        protected float waitTime
        {
            get;
            set;
        }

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

        public override bool HighlightSymbolsOnShowOutcomes
        {
            get
            {
                return this.highlightSymbolsOnShowOutcomes;
            }
            set
            {
                this.highlightSymbolsOnShowOutcomes = value;
            }
        }

        /// <summary>
        /// Pause in seconds after each single win is presented, before moving on to the next one.
        /// </summary>
        public float CycleGapWaitTime
        {
            get;
            set;
        }

        /// <summary>
        /// Always reports null and discards any assigned value.
        /// </summary>
        public override string NextEvent
        {
            get { return null; }
            set { }
        }

        public override string PaylineModelName
        {
            get
            {
                return this.paylineModelName;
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
                return this.waysModelName;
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
                return this.scatterModelName;
            }
            set
            {
                scatterModelName = value;
            }
        }

        public override void Reset() { }

        /// <summary>
        /// Looks up the three win models by their configured names. Only the payline model's PLW
        /// array is kept, while the scatter and ways models are stored whole. A missing payline
        /// model sets PayLineWins to null, which the highlight and cycle code treat as no payline
        /// wins.
        /// </summary>
        public override IEnumerator FetchData()
        {
            GameModel model = GE2GameManager.GetInstance().GameModel;

            PaylineModelStrategy paylineModel = model.ComponentModel.getModel<PaylineModelStrategy>(this.PaylineModelName, string.Empty, true);
            ScatterPayModelStrategy scatterPayModel = model.ComponentModel.getModel<ScatterPayModelStrategy>(this.ScatterModelName, string.Empty, true);
            WaysModelStrategy waysPayModel = model.ComponentModel.getModel<WaysModelStrategy>(this.WaysModelName, string.Empty, true);

            if (paylineModel != null)
            {
                PayLineWins = paylineModel.PLW;
            }
            else
            {
                PayLineWins = null;
            }

            ScatterPayWins = scatterPayModel;
            WaysWins = waysPayModel;

            yield return null;
        }

        /// <summary>
        /// Starts ShowOutcomes on each sub-strategy not ignored, without waiting, then starts
        /// FetchData. Unity runs a started coroutine up to its first yield at once, so the win
        /// fields are filled before this method yields.
        /// </summary>
        public override IEnumerator ShowOutcomes()
        {
            foreach (AWinCyclerSubStrategy substrats in this.SubStrategies)
            {
                if (!IgnoredSubStrategyNames.Contains(substrats.name))
                {
                    StartCoroutine(substrats.ShowOutcomes());
                }
            }
            StartCoroutine(FetchData());
            yield return null;
        }

        /// <summary>
        /// Starts HideOutcomes on every sub-strategy, ignored ones included, without waiting for
        /// any of them.
        /// </summary>
        public override IEnumerator HideOutcomes()
        {
            foreach (AWinCyclerSubStrategy subStrategy in this.SubStrategies)
            {
                StartCoroutine(subStrategy.HideOutcomes());
            }
            yield return null;
        }

        /// <summary>
        /// Builds one deduplicated set of winning positions from scatter, ways and payline wins. It
        /// then starts every sub-strategy's HighlightSymbols with that set and does not wait.
        /// Positions are kept as "reel,row" strings so List.Contains can find duplicates, and they
        /// are parsed back into two-element int arrays at the end.
        /// </summary>
        public override void HighlightAllWinningSymbols()
        {
            int i = 0;
            string reelRowString = "";

            List<string> winningReelRowStrings = new List<string>();


            if (ScatterPayWins != null && ScatterPayWins.ProcessedScatter != null)
            {
                for (i = 0; i < ScatterPayWins.ProcessedScatter.Count; i++)
                {
                    SingleScatterPayModelStrategy winInfo = ScatterPayWins.ProcessedScatter[i];
                    foreach (int[] reelRow in winInfo.ReelRowsContributing)
                    {
                        // Pairs of any other length are skipped, so only reel/row pairs reach the
                        // sub-strategies.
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

            if (WaysWins != null && WaysWins.ProcessedWays != null)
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

            // Payline wins are skipped when PayLineWins is null, as when no payline model was
            // found.
            if (GE2GameManager.GetInstance().getCurrentStage().MetaData.Paylines != null && PayLineWins != null)
            {
                List<List<int>> parsedPaylines = GE2GameManager.GetInstance().getCurrentStage().MetaData.Paylines.PaylineList;

                // The payline index of each triple picks a list of row indices, one per reel, from
                // the stage metadata. Each set bit of the mask marks a reel whose position counts.
                // Example: payline rows [0,1,2,1,0] with mask 7 (binary 00111) give positions 0,0
                // then 1,1 then 2,2, and reels 3 and 4 are left out.
                for (i = 0; i < PayLineWins.Length; i += 3)
                { 
                    // Copies the whole array into a list for each triple just to take three
                    // values; winParameters[1] is not read in this method.
                    long[] winParameters = (new List<long>(PayLineWins)).GetRange(i, 3).ToArray();
                    int paylineIndex = (int)winParameters[0];
                    int paylineMask = (int)winParameters[2];

                    List<int> symbolIndecies = parsedPaylines[paylineIndex];

                    for (int reelIndex = 0; reelIndex < symbolIndecies.Count; reelIndex++)
                    {
                        // Shifts the masked bit back down, so the test is true only when bit
                        // reelIndex of the mask is set.
                        if ((paylineMask & (1 << reelIndex)) >> reelIndex == 1)
                        {
                            reelRowString = reelIndex.ToString() + "," + symbolIndecies[reelIndex].ToString();
                            if (!winningReelRowStrings.Contains(reelRowString))
                            {
                                winningReelRowStrings.Add(reelRowString);
                            }
                        }
                    }
                }
            }

            // Example: the strings "0,0" and "2,1" become the arrays {0,0} and {2,1}.
            int[][] reelRowsContributing = winningReelRowStrings.Select(tags => tags.Split(',').Select(s => int.Parse(s)).ToArray()).ToArray();
            foreach (AWinCyclerSubStrategy subStrategy in this.SubStrategies)
                StartCoroutine(subStrategy.HighlightSymbols(reelRowsContributing));

        }
        /// <summary>
        /// Collects positions the same way as HighlightAllWinningSymbols, but from ways and payline
        /// wins only, leaving scatter wins out. It then runs each sub-strategy's PrePaylineEvent
        /// with them one after another, waiting for each. PayLineWins is refreshed from the payline
        /// model first, but keeps its earlier value if the model or its PLW is null.
        /// </summary>
        public override IEnumerator PreCycleEvents()
        {
            int i = 0;
            PaylineModelStrategy paylineModel =
                GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<PaylineModelStrategy>(this.PaylineModelName);
            if (paylineModel != null && paylineModel.PLW != null)
            {
                PayLineWins = paylineModel.PLW;
            }
            List<string> winningReelRowStrings = new List<string>();
            string reelRowString;


            if (WaysWins != null && WaysWins.ProcessedWays != null)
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

            if (GE2GameManager.GetInstance().getCurrentStage().MetaData.Paylines != null && PayLineWins != null)
            {
                List<List<int>> parsedPaylines = GE2GameManager.GetInstance().getCurrentStage().MetaData.Paylines.PaylineList;

                for (i = 0; i < PayLineWins.Length; i += 3)
                {
                    long[] winParameters = (new List<long>(PayLineWins)).GetRange(i, 3).ToArray();
                    int paylineIndex = (int)winParameters[0];
                    int paylineMask = (int)winParameters[2];

                    List<int> symbolIndecies = parsedPaylines[paylineIndex];

                    for (int reelIndex = 0; reelIndex < symbolIndecies.Count; reelIndex++)
                    {
                        if ((paylineMask & (1 << reelIndex)) >> reelIndex == 1)
                        {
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

            foreach (AWinCyclerSubStrategy subStrategy in this.SubStrategies)
                yield return StartCoroutine(subStrategy.PrePaylineEvent(reelRowsContributing));
        }

        /// <summary>
        /// Starts a cycle that never ends by itself: a loop value of -1 is never counted down, so
        /// it repeats until isCyclingOutcomes is cleared or the coroutine is stopped.
        /// </summary>
        public override void CycleOutcomes()
        {
            StartCoroutine(CycleSingleOutcomes());
        }

        /// <summary>
        /// Starts a single pass and returns after one frame, without waiting for the pass to
        /// finish.
        /// </summary>
        public override IEnumerator CycleOutcomesOnce()
        {
            StartCoroutine(CycleSingleOutcomes(1));
            yield return null;
        }
        /// <summary>
        /// loop is the number of passes: a positive value counts down once per pass, and any
        /// negative value repeats without end. With no scatter, ways or payline wins, loop is
        /// forced to 0, so the method goes straight to hiding the bonus highlight and cleaning up.
        /// Example: loop 2 with one ways win presents that win twice, then cleans up.
        /// </summary>
        public virtual IEnumerator CycleSingleOutcomes(int loop = -1)
        {
            this.isCyclingOutcomes = true;

            PaylineModelStrategy paylineModel =
                GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<PaylineModelStrategy>(this.PaylineModelName);
            // Refreshed each time a cycle starts, so the cycle uses the latest payline wins even
            // if FetchData was not run.
            if (paylineModel != null && paylineModel.PLW != null)
            {
                PayLineWins = paylineModel.PLW;
            }

            int i = 0;
            int numScatter = 0;
            int numWays = 0;
            int numPaylines = 0;

            if (ScatterPayWins != null && ScatterPayWins.ProcessedScatter != null && ScatterPayWins.ProcessedScatter.Count > 0)
            {
                numScatter = ScatterPayWins.ProcessedScatter.Count;
            }
            if (WaysWins != null && WaysWins.ProcessedWays != null && WaysWins.ProcessedWays.Count > 0)
            {
                numWays = WaysWins.ProcessedWays.Count;
            }
            // Counts array entries, three per win; only whether it is zero matters here.
            if (PayLineWins != null && PayLineWins.Length > 0)
            {
                numPaylines = PayLineWins.Length;
            }
            if (numWays == 0 && numScatter == 0 && numPaylines == 0)
            {
                loop = 0;
            }
            while (loop != 0)
            {
                if (ScatterPayWins != null && ScatterPayWins.ProcessedScatter != null)
                {
                    for (i = 0; i < ScatterPayWins.ProcessedScatter.Count; i++)
                    {
                        foreach (AWinCyclerSubStrategy subStrategy in this.SubStrategies)
                        {
                            // Checked before every sub-strategy call. Leaving through yield break
                            // skips the HideBonusHighlight and CleanUp calls at the end of this
                            // method.
                            if (!isCyclingOutcomes) { yield break; }
                            if (!IgnoredSubStrategyNames.Contains(subStrategy.name))
                            {
                                // Wait-type sub-strategies hold the cycle until their outcome
                                // coroutine ends; any other EvalType runs alongside the cycle.
                                if (subStrategy.EvalType == "Wait" || subStrategy.EvalType == "wait")
                                {
                                    yield return StartCoroutine(subStrategy.CycleScatterPayOutcome(ScatterPayWins.ProcessedScatter[i]));
                                }
                                else
                                {
                                    StartCoroutine(subStrategy.CycleScatterPayOutcome(ScatterPayWins.ProcessedScatter[i]));
                                }
                            }
                        }
                        yield return new WaitForSeconds(this.CycleGapWaitTime);
                    }
                }

                // Runs whenever the ways model has a list, even an empty one. All winning symbols
                // are highlighted, the cycle pauses for showOutcomesDelay, and every sub-strategy,
                // ignored ones included, ends its display before and after the single ways wins.
                // If payline wins exist too, the payline block repeats the highlight.
                if (WaysWins != null && WaysWins.ProcessedWays != null)
                {
                    // Highlight Winning Symbols
                    this.HighlightAllWinningSymbols();
                    yield return new WaitForSeconds(this.showOutcomesDelay);

                    foreach (AWinCyclerSubStrategy subStrategy in this.SubStrategies)
                        yield return StartCoroutine(subStrategy.EndCycleOutcomes());

                    for (i = 0; i < WaysWins.ProcessedWays.Count; i++)
                    {
                        foreach (AWinCyclerSubStrategy subStrategy in this.SubStrategies)
                        {
                            if (!isCyclingOutcomes) { yield break; }
                            if (!IgnoredSubStrategyNames.Contains(subStrategy.name))
                            {
                                if (subStrategy.EvalType == "Wait" || subStrategy.EvalType == "wait")
                                {
                                    yield return StartCoroutine(subStrategy.CycleWaysWinOutcome(WaysWins.ProcessedWays[i]));
                                }
                                else
                                {
                                    StartCoroutine(subStrategy.CycleWaysWinOutcome(WaysWins.ProcessedWays[i]));
                                }
                            }
                        }
                        yield return new WaitForSeconds(this.CycleGapWaitTime);
                    }

                    foreach (AWinCyclerSubStrategy subStrategy in this.SubStrategies)
                        yield return StartCoroutine(subStrategy.EndCycleOutcomes());
                }


                if (PayLineWins != null)
                {
                    // Highlight Winning Symbols
                    this.HighlightAllWinningSymbols();
                    yield return new WaitForSeconds(this.showOutcomesDelay);

                    foreach (AWinCyclerSubStrategy subStrategy in this.SubStrategies)
                        yield return StartCoroutine(subStrategy.EndCycleOutcomes());

                    for (i = 0; i < PayLineWins.Length; i += 3)
                    {
                        long[] winParameters = (new List<long>(PayLineWins)).GetRange(i, 3).ToArray();

                        foreach (AWinCyclerSubStrategy subStrategy in this.SubStrategies)
                        {
                            // A null entry is logged and skipped instead of being called.
                            if (subStrategy != null)
                            {
                                if (!isCyclingOutcomes) { yield break; }
                                if (!IgnoredSubStrategyNames.Contains(subStrategy.name))
                                {
                                    if (subStrategy.EvalType == "Wait" || subStrategy.EvalType == "wait")
                                    {
                                        yield return StartCoroutine(subStrategy.CyclePaylineOutcome(winParameters));
                                    }
                                    else
                                    {
                                        StartCoroutine(subStrategy.CyclePaylineOutcome(winParameters));
                                    }
                                }

                            }
                            else 
                            {
                                Debug.Log("WARNING: subStrategy in K3WinCyclerStrategy is NULL");
                            }
                        }
                        yield return new WaitForSeconds(this.CycleGapWaitTime);
                    }

                    foreach (AWinCyclerSubStrategy subStrategy in this.SubStrategies)
                        yield return StartCoroutine(subStrategy.EndCycleOutcomes());
                }


                // Yields one frame at the end of every pass, before the loop count is checked.
                yield return null;

                if (loop > 0)
                {
                    loop--;
                }
            }

            // Reached only when the loop ends normally: bonus highlights are hidden, then
            // sub-strategies are cleaned up, and only then is the flag cleared.
            yield return StartCoroutine(this.HideBonusHighlight());
            yield return StartCoroutine(this.CleanUp());
            this.isCyclingOutcomes = false;

        }

        /// <summary>
        /// Clears the flag first so a running cycle leaves at its next check, then starts each
        /// sub-strategy's EndCycleOutcomes, which Unity runs up to its first yield at once.
        /// StopAllCoroutines then halts every coroutine this component started, including those and
        /// any running CycleSingleOutcomes, so a stopped cycle never reaches its own cleanup.
        /// </summary>
        public override IEnumerator EndCycleOutcomes()
        {
            this.isCyclingOutcomes = false;

            foreach (AWinCyclerSubStrategy subStrategy in this.SubStrategies)
                StartCoroutine(subStrategy.EndCycleOutcomes());
            this.StopAllCoroutines();

            yield return null;
        }

        /// <summary>
        /// Does nothing unless getAnyTriggered returns true. Ignored sub-strategies are skipped,
        /// and Wait-type ones are waited for in list order.
        /// </summary>
        public override IEnumerator ShowBonusHighlight()
        {
            if (GE2GameManager.GetInstance().GameModel.ComponentModel.getAnyTriggered())
            {
                foreach (AWinCyclerSubStrategy subStrategy in this.SubStrategies)
                {
                    if (!IgnoredSubStrategyNames.Contains(subStrategy.name))
                    {
                        if (subStrategy.EvalType == "Wait" || subStrategy.EvalType == "wait")
                        {
                            yield return StartCoroutine(subStrategy.ShowBonusHighlight());
                        }
                        else
                        {
                            StartCoroutine(subStrategy.ShowBonusHighlight());
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Unlike ShowBonusHighlight, this calls every sub-strategy, ignored ones included;
        /// Wait-type ones are waited for in turn.
        /// </summary>
        public override IEnumerator HideBonusHighlight()
        {
            foreach (AWinCyclerSubStrategy subStrategy in this.SubStrategies)
            {
                if (subStrategy.EvalType == "Wait" || subStrategy.EvalType == "wait")
                {
                    yield return StartCoroutine(subStrategy.HideBonusHighlight());
                }
                else
                {
                    StartCoroutine(subStrategy.HideBonusHighlight());
                }
            }
            yield return null;
        }

        /// <summary>
        /// Sends the call the same way as HideBonusHighlight: every sub-strategy gets it, and
        /// Wait-type ones are waited for in list order.
        /// </summary>
        public override IEnumerator CleanUp()
        {
            foreach (AWinCyclerSubStrategy subStrategy in this.SubStrategies)
            {
                if (subStrategy.EvalType == "Wait" || subStrategy.EvalType == "wait")
                {
                    yield return StartCoroutine(subStrategy.CleanUp());
                }
                else
                {
                    StartCoroutine(subStrategy.CleanUp());
                }
            }
            yield return null;
        }

        /// <summary>
        /// Replaces the ignored list with a new list holding the given names, so later changes to
        /// the array do not affect it. parameters must not be null.
        /// </summary>
        public void SetIgnoredSubStrategies(string[] parameters)
        {
            this.IgnoredSubStrategyNames = new List<string>();
            foreach (string str in parameters)
            {
                this.IgnoredSubStrategyNames.Add(str);
            }
        }

        /// <summary>
        /// Empties the ignored list, so every sub-strategy receives outcome and show calls again.
        /// </summary>
        public void ClearIgnoredSubStrategies()
        {
            this.IgnoredSubStrategyNames = new List<string>();
        }
    }
}
