/*
 * Coordinates a set of win-cycler sub-strategies that display slot wins. It reads scatter, ways
 * and payline results from the game model, turns them into reel/row positions, and forwards
 * highlight, cycle and bonus calls to each sub-strategy. FetchData copies the model results into
 * the shared fields PayLineWins, ScatterPayWins and WaysWins, and ShowOutcomes,
 * HighlightAllWinningSymbols, PreCycleEvents and CycleSingleOutcomes then read those fields.
 * Sub-strategies whose EvalType is "Wait" or "wait" are awaited one after another; the others are
 * started and left running. The isCyclingOutcomes flag lets EndCycleOutcomes stop a cycle that is
 * in progress.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using GameEngine2;
using GameEngine2.ModelStrategies;

namespace GameEngine2.Strategies
{
    public class GarvetraMultiWinCyclerStrategy : AWinCyclerStrategy
    {
		/// <summary>
		/// Set true when a cycle starts and false when it ends or when EndCycleOutcomes runs; the
		/// cycle loop checks it before every sub-strategy call.
		/// </summary>
		protected bool isCyclingOutcomes;
		protected List<AWinCyclerSubStrategy> subStrategies;
        /// <summary>
        /// Only ShowOutcomes, the cycling loop and ShowBonusHighlight compare sub-strategy names
        /// against this list. The setters replace the list rather than changing it, so a reference
        /// taken earlier through the property keeps its old contents.
        /// </summary>
        private List<string> ignoredSubStrategyNames = new List<string>();

		/// <summary>
		/// Flat array of payline wins read three values at a time: the first is the payline index
		/// and the third is a bit mask of reels on that line, while the middle value is not read in
		/// this class. Its length must be a multiple of three, since GetRange(i, 3) throws when
		/// fewer than three values remain. It starts empty, and FetchData may set it to null.
		/// </summary>
		protected long[] PayLineWins = new long[]{};
		/// <summary>
		/// FetchData replaces this with the model found by name, which may be null, so every reader
		/// null-checks it and its processed list.
		/// </summary>
		protected ScatterPayModelStrategy ScatterPayWins = new ScatterPayModelStrategy();
        protected WaysModelStrategy WaysWins = new WaysModelStrategy();

        /// <summary>
        /// Initialises each sub-strategy in list order with this strategy's reels, resolve speed
        /// and wait time, waiting for each one to finish before starting the next; SubStrategies
        /// must be assigned first or the loop throws.
        /// </summary>
        public override IEnumerator Init()
		{
			foreach (AWinCyclerSubStrategy subStrategy in SubStrategies)
			{
				yield return StartCoroutine(subStrategy.Init(this.SlotReelStrategies, this.ResolveSpeed, this.WaitTime));
			}
			
			yield return null;
		}

		#region Properties

		public override List<AWinCyclerSubStrategy> SubStrategies {
			get { return subStrategies; }
			set { subStrategies = value; }
		}

		public List<string> IgnoredSubStrategyNames {
			get { return ignoredSubStrategyNames; }
			set { ignoredSubStrategyNames = value; }
		}

		protected List<ASlotReelStrategy> slotReelStrategies;
		public override List<ASlotReelStrategy> SlotReelStrategies {
			get { return slotReelStrategies; }
			set { slotReelStrategies = value; }
		}

		protected float showOutcomesDelay;
		public override float ShowOutcomesDelay {
			get { return showOutcomesDelay; }
			set { showOutcomesDelay = value; }
		}

		protected float resolveSpeed { get; set; }
		public override float ResolveSpeed {
			get { return resolveSpeed; }
			set { resolveSpeed = value; }
		}

		protected float waitTime { get; set; }
		public override float WaitTime {
			get { return waitTime; }
			set { waitTime = value; }
		}

		protected bool highlightSymbolsOnShowOutcomes;
		public override bool HighlightSymbolsOnShowOutcomes {
			get { return highlightSymbolsOnShowOutcomes; }
			set { highlightSymbolsOnShowOutcomes = value; }
		}

		public float CycleGapWaitTime { get; set; }

		/// <summary>
		/// Always reads null and ignores assignments.
		/// </summary>
		public override string NextEvent {
			get { return null; }
			set {  }
		}

		/// <summary>
		/// Default model names that FetchData and CycleSingleOutcomes use to look up the component
		/// models.
		/// </summary>
		protected string paylineModelName = "GarvetraPaylineModelStrategy";
		public override string PaylineModelName {
			get { return paylineModelName; }
			set { paylineModelName = value; }
		}

		protected string waysModelName = "GarvetraWaysModelStrategy";
		public override string WaysModelName {
			get { return waysModelName; }
			set { waysModelName = value; }
		}

		protected string scatterModelName = "GarvetraScatterPayModelStrategy";
		public override string ScatterModelName {
			get { return scatterModelName; }
			set { scatterModelName = value; }
		}

		/// <summary>
		/// Must be set before any payline win is highlighted, because its playfield lookup is
		/// called for every masked reel on a winning line.
		/// </summary>
		public AMultiSlotsReelSetUtilityStrategy MultiSlotsReelSetUtilityStrategy { get; set; }

		#endregion

        public override void Reset()
        {

        }

		/// <summary>
		/// Looks up the payline, scatter and ways models by name and copies their results into the
		/// shared fields. A missing payline model sets PayLineWins to null, which every win check
		/// treats as no payline wins. The only yield comes after the assignments, so when this is
		/// started with StartCoroutine the fields are already updated by the time StartCoroutine
		/// returns.
		/// </summary>
		public override IEnumerator FetchData()
		{
			GameModel model = GE2GameManager.GetInstance().GameModel;
			PaylineModelStrategy paylineModel = model.ComponentModel.getModel<PaylineModelStrategy>(PaylineModelName, string.Empty, true);
			ScatterPayModelStrategy scatterPayModel = model.ComponentModel.getModel<ScatterPayModelStrategy>(ScatterModelName, string.Empty, true);
            WaysModelStrategy waysPayModel = model.ComponentModel.getModel<WaysModelStrategy>(WaysModelName, string.Empty, true);

			if (paylineModel != null) {
				PayLineWins = paylineModel.PLW;
			} else {
				PayLineWins = null;
			}
			ScatterPayWins = scatterPayModel;
			WaysWins = waysPayModel;

			yield return null;
		}

		/// <summary>
		/// Starts ShowOutcomes on every non-ignored sub-strategy without waiting for it. It then
		/// refreshes the win data and, if any scatter, ways or payline win exists, optionally
		/// highlights all winners and waits ShowOutcomesDelay seconds. With no wins it finishes in
		/// the same frame.
		/// </summary>
		public override IEnumerator ShowOutcomes()
		{
			foreach (AWinCyclerSubStrategy subStrategy in SubStrategies)
			{
				if (IgnoredSubStrategyNames.Contains (subStrategy.name))
				{
					continue;
				}

				StartCoroutine(subStrategy.ShowOutcomes());
			}

			// FetchData finishes its work before its first yield, so the win check below sees
			// current data; the sub-strategies started above have already begun with the previous
			// data.
			StartCoroutine (FetchData ());

            // Check if any wins
            if (
                (this.ScatterPayWins != null && this.ScatterPayWins.ProcessedScatter != null && this.ScatterPayWins.ProcessedScatter.Count > 0) ||
                (this.WaysWins != null && this.WaysWins.ProcessedWays != null && this.WaysWins.ProcessedWays.Count > 0) ||
                this.PayLineWins != null && this.PayLineWins.Length > 0
                )
            {
                if (this.HighlightSymbolsOnShowOutcomes)
                {
                    this.HighlightAllWinningSymbols();
                }

                yield return new WaitForSeconds(this.ShowOutcomesDelay);
            }
		}

		/// <summary>
		/// Hides outcomes on every sub-strategy, ignored ones included, without waiting for any of
		/// them.
		/// </summary>
		public override IEnumerator HideOutcomes()
		{
			foreach (AWinCyclerSubStrategy subStrategy in SubStrategies)
			{
				StartCoroutine(subStrategy.HideOutcomes());
			}
	
			yield return null;
		}

		/// <summary>
		/// Builds one deduplicated list of winning reel/row positions from scatter, ways and
		/// payline wins, then starts HighlightSymbols on every sub-strategy with that list. Each
		/// position is stored as a "reel,row" string so that List.Contains can drop duplicates, and
		/// the strings are split back into int pairs at the end.
		/// </summary>
		public override void HighlightAllWinningSymbols()
		{
			int i = 0;
            string reelRowString;
            List<string> winningReelRowStrings = new List<string>();

            // Scatter and ways wins already carry reel/row pairs, so they are copied as they are.
            if (this.ScatterPayWins != null && this.ScatterPayWins.ProcessedScatter != null)
            {
                for (i = 0; i < this.ScatterPayWins.ProcessedScatter.Count; i++)
                {
                    SingleScatterPayModelStrategy scatterDTO = this.ScatterPayWins.ProcessedScatter[i];
                    foreach (int[] reelRow in scatterDTO.ReelRowsContributing)
                    {
                        // Entries that are not exactly a two-value reel/row pair are skipped.
                        if (reelRow.Length == 2)
                        {
                            reelRowString = reelRow[0].ToString() + "," + reelRow[1].ToString();

                            if (!winningReelRowStrings.Contains(reelRowString))
                            {
                                // Add symbol index
                                winningReelRowStrings.Add(reelRowString);
                            }
                        }
                    }
                }
            }

			if (this.WaysWins != null && this.WaysWins.ProcessedWays != null)
			{
                for (i = 0; i < this.WaysWins.ProcessedWays.Count; i++)
                {
                    SingleWaysModelStrategy waysDTO = this.WaysWins.ProcessedWays[i];
                    foreach (int[] reelRow in waysDTO.ReelRowsContributing)
                    {
                        if (reelRow.Length == 2)
                        {
                            reelRowString = reelRow[0].ToString() + "," + reelRow[1].ToString();

                            if (!winningReelRowStrings.Contains(reelRowString))
                            {
                                // Add symbol index
                                winningReelRowStrings.Add(reelRowString);
                            }
                        }
                    }
                }
			}

            // Highlight payline win symbols
			if (GE2GameManager.GetInstance ().getCurrentStage ().MetaData.Paylines != null)
			{
				// Each inner list is a payline shape, and its value at a reel index is used as the
				// row on that reel.
				List<List<int>> parsedPaylines = GE2GameManager.GetInstance ().getCurrentStage ().MetaData.Paylines.PaylineList;
				List<List<int>> parsedPaylinesTmp = new List<List<int>> ();

                for (int k = 0; k < 4; k++)
                {
                    foreach (List<int> parse in parsedPaylines)
                    {
                        parsedPaylinesTmp.Add(parse);
                    }
                }

                for (i = 0; PayLineWins != null && i < PayLineWins.Length; i += 3)
                {
                    // Copies the three values starting at i; a PayLineWins of length 6 gives two
                    // wins, read at i = 0 and i = 3.
                    long[] winParameters = new List<long>(PayLineWins).GetRange(i, 3).ToArray();
                    int paylineIndex = (int)winParameters[0];
                    int paylineMask = (int)winParameters[2];
                    List<int> symbolIndecies = parsedPaylinesTmp[paylineIndex];

                    for (int reelIndex = 0; reelIndex < symbolIndecies.Count; reelIndex++)
                    {
                        // True when bit reelIndex of the mask is set; mask 19 (binary 10011)
                        // selects reels 0, 1 and 4. The reel is then shifted by five for each
                        // playfield index the utility returns, so reel 2 on a line in playfield 1
                        // becomes reel 7.
                        if (((paylineMask & (1 << reelIndex)) >> (reelIndex)) == 1)
                        {
                            // Get reel index with payline index
                            reelRowString = (reelIndex + (this.MultiSlotsReelSetUtilityStrategy.ActivePlayfieldIndexFromPaylineIndex(paylineIndex) * 5)).ToString() +
                                "," + symbolIndecies[reelIndex].ToString();

                            if (!winningReelRowStrings.Contains(reelRowString))
                            {
                                // Add symbol index
                                winningReelRowStrings.Add(reelRowString);
                            }
                        }
                    }
                }
            }

			// Turns each "reel,row" string back into a two-element int array for the
			// sub-strategies.
			int[][] reelRowsContributing = winningReelRowStrings.Select(tags => tags.Split(',').Select(s => int.Parse(s)).ToArray()).ToArray();
            foreach (AWinCyclerSubStrategy subStrategy in SubStrategies)
            {
                StartCoroutine(subStrategy.HighlightSymbols(reelRowsContributing));
            }
		}

        /// <summary>
        /// Starts an unlimited cycle (loop = -1) that runs until EndCycleOutcomes clears
        /// isCyclingOutcomes or stops it.
        /// </summary>
        public override void CycleOutcomes()
        {
            StartCoroutine(this.CycleSingleOutcomes());
        }

        /// <summary>
        /// Starts a single pass and yields for one frame; the caller does not wait for the pass to
        /// finish.
        /// </summary>
        public override IEnumerator CycleOutcomesOnce()
        {
            StartCoroutine(this.CycleSingleOutcomes(1));
            yield return null;
        }

		/// <summary>
		/// The loop argument is the number of passes, and any negative value repeats until the
		/// cycle is stopped. Each pass shows every scatter win, then every ways win, then every
		/// payline win, one at a time, with a CycleGapWaitTime pause after each. Only PayLineWins
		/// is refreshed here, and only when the model holds a non-null array; the scatter and ways
		/// results come from the last FetchData.
		/// </summary>
		public virtual IEnumerator CycleSingleOutcomes(int loop = -1)
		{
			this.isCyclingOutcomes = true;

			PaylineModelStrategy paylineModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<PaylineModelStrategy>(PaylineModelName, string.Empty, true);
			if (paylineModel != null)
			{
				if (paylineModel.PLW != null)
				{
					PayLineWins = paylineModel.PLW;
				}
			}

            int i = 0;
            int numScatter = 0;
            int numWays = 0;
            int numPaylines = 0;

            if (this.ScatterPayWins != null && this.ScatterPayWins.ProcessedScatter != null &&
                this.ScatterPayWins.ProcessedScatter.Count > 0)
            {
                numScatter = this.ScatterPayWins.ProcessedScatter.Count;
            }

            if (this.WaysWins != null && this.WaysWins.ProcessedWays != null &&
                this.WaysWins.ProcessedWays.Count > 0)
            {
                numWays = this.WaysWins.ProcessedWays.Count;
            }

            if (PayLineWins != null && PayLineWins.Length > 0)
            {
                // This counts array values, not wins; the three counts are used only to decide
                // whether any win exists.
                numPaylines = PayLineWins.Length;
            }

            // With no wins the while loop is skipped and the flag is cleared at once.
            if (numWays == 0 && numScatter == 0 && numPaylines == 0)
            {
                // No wins, end loop
                loop = 0;
            }

			while (loop != 0)
			{
                // Highlight Consec/Scatterpay win symbol
				if (this.ScatterPayWins != null && this.ScatterPayWins.ProcessedScatter != null)
				{
					for (i = 0; i < ScatterPayWins.ProcessedScatter.Count; i++)
					{
                        SingleScatterPayModelStrategy consecPayDTO = ScatterPayWins.ProcessedScatter[i];

                        // Highlight all winning symbols and cycle symbols that contribute to this consec/scatter pay
                        foreach (AWinCyclerSubStrategy subStrategy in SubStrategies)
                        {
                            // Checked before every sub-strategy call so that EndCycleOutcomes can
                            // end the cycle between calls; the flag is already false when yield
                            // break runs.
                            if (!this.isCyclingOutcomes)
                            {
                                yield break;
                            }

                            if (IgnoredSubStrategyNames.Contains(subStrategy.name))
                            {
                                continue;
                            }

                            // A waiting sub-strategy finishes this win before the next
                            // sub-strategy receives it; the others run alongside.
                            if (subStrategy.EvalType == "Wait" || subStrategy.EvalType == "wait")
                            {
                                yield return StartCoroutine(subStrategy.CycleScatterPayOutcome(consecPayDTO));
                            }
                            else
                            {
                                StartCoroutine(subStrategy.CycleScatterPayOutcome(consecPayDTO));
                            }
                        }

                        // The gap is applied after each win even when every sub-strategy was
                        // skipped.
                        yield return new WaitForSeconds(this.CycleGapWaitTime);
					}
				}

                // Highlight Ways win symbols
				if (this.WaysWins != null && this.WaysWins.ProcessedWays != null)
				{
					for (i = 0; i < WaysWins.ProcessedWays.Count; i++)
					{
                        SingleWaysModelStrategy waysDTO = WaysWins.ProcessedWays[i];

                        // Highlight all winning symbols and cycle symbols that contribute to this ways pay
                        foreach (AWinCyclerSubStrategy subStrategy in SubStrategies)
                        {
                            if (!this.isCyclingOutcomes)
                            {
                                yield break;
                            }

                            if (IgnoredSubStrategyNames.Contains(subStrategy.name))
                            {
                                continue;
                            }

                            if (subStrategy.EvalType == "Wait" || subStrategy.EvalType == "wait")
                            {
                                yield return StartCoroutine(subStrategy.CycleWaysWinOutcome(waysDTO));
                            }
                            else
                            {
                                StartCoroutine(subStrategy.CycleWaysWinOutcome(waysDTO));
                            }
                        }

                        yield return new WaitForSeconds(this.CycleGapWaitTime);
					}
				}

                // Highlight payline win symbols
				if (PayLineWins != null)
				{
					for (i = 0; i < PayLineWins.Length; i += 3)
					{
						// The whole triple is passed to each sub-strategy, which decodes it on its
						// own.
						long[] winParameters = new List<long>(PayLineWins).GetRange(i, 3).ToArray();

						// Highlight each payline win
						foreach (AWinCyclerSubStrategy subStrategy in SubStrategies)
						{
							if (!this.isCyclingOutcomes)
							{
								yield break;
							}

							if (IgnoredSubStrategyNames.Contains(subStrategy.name))
							{
								continue;
							}

							if (subStrategy.EvalType == "Wait" || subStrategy.EvalType == "wait")
							{
								yield return StartCoroutine(subStrategy.CyclePaylineOutcome(winParameters));
							}
							else
							{
								StartCoroutine(subStrategy.CyclePaylineOutcome(winParameters));
							}
						}

                        yield return new WaitForSeconds(this.CycleGapWaitTime);
					}
				}

                // Wait a frame before the next cycle
                yield return null;

                // Counts down positive limits, so loop = 1 gives one pass and then exits; a
                // negative value never changes, and the loop then ends only through the flag
                // check.
                if (loop > 0)
                {
                    loop --;
                }
			}

			isCyclingOutcomes = false;
		}

        /// <summary>
        /// Collects the same deduplicated winning positions as HighlightAllWinningSymbols. It then
        /// runs PrePaylineEvent on every sub-strategy in order, waiting for each one, without
        /// checking EvalType or the ignore list.
        /// </summary>
        public override IEnumerator PreCycleEvents()
        {
            int i = 0;
            List<string> winningReelRowStrings = new List<string>();
            string reelRowString;

            if (this.ScatterPayWins != null && this.ScatterPayWins.ProcessedScatter != null)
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
                                // Add symbol index
                                winningReelRowStrings.Add(reelRowString);
                            }
                        }
                    }
                }
            }

            if (this.WaysWins != null && this.WaysWins.ProcessedWays != null)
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
                                // Add symbol index
                                winningReelRowStrings.Add(reelRowString);
                            }
                        }
                    }
                }
            }

            // Highlight payline win symbols
            if (GE2GameManager.GetInstance().getCurrentStage().MetaData.Paylines != null)
            {
                List<List<int>> parsedPaylines = GE2GameManager.GetInstance().getCurrentStage().MetaData.Paylines.PaylineList;
                List<List<int>> parsedPaylinesTmp = new List<List<int>>();

                // Uses the same four-fold repetition as HighlightAllWinningSymbols, so both
                // methods map payline indices the same way.
                for (int j = 0; j < 4; j++)
                {
                    foreach (List<int> parse in parsedPaylines)
                    {
                        parsedPaylinesTmp.Add(parse);
                    }
                }

                for (i = 0; PayLineWins != null && i < PayLineWins.Length; i += 3)
                {
                    long[] winParameters = new List<long>(PayLineWins).GetRange(i, 3).ToArray();
                    int paylineIndex = (int)winParameters[0];
                    int paylineMask = (int)winParameters[2];
                    List<int> symbolIndecies = parsedPaylinesTmp[paylineIndex];

                    for (int reelIndex = 0; reelIndex < symbolIndecies.Count; reelIndex++)
                    {
                        if (((paylineMask & (1 << reelIndex)) >> (reelIndex)) == 1)
                        {
                            // Get reel index with payline index
                            reelRowString = (reelIndex + (this.MultiSlotsReelSetUtilityStrategy.ActivePlayfieldIndexFromPaylineIndex(paylineIndex) * 5)).ToString() +
                                "," + symbolIndecies[reelIndex].ToString();

                            if (!winningReelRowStrings.Contains(reelRowString))
                            {
                                // Add symbol index
                                winningReelRowStrings.Add(reelRowString);
                            }
                        }
                    }
                }
            }

            int[][] reelRowsContributing = winningReelRowStrings.Select(tags => tags.Split(',').Select(s => int.Parse(s)).ToArray()).ToArray();
            foreach (AWinCyclerSubStrategy subStrategy in SubStrategies)
            {
                yield return StartCoroutine(subStrategy.PrePaylineEvent(reelRowsContributing));
            }
        }

		/// <summary>
		/// Clears the flag, then StopAllCoroutines stops every coroutine running on this component,
		/// including an active cycle and earlier unawaited sub-strategy calls. The sub-strategies'
		/// EndCycleOutcomes are started afterwards, so StopAllCoroutines does not cut them off.
		/// </summary>
		public override IEnumerator EndCycleOutcomes()
		{
			isCyclingOutcomes = false;
			StopAllCoroutines();

			foreach (AWinCyclerSubStrategy subStrategy in SubStrategies)
			{
				StartCoroutine(subStrategy.EndCycleOutcomes());
			}

			yield return null;
		}

        /// <summary>
        /// Acts only when the model reports a trigger; non-ignored sub-strategies then show the
        /// bonus highlight, with waiting ones handled in sequence.
        /// </summary>
        public override IEnumerator ShowBonusHighlight()
        {
            if (GE2GameManager.GetInstance().GameModel.ComponentModel.getAnyTriggered())
            {
                foreach (AWinCyclerSubStrategy subStrategy in SubStrategies)
                {
                    if (IgnoredSubStrategyNames.Contains(subStrategy.name))
                    {
                        continue;
                    }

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

		/// <summary>
		/// Unlike ShowBonusHighlight, this covers every sub-strategy, ignored or not, and does not
		/// check for a trigger.
		/// </summary>
		public override IEnumerator HideBonusHighlight()
		{
			foreach (AWinCyclerSubStrategy subStrategy in SubStrategies)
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
		/// Cleans up every sub-strategy, awaiting those whose EvalType is a wait.
		/// </summary>
		public override IEnumerator CleanUp()
		{
			foreach (AWinCyclerSubStrategy subStrategy in SubStrategies)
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
        /// Copies the names into a fresh list; a null array throws in the foreach.
        /// </summary>
        public void SetIgnoredSubStrategies(string[] parameters)
        {
            IgnoredSubStrategyNames = new List<string>();
            foreach (string parameter in parameters)
            {
                IgnoredSubStrategyNames.Add(parameter);
            }
        }

        /// <summary>
        /// Empties the ignore list so that every sub-strategy takes part again.
        /// </summary>
        public void ClearIgnoredSubStrategies()
        {
            IgnoredSubStrategyNames = new List<string>();
        }
	}
}
