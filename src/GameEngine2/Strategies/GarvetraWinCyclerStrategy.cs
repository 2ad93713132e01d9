/*
 * Coordinates a list of win-cycler sub-strategies that present a spin's wins. Payline, ways and
 * scatter wins are read from game models looked up by name, turned into reel/row positions or
 * single outcomes, and handed to the sub-strategies. FetchData fills the three shared fields
 * PayLineWins, WaysWins and ScatterPayWins, which the highlight, pre-cycle and cycling methods all
 * read, so it has to run before them; ShowOutcomes starts it itself. Payline wins arrive as a flat
 * long array read three values at a time: the first is the payline index and the third a bit mask
 * of contributing reels. Sub-strategies whose EvalType is "Wait" or "wait" are awaited one after
 * another, while the rest are started to run alongside.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameEngine2;
using GameEngine2.ModelStrategies;
using GameEngine2.Strategies;

namespace GameEngine2.Strategies
{
	public class GarvetraWinCyclerStrategy : AWinCyclerStrategy
	{
		/// <summary>
		/// Set true when a cycle starts and false by EndCycleOutcomes or when the cycle ends;
		/// CycleSingleOutcomes checks it before each sub-strategy call, so clearing it stops the
		/// cycle at the next call.
		/// </summary>
		protected bool isCyclingOutcomes;
		protected List<AWinCyclerSubStrategy> subStrategies;
		
		/// <summary>
		/// Handed to every sub-strategy's Init together with the resolve speed and wait time.
		/// </summary>
		protected List<ASlotReelStrategy> slotReelStrategies;
		protected float showOutcomesDelay;
		
		protected bool highlightSymbolsOnShowOutcomes;
		
		/// <summary>
		/// Flat array of payline win triples; it starts empty so the length checks work before
		/// FetchData runs, and FetchData sets it to null when no payline model is found.
		/// </summary>
		protected long[] PayLineWins = new long[0];
		/// <summary>
		/// Placeholder instances until FetchData replaces them with whatever the model lookup
		/// returns, which may be null; every reader checks for null first.
		/// </summary>
		protected ScatterPayModelStrategy ScatterPayWins = new ScatterPayModelStrategy();
		protected WaysModelStrategy WaysWins = new WaysModelStrategy();

		/// <summary>
		/// Matched against each sub-strategy's name; only ShowOutcomes, the cycling loop and
		/// ShowBonusHighlight skip these names, while the other broadcast methods reach every
		/// sub-strategy.
		/// </summary>
		private List<string> ignoredSubStrategyNames = new List<string>();

		/// <summary>
		/// Default names that FetchData and CycleSingleOutcomes use to look the models up in the
		/// component model.
		/// </summary>
		protected string paylineModelName = "GarvetraPaylineModelStrategy";
		protected string waysModelName = "GarvetraWaysModelStrategy";
		protected string scatterModelName = "GarvetraScatterPayModelStrategy";
		
		/// <summary>
		/// Each sub-strategy's Init is awaited before the next one starts, so they initialize one
		/// at a time in list order.
		/// </summary>
		public override IEnumerator Init()
		{
			// looks through all of its sub strategies and then
			// initializes them.
			foreach (AWinCyclerSubStrategy subStrategy in SubStrategies) 
			{
				// wait for the init coroutine to finish for the sub-strategy	
				yield return StartCoroutine(subStrategy.Init(SlotReelStrategies, ResolveSpeed, WaitTime));
			}
			
			// if you want to avoid yielding a sequence of coroutines that should be run in parallel, you can yield a single null to guarantee a new frame upon finishing the yield for loop before continuing with the following code
			yield return null;

		}

		public override List<AWinCyclerSubStrategy> SubStrategies 
		{	
			get { return this.subStrategies; }
			set { this.subStrategies = value; }
		}

		public List<string> IgnoredSubStrategyNames
		{
			get { return this.ignoredSubStrategyNames; }
			set { this.ignoredSubStrategyNames = value; }
		}
		
		public override List<ASlotReelStrategy> SlotReelStrategies
		{
			get { return this.slotReelStrategies; }
			set { this.slotReelStrategies = value; }
		}
		
		public override float ShowOutcomesDelay
		{
			get { return this.showOutcomesDelay; }
			set { this.showOutcomesDelay = value; }
		}
		
		protected float resolveSpeed {get; set;}
		public override float ResolveSpeed 
		{
			get { return this.resolveSpeed; }
			set { this.resolveSpeed = value; }
		}
		
		protected float waitTime {get; set;}
		public override float WaitTime 
		{	
			get { return this.waitTime; }
			set { this.waitTime = value; }
		}
		
		public override bool HighlightSymbolsOnShowOutcomes
		{
			get { return this.highlightSymbolsOnShowOutcomes; }
			set { this.highlightSymbolsOnShowOutcomes = value; }
		}

		/// <summary>
		/// Pause in seconds after each single outcome in CycleSingleOutcomes.
		/// </summary>
		public float CycleGapWaitTime
		{
			get; set;
		}

		/// <summary>
		/// Always reports no next event; assignments are discarded.
		/// </summary>
		public override string NextEvent
		{
			get { return null; }
			set { }
		}

		public override string PaylineModelName
		{
			get { return this.paylineModelName; }
			set { this.paylineModelName = value; }
		}
		
		public override string WaysModelName
		{
			get { return this.waysModelName; }
			set { this.waysModelName = value; }
		}
		
		public override string ScatterModelName
		{
			get { return this.scatterModelName; }
			set { this.scatterModelName = value; }
		}
		
		public override void Reset() {}
			
		/// <summary>
		/// All reads and assignments happen before its single yield, so a StartCoroutine call on it
		/// has already updated the fields by the time it returns.
		/// </summary>
		public override IEnumerator FetchData()
		{
			GameModel model = GE2GameManager.GetInstance().GameModel;

			PaylineModelStrategy paylineModel = model.ComponentModel.getModel<PaylineModelStrategy>(PaylineModelName);
			ScatterPayModelStrategy scatterPayModel = model.ComponentModel.getModel<ScatterPayModelStrategy>(this.ScatterModelName);
			WaysModelStrategy waysPayModel = model.ComponentModel.getModel<WaysModelStrategy>(this.WaysModelName);

			if( paylineModel != null )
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
		
		/// <summary>
		/// Sub-strategies start their own ShowOutcomes without being awaited. Symbols are
		/// highlighted and the delay waited only if at least one kind of win is present; with no
		/// wins the coroutine ends at once.
		/// </summary>
		public override IEnumerator ShowOutcomes()
		{
			foreach (AWinCyclerSubStrategy subStrategy in this.SubStrategies) 
			{
				if (ignoredSubStrategyNames.Contains(subStrategy.name)) continue;
				StartCoroutine(subStrategy.ShowOutcomes());
			}

			// this is a hack to get around the fact that we call
			// ShowOutcomes() before the FetchData() command has run.
			StartCoroutine(FetchData());

			// Unity runs FetchData up to its first yield inside StartCoroutine, so the fields
			// checked here already hold the current models. An empty PayLineWins array counts as
			// no payline win.
			if ((this.ScatterPayWins != null && this.ScatterPayWins.ProcessedScatter != null 
				    && ScatterPayWins.ProcessedScatter.Count > 0)
				    || 
				    (WaysWins != null && WaysWins.ProcessedWays != null && WaysWins.ProcessedWays.Count > 0)
				    ||
				    (this.PayLineWins != null && this.PayLineWins.Length > 0) )
			{
				if (this.HighlightSymbolsOnShowOutcomes)
					this.HighlightAllWinningSymbols();
				yield return new WaitForSeconds(ShowOutcomesDelay);
			}
		}
		
		public override IEnumerator HideOutcomes()
		{
			foreach (AWinCyclerSubStrategy subStrategy in this.SubStrategies) 
			{
				StartCoroutine(subStrategy.HideOutcomes());
			}
			yield return null;
		}
		
		/// <summary>
		/// Gathers every contributing position as a "reel,row" string so that a cell hit by several
		/// wins is listed once, then parses the strings back into two-element int arrays for the
		/// sub-strategies. Scatter and ways positions are taken as given when they have exactly two
		/// entries; payline positions are rebuilt from the payline definition and the mask.
		/// </summary>
		public override void HighlightAllWinningSymbols()
		{
			int i = 0;
			string tagOut;
			List<string> reelRowStringsContributing = new List<string>();
			if (this.ScatterPayWins != null && this.ScatterPayWins.ProcessedScatter != null)
			{
				for (i = 0; i < this.ScatterPayWins.ProcessedScatter.Count; i++)
				{
					SingleScatterPayModelStrategy scatterDTO = this.ScatterPayWins.ProcessedScatter[i];
					foreach (int[] reelRow in scatterDTO.ReelRowsContributing)
					{
						if (reelRow.Length == 2)
						{
							tagOut = reelRow[0].ToString() + "," + reelRow[1].ToString();
							if (!reelRowStringsContributing.Contains(tagOut)) reelRowStringsContributing.Add(tagOut);	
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
							tagOut = reelRow[0].ToString() + "," + reelRow[1].ToString();
							if (!reelRowStringsContributing.Contains(tagOut)) reelRowStringsContributing.Add(tagOut);
						}
					}
				}
			}

			if( GE2GameManager.GetInstance().getCurrentStage().MetaData.Paylines != null )
			{
				List<List<int>> parsedPaylines = GE2GameManager.GetInstance().getCurrentStage().MetaData.Paylines.PaylineList;

				// Runs whenever the stage has paylines and PayLineWins is set; its length must
				// be a multiple of three or GetRange throws.
				for (i = 0; this.PayLineWins != null && i < this.PayLineWins.Length; i += 3)
				{
					long[] winParameters = new List<long>(this.PayLineWins).GetRange(i, 3).ToArray();
					int paylineIndex = (int)winParameters[0];
					int paylineMask = (int)winParameters[2];
					// Example: the payline definition [1,0,2,1,1] with mask 7 (binary 00111)
					// covers reels 0 to 2 and yields "0,1", "1,0" and "2,2". The second value of
					// the triple is not read here.
					List<int> symbolIndecies = parsedPaylines[paylineIndex];
					int reelIndex = 0;
					for(reelIndex = 0; reelIndex < symbolIndecies.Count; reelIndex++)
					{
						// Tests bit reelIndex of the mask; the result is 1 only when that reel's
						// position on the payline is part of the win.
						if (((paylineMask & (1 << reelIndex)) >> reelIndex) == 1)
						{
							tagOut = reelIndex.ToString() + "," + symbolIndecies[reelIndex].ToString();

							if (!reelRowStringsContributing.Contains(tagOut)) reelRowStringsContributing.Add(tagOut);
						}
					}
				}
			}

			int[][] reelRowsContributing = reelRowStringsContributing.Select(tags => tags.Split(',').Select(s => int.Parse(s)).ToArray()).ToArray();
			// Highlighting is started on every sub-strategy, ignored names included, and is not
			// awaited.
			foreach (AWinCyclerSubStrategy subStrategy in this.SubStrategies) 
			{
				StartCoroutine(subStrategy.HighlightSymbols(reelRowsContributing));
			}
		}
		
		public override void CycleOutcomes()
		{
			StartCoroutine(CycleSingleOutcomes());
		}
		
		/// <summary>
		/// Starts a single pass of the cycle and returns after one frame, without waiting for the
		/// pass to finish.
		/// </summary>
		public override IEnumerator CycleOutcomesOnce()
		{
			StartCoroutine(CycleSingleOutcomes(1));
			yield return null;
		}
		
		// loop defines how many times the cycle operations will be performed.
		// set loop to -1 if you want this coroutine to run indefinitely, until
		// this.isCyclingOutcomes is manually set to false.
		public virtual IEnumerator CycleSingleOutcomes(int loop=-1)
		{
			// The loop counter drops once per full pass over scatter, ways and payline wins. A
			// negative value never reaches zero, so the cycle repeats until isCyclingOutcomes is
			// cleared.
			this.isCyclingOutcomes = true;

			PaylineModelStrategy paylineModel = GameEngine2.GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<PaylineModelStrategy>(this.PaylineModelName);
			// The payline wins are refreshed from the model when it has them; otherwise the value
			// left by FetchData is kept.
			if( paylineModel != null && paylineModel.PLW != null )
			{
				PayLineWins = paylineModel.PLW;
			}

			int i = 0;

			int numScatter = 0;
			int numWays = 0;
			int numPaylines = 0;
			if (this.ScatterPayWins != null && this.ScatterPayWins.ProcessedScatter != null
				&& ScatterPayWins.ProcessedScatter.Count > 0)
				numScatter = ScatterPayWins.ProcessedScatter.Count;
			if (WaysWins != null && WaysWins.ProcessedWays != null && WaysWins.ProcessedWays.Count > 0)
				numWays = WaysWins.ProcessedWays.Count;
			// numPaylines counts long values, not triples, but only whether it is non-zero
			// matters.
			if (this.PayLineWins != null && this.PayLineWins.Length > 0)
				numPaylines = this.PayLineWins.Length;
			// With no wins of any kind the while loop is skipped and the flag is reset at once.
			if (numWays == 0 && numScatter == 0 && numPaylines == 0)
				loop = 0;

			while(loop != 0)
			{
				if (this.ScatterPayWins != null && this.ScatterPayWins.ProcessedScatter != null)
				{
					for (i = 0; i < this.ScatterPayWins.ProcessedScatter.Count; i++)
					{	
						// look through the sub strategies and call the cycle outcome method on them.
						foreach (AWinCyclerSubStrategy subStrategy in this.SubStrategies) 
						{
							if (isCyclingOutcomes == false) yield break;
							if (ignoredSubStrategyNames.Contains(subStrategy.name)) continue;

							// Wait sub-strategies are awaited in list order before the next one is
							// called. The others run alongside, so a later Wait sub-strategy may
							// start while earlier non-Wait ones still play.
							if(subStrategy.EvalType == "Wait" || subStrategy.EvalType == "wait")
							{
								yield return StartCoroutine(subStrategy.CycleScatterPayOutcome(ScatterPayWins.ProcessedScatter[i]));
							}
							else
							{
								StartCoroutine(subStrategy.CycleScatterPayOutcome(ScatterPayWins.ProcessedScatter[i]));
							}
						}
						// The gap follows each single outcome, after all sub-strategies have been
						// called for it.
						yield return new WaitForSeconds(this.CycleGapWaitTime);
					}
				}
				
				if (this.WaysWins != null && this.WaysWins.ProcessedWays != null)
				{
					for (i = 0; i < this.WaysWins.ProcessedWays.Count; i++)
					{	
						// look through the sub strategies and call the cycle outcome method on them.
						foreach (AWinCyclerSubStrategy subStrategy in this.SubStrategies) 
						{
							if (isCyclingOutcomes == false) yield break;
							if (ignoredSubStrategyNames.Contains(subStrategy.name)) continue;

							if(subStrategy.EvalType == "Wait" || subStrategy.EvalType == "wait")
							{
								yield return StartCoroutine(subStrategy.CycleWaysWinOutcome(WaysWins.ProcessedWays[i]));
							}
							else
							{
								StartCoroutine(subStrategy.CycleWaysWinOutcome(WaysWins.ProcessedWays[i]));
							}
						}
						yield return new WaitForSeconds(this.CycleGapWaitTime);
					}
				}
				
				if (this.PayLineWins != null)
				{
					// Each triple is copied out and passed whole to the sub-strategies, so the
					// sub-strategies receive the index, the second value and the mask together.
					for (i = 0; i < this.PayLineWins.Length; i += 3)
					{	
						// look through the sub strategies and call the cycle outcome method on them.
						long[] winParameters = new List<long>(this.PayLineWins).GetRange(i, 3).ToArray();
						foreach (AWinCyclerSubStrategy subStrategy in this.SubStrategies) 
						{
							if (isCyclingOutcomes == false) yield break;
							if (ignoredSubStrategyNames.Contains(subStrategy.name)) continue;

							if(subStrategy.EvalType == "Wait" || subStrategy.EvalType == "wait")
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

				// Each pass ends with at least one frame, and a positive counter is then
				// decremented; with loop 1 the while ends after one pass.
				yield return null;
				if (loop > 0) loop--;
			}	

			this.isCyclingOutcomes = false;
		}

		/// <summary>
		/// Builds the same deduplicated reel/row list as HighlightAllWinningSymbols, then awaits
		/// each sub-strategy's PrePaylineEvent in turn, ignored names included, so the coroutine
		/// finishes only after all of them.
		/// </summary>
		public override IEnumerator PreCycleEvents()
		{
			int i = 0;

			List<string> winningReelRowStrings = new List<string>();
			string reelRowString;

			if (this.ScatterPayWins != null && this.ScatterPayWins.ProcessedScatter != null)
			{
				for (i = 0; i < this.ScatterPayWins.ProcessedScatter.Count; i++)
				{
					SingleScatterPayModelStrategy scatterDTO = this.ScatterPayWins.ProcessedScatter[i];
					foreach (int[] reelRow in scatterDTO.ReelRowsContributing)
					{
						if (reelRow.Length == 2)
						{
							reelRowString = reelRow[0].ToString() + "," + reelRow[1].ToString();
							if (!winningReelRowStrings.Contains(reelRowString)) winningReelRowStrings.Add(reelRowString);	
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
							if (!winningReelRowStrings.Contains(reelRowString)) winningReelRowStrings.Add(reelRowString);
						}
					}
				}
			}
			
			if( GE2GameManager.GetInstance().getCurrentStage().MetaData.Paylines != null )
			{
				List<List<int>> parsedPaylines = GE2GameManager.GetInstance().getCurrentStage().MetaData.Paylines.PaylineList;

				// Same precondition as in HighlightAllWinningSymbols: PayLineWins, when set, must
				// be a whole number of triples.
				for (i = 0; this.PayLineWins != null && i < this.PayLineWins.Length; i += 3)
				{	
					long[] winParameters = new List<long>(this.PayLineWins).GetRange(i, 3).ToArray();

					int paylineIndex = (int)winParameters[0];
					int paylineMask = (int)winParameters[2];
					List<int> symbolIndecies = parsedPaylines[paylineIndex];

					int reelIndex = 0;
					for(reelIndex = 0; reelIndex < symbolIndecies.Count; reelIndex++)
					{
						if (((paylineMask & (1 << reelIndex)) >> reelIndex) == 1)
						{
							reelRowString = reelIndex.ToString() + "," + symbolIndecies[reelIndex].ToString();
							if (!winningReelRowStrings.Contains(reelRowString)) winningReelRowStrings.Add(reelRowString);
						}
					}
				}
			}

			int[][] reelRowsContributing = winningReelRowStrings.Select(tags => tags.Split(',').Select(s => int.Parse(s)).ToArray()).ToArray();
			foreach (AWinCyclerSubStrategy subStrategy in this.SubStrategies) 
			{
				yield return StartCoroutine(subStrategy.PrePaylineEvent(reelRowsContributing));
			}
		}
		
		/// <summary>
		/// The flag is cleared first, then StopAllCoroutines halts every coroutine started on this
		/// component, including the cycle and the sub-strategy coroutines started through it. The
		/// sub-strategies' EndCycleOutcomes are started only afterwards, so the stop does not
		/// cancel them.
		/// </summary>
		public override IEnumerator EndCycleOutcomes() 
		{
			this.isCyclingOutcomes = false;
			StopAllCoroutines();
			foreach (AWinCyclerSubStrategy subStrategy in this.SubStrategies)
			{
				StartCoroutine(subStrategy.EndCycleOutcomes());
			}
			yield return null;
		}

		/// <summary>
		/// Does nothing unless getAnyTriggered returns true; otherwise shows the bonus highlight on
		/// non-ignored sub-strategies and awaits the Wait ones.
		/// </summary>
		public override IEnumerator ShowBonusHighlight()
		{
			if (!GameEngine2.GE2GameManager.GetInstance().GameModel.ComponentModel.getAnyTriggered()) 
			{
				yield break;
			}

			foreach (AWinCyclerSubStrategy subStrategy in this.SubStrategies) 
			{
				if (ignoredSubStrategyNames.Contains(subStrategy.name)) continue;

				if(subStrategy.EvalType == "Wait" || subStrategy.EvalType == "wait")
				{
					yield return StartCoroutine(subStrategy.ShowBonusHighlight());
				}
				else
				{
					StartCoroutine(subStrategy.ShowBonusHighlight());
				}
			}
		}
		
		/// <summary>
		/// Unlike ShowBonusHighlight, this reaches ignored sub-strategies too.
		/// </summary>
		public override IEnumerator HideBonusHighlight()
		{
			foreach (AWinCyclerSubStrategy subStrategy in this.SubStrategies) 
			{
				if(subStrategy.EvalType == "Wait" || subStrategy.EvalType == "wait")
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
		/// Wait sub-strategies are cleaned up one at a time; the others are only started and may
		/// still be running when this returns.
		/// </summary>
		public override IEnumerator CleanUp()
		{
			foreach (AWinCyclerSubStrategy subStrategy in this.SubStrategies) 
			{
				if(subStrategy.EvalType == "Wait" || subStrategy.EvalType == "wait")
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
		/// Replaces the list instead of clearing it, so a list obtained earlier from
		/// IgnoredSubStrategyNames keeps its old entries. Names are copied as given, duplicates
		/// included.
		/// </summary>
		public void SetIgnoredSubStrategies(string[] parameters)
		{
			this.IgnoredSubStrategyNames = new List<string>();
			foreach (string param in parameters) 
			{
				this.IgnoredSubStrategyNames.Add(param);
			}
		}

		/// <summary>
		/// Assigns a new empty list, so no sub-strategy is skipped afterwards.
		/// </summary>
		public void ClearIgnoredSubStrategies()
		{
			this.IgnoredSubStrategyNames = new List<string>();
		}
	}
}
