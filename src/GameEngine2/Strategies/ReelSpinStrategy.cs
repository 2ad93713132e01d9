/*
 * Animates one slot reel by moving the y positions of its symbol objects and recycling them
 * between the bottom and the top of the list, so a fixed set of objects shows an endless strip.
 * Init records the rest, spinning and intro layouts. StartSpin runs the beginning ease and then
 * hands off to ContinueSpin, which repeats one-slot middle steps while IsSpinning is true.
 * StopSpin clears that flag, waits for spinComplete, then feeds after-padding, outcome and
 * before-padding symbols in at the top before the ending ease. Every phase also starts the
 * matching hook of each sub-strategy without waiting for it, and Nudge shifts a stopped reel while
 * keeping the outcome lists aligned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using GameEngine2.ModelStrategies;
using static GameEngine2.GameEvents;

namespace GameEngine2.Strategies
{
	public class ReelSpinStrategy : AReelSpinStrategy
	{
		/// <summary>
		/// Rest y of each symbol, indexed by list position and captured in Init; DoNudge(-1) starts
		/// from these.
		/// </summary>
		protected List<float> initialStartYPositions;
		/// <summary>
		/// One slot above the rest layout. After MakeLastSlotSymbolFirst, the symbol at index i
		/// already sits here, so easing down by one delta returns the column to rest.
		/// </summary>
		protected List<float> spinningStartYPositions;
		protected List<float> introStartYPositions;
		/// <summary>
		/// Height of the whole column (delta times symbol count); intro positions start this far
		/// above rest.
		/// </summary>
		protected float introPositonDelta;

		/// <summary>
		/// Time carried over from one phase into the next middle step, so frame overshoot keeps the
		/// speed steady; StartSpin resets it to 0.
		/// </summary>
		protected float extraMiddleSpinTime;

		//Reel Meta Data
		protected ASlotReelStrategy slotReelStrategy;
		public override ASlotReelStrategy SlotReelStrategy
		{
			get { return this.slotReelStrategy; }
			set { this.slotReelStrategy = value; }
		}

		//Configuration data
		protected ReelSpinConfiguration configurationData;
		public override ReelSpinConfiguration ConfigurationData
		{
			get { return this.configurationData; }
			set { this.configurationData = value; }
		}

		//Additional Substrategies data
		protected AdditionalReelSpinSubStrategiesStrategy additionalSubStrategies;
		public AdditionalReelSpinSubStrategiesStrategy AdditionalSubStrategies
		{
			get { return this.additionalSubStrategies; }
			set { this.additionalSubStrategies = value; }
		}

		//Substrategies
		protected List<AReelSpinSubStrategy> subStrategies = new List<AReelSpinSubStrategy>();
		public override List<AReelSpinSubStrategy> SubStrategies
		{
			get { return this.subStrategies; }
			set { this.subStrategies = value; }
		}

		//Reel Strip
		protected List<int> reelStrip = new List<int>();
		public override List<int> ReelStrip
		{
			get { return this.reelStrip; }
			set { this.reelStrip = value; }
		}

		/// <summary>
		/// A value of -1 means no start position was set before Init, which then picks one. It is
		/// stored as a float but cast to int when indexing.
		/// </summary>
		protected float reelStripIndex = -1;
		public override float ReelStripIndex
		{
			get { return this.reelStripIndex; }
			set { this.reelStripIndex = value; }
		}

		public ReelSpinStrategy ()
		{
		}

		public override void Init (ASlotReelStrategy slotReelStrategy, List<int> reelStrip)
		{
			SlotReelStrategy = slotReelStrategy;
			ReelStrip = reelStrip;

			if (SymbolPositionDelta == 0)
			{
				// Fallback order: a value assigned before Init, then the configured value, then a
				// value measured from the symbols.
				SymbolPositionDelta = ConfigurationData.SymbolPositionDelta;
			}

			if (SymbolPositionDelta == 0)
			{
				int symbolCount = SlotReelStrategy.SlotSymbolStrategies.Count;
				Vector3 topSymbolPosition = SlotReelStrategy.SlotSymbolStrategies[0].LocalPosition;
				Vector3 bottomSymbolPosition = SlotReelStrategy.SlotSymbolStrategies[symbolCount - 1].LocalPosition;
				// Average spacing between the top and bottom symbols. Example: 5 symbols at y 2,
				// 1, 0, -1, -2 give (2 - (-2)) / 4 = 1.
				SymbolPositionDelta = (topSymbolPosition.y - bottomSymbolPosition.y) / (symbolCount - 1);
			}

			initialStartYPositions = SlotReelStrategy.SlotSymbolStrategies.Select(slotSymbol => slotSymbol.LocalPosition.y).ToList();

			spinningStartYPositions = SlotReelStrategy.SlotSymbolStrategies.Select(slotSymbol => slotSymbol.LocalPosition.y + SymbolPositionDelta).ToList();

			introPositonDelta = SymbolPositionDelta * SlotReelStrategy.SlotSymbolStrategies.Count;
			introStartYPositions = SlotReelStrategy.SlotSymbolStrategies.Select(slotSymbol => slotSymbol.LocalPosition.y + introPositonDelta).ToList();
			if (reelStripIndex == -1)
			{
				// The int overload of Random.Range excludes its maximum, so this yields 0 to Count
				// - 2.
				reelStripIndex = UnityEngine.Random.Range(0, ReelStrip.Count - 1);
			}

			if (ConfigurationData != null && ConfigurationData.CommonSubStrategies != null)
			{
				SubStrategies.AddRange(ConfigurationData.CommonSubStrategies);
			}

			//Extra sub strategies are meant for reels with special outcomes and are added to the list
			//at the end of the common sub strategies list. In this way the extra subStrategies.
			//behaviors override the common substrategies behaviors.
			if (AdditionalSubStrategies != null && AdditionalSubStrategies.AdditionalSubStrategies != null)
			{
				SubStrategies.AddRange(AdditionalSubStrategies.AdditionalSubStrategies);
			}

			if (SubStrategies != null)
			{
				foreach (AReelSpinSubStrategy subStrategy in SubStrategies)
				{
					// All sub-strategies, common ones first, get this reel as their owner before
					// any hook runs.
					subStrategy.Init(this);
				}
			}

			CreateTearSymbolsList();
		}

		/// <summary>
		/// Three-part curve, with h = delta * 0.5 * BeginningEasingAdjustment. For the first 60% of
		/// d it moves from b to b + h, then holds there until 90% of d, and in the last 10% it
		/// moves to b + c. Example with h = 0.5, c = -1, d = 1: t = 0.3 gives b + 0.25, t = 0.75
		/// gives b + 0.5, t = 0.95 gives b - 0.25. In DoSpinBeginning h is positive and c is
		/// -delta, so symbols lift before dropping one slot.
		/// </summary>
		protected virtual float BeginningEasing (float t, float b, float c, float d)
		{
			//	http://www.robertpenner.com/easing/
			float beginningSlowPercentage = 0.6f;
			float beginningSpeedUpPercentage = 0.9f;

			if (t < d * beginningSlowPercentage)
			{
				return GoEaseLinear.EaseNone(t, b, SymbolPositionDelta * 0.5f * ConfigurationData.BeginningEasingAdjustment, d * beginningSlowPercentage);
			}
			else if (t < d * beginningSpeedUpPercentage)
			{
				//hold position
				return GoEaseLinear.EaseNone(d * beginningSlowPercentage, b, SymbolPositionDelta * 0.5f * ConfigurationData.BeginningEasingAdjustment, d * beginningSlowPercentage);
			}
			else
			{

				return GoEaseLinear.EaseNone(t - (d * beginningSpeedUpPercentage),
                                 b + SymbolPositionDelta * 0.5f * ConfigurationData.BeginningEasingAdjustment,
                                 -(SymbolPositionDelta * 0.5f * ConfigurationData.BeginningEasingAdjustment) + c,
                                 d - (d * beginningSpeedUpPercentage));
			}
		}

		/// <summary>
		/// Back-out curve with overshoot equal to EndingEasingAdjustment. At t = 0 the inner value
		/// is -(s+1) + s + 1 = 0, giving b; at t = d it gives b + c. A positive adjustment
		/// overshoots past b + c before settling.
		/// </summary>
		protected float EndingEasing (float t, float b, float c, float d)
		{
			float T = c;

			t = t / d - 1;
			return T * (t * t * ((ConfigurationData.EndingEasingAdjustment + 1) * t + ConfigurationData.EndingEasingAdjustment) + 1) + b;
		}

		protected delegate float EasingFunction (float t, float b, float c, float d);

		/// <summary>
		/// Writes only the y of each symbol, read from easingFunction with that symbol's beginning
		/// value. beginningValues needs at least one entry per symbol.
		/// </summary>
		protected void easeSlotSymbols (float currentTime, List<float> beginningValues, float changeInValue, float duration, EasingFunction easingFunction)
		{
			bool zeroChangeInValue = false;
			if (changeInValue == 0)
				zeroChangeInValue = true;

			for (int i = 0; i < SlotReelStrategy.SlotSymbolStrategies.Count; i++)
			{
				
				Vector3 position = SlotReelStrategy.SlotSymbolStrategies[i].LocalPosition;

				if (zeroChangeInValue)
				{
					// A change of 0 means "move each symbol to its neighbour's start". The last
					// symbol has no neighbour, so it reuses the gap computed for the one above it,
					// because changeInValue keeps its value between iterations. Example: starts 3,
					// 2, 1, 0 give -1 for every symbol.
					if (i < beginningValues.Count - 1)
						changeInValue = beginningValues[i + 1] - beginningValues[i];

					position.y = easingFunction(currentTime,
						beginningValues[i],
						changeInValue,
						duration);
				}
				else
				{
					position.y = easingFunction(currentTime,
						beginningValues[i],
						changeInValue,
						duration);
				}

				SlotReelStrategy.SlotSymbolStrategies[i].LocalPosition = position;
			}
		}

		//checks the symbol names for a number (after the last _ symbol), anything above 0 is a tear
		protected List<int> tearSymbolsList = new List<int>();
		/// <summary>
		/// Reads only the first symbol's name list, and stores indices into that list so they match
		/// the IndexOf lookup in StopSpin. Example: "Wild_2" is added, "Cherry" has no '_' and is
		/// skipped, and a non-numeric suffix makes int.Parse throw.
		/// </summary>
		protected void CreateTearSymbolsList ()
		{
			ASlotSymbolStrategy symbol = SlotReelStrategy.SlotSymbolStrategies[0];
			for (int i = 0; i < symbol.SymbolNames.Count; i++)
			{
				string symbolName = symbol.SymbolNames[i];
				string[] tearSymbolSplit = symbolName.Split(new char[1] { '_' });
				if (tearSymbolSplit.Length > 1 && int.Parse(tearSymbolSplit[tearSymbolSplit.Length - 1]) > 0)
				{
					tearSymbolsList.Add(i);
				}
			}
		}

		protected float symbolPositionDelta;
		public override float SymbolPositionDelta
		{
			get { return this.symbolPositionDelta; }
			set { this.symbolPositionDelta = value; }
		}

		protected bool isSpinning;
		public override bool IsSpinning
		{
			get { return this.isSpinning; }
			set { this.isSpinning = value; }
		}

		protected bool isLastMove;
		public override bool IsLastMove
		{
			get { return this.isLastMove; }
			set { this.isLastMove = value; }
		}

		/// <summary>
		/// Added to MiddleSpinTime for every middle step, giving a per-reel step length.
		/// </summary>
		protected float specificReelMiddleSpinTimeDelta;
		public float SpecificReelMiddleSpinTimeDelta
		{
			get { return this.specificReelMiddleSpinTimeDelta; }
			set { this.specificReelMiddleSpinTimeDelta = value; }
		}

		/// <summary>
		/// Working copies of StopSpin's arrays; Nudge edits these and reads no others.
		/// </summary>
		protected List<int> reelBySymbolIndexList = new List<int>();
		protected List<int> reelPaddingBeforeList = new List<int>();
		protected List<int> reelPaddingAfterList = new List<int>();

		/// <summary>
		/// "Spin" animates a middle step for each tear symbol replaced at the top in StopSpin; with
		/// any other value, replacement happens without a middle step.
		/// </summary>
		protected string tearSymbolOption = "Spin";
		public string TearSymbolOption
		{
			get { return this.tearSymbolOption; }
			set { this.tearSymbolOption = value; }
		}

        public override IEnumerator StartSpin()
		{
            //start substrategy coroutines
            if (SubStrategies != null)
            {
                foreach (AReelSpinSubStrategy subStrategy in SubStrategies)
                {
                    StartCoroutine(subStrategy.StartSpin(this));
                }
            }

			isReelStopped = false;

			IsSpinning = true;
			spinComplete = false;
            extraMiddleSpinTime = 0;

			MakeLastSlotSymbolFirst();

            // Drops the before-padding entries the last stop already showed on screen, so the spin
            // continues from the symbol above them. Example: padding [a, b, c, d] with 2
            // before-outcome symbols: d and c were shown, so they are removed and b enters next.
            // An empty list leaves -1, which makes SetSlotSymbol read the reel strip.
            for (int i = 0; i < SlotReelStrategy.BeforeOutcomeSymbolsCount; i++)
            {
                if (reelPaddingBeforeList.Count > 0)
                {
                    reelPaddingBeforeList.RemoveAt(reelPaddingBeforeList.Count - 1);
                }
            }

            int symbolIndex = -1;
            if (reelPaddingBeforeList.Count > 0)
            {
                symbolIndex = reelPaddingBeforeList[reelPaddingBeforeList.Count - 1];
                reelPaddingBeforeList.RemoveAt(reelPaddingBeforeList.Count - 1);
            }
            
            SetFirstSlotSymbol(symbolIndex, -1, -1, true);
            
            // The beginning ease finishes before middle steps start. ContinueSpin is not awaited,
            // so StartSpin ends right after the beginning ease while the reel keeps spinning.
            yield return StartCoroutine(DoSpinBeginning());

            StartCoroutine(ContinueSpin());

			yield return null;
		}

		/// <summary>
		/// Set false while ContinueSpin loops and true once its loop exits; StopSpin polls it.
		/// </summary>
		private bool spinComplete;
		public override IEnumerator ContinueSpin()
		{
			//start substrategy coroutines
			if (SubStrategies != null)
			{
				foreach (AReelSpinSubStrategy subStrategy in SubStrategies)
				{
					StartCoroutine(subStrategy.ContinueSpin(this));
				}
			}

			spinComplete = false;

            // Each pass brings in one new top symbol and moves the column down by one slot.
            // Remaining before-padding entries are used first, then the reel strip.
            while (IsSpinning)
            {
                MakeLastSlotSymbolFirst();

                int symbolIndex = -1;
                if (reelPaddingBeforeList.Count > 0)
                {
                    symbolIndex = reelPaddingBeforeList[reelPaddingBeforeList.Count - 1];
                    reelPaddingBeforeList.RemoveAt(reelPaddingBeforeList.Count - 1);
                }

                SetFirstSlotSymbol(symbolIndex, -1, -1, true);

                yield return StartCoroutine(DoSpinMiddle());
            }

            spinComplete = true;
        }

        public override IEnumerator StopSpin(int[] reelBySymbolIndex, int[] reelPaddingBefore, int[] reelPaddingAfter)
        {
            // Copies are stored so that a later Nudge can shift them without touching the caller's
            // arrays.
            reelBySymbolIndexList = reelBySymbolIndex.ToList();
            reelPaddingBeforeList = reelPaddingBefore.ToList();
            reelPaddingAfterList = reelPaddingAfter.ToList();

            // Clearing the flag first lets the ContinueSpin step in progress finish; the wait
            // below blocks until its loop has exited, so outcome symbols never interleave with
            // spin symbols.
            IsSpinning = false;
            yield return null;

			//start substrategy coroutines
			if (SubStrategies != null)
			{
				foreach (AReelSpinSubStrategy subStrategy in SubStrategies)
				{
					StartCoroutine(subStrategy.StopSpin(this, reelBySymbolIndex, reelPaddingBefore, reelPaddingAfter));
				}
			}

			//wait until the continue spin while loop has stopped.
			while (!spinComplete)
            	yield return null;
				
            // A tear symbol may not stay at the top when the outcome starts feeding in, so more
            // reel strip symbols are brought in until the top one is not in tearSymbolsList.
            ASlotSymbolStrategy topSlotSymbol = SlotReelStrategy.SlotSymbolStrategies[0];
            int symbolIndex = topSlotSymbol.SymbolNames.IndexOf(topSlotSymbol.CurrentSymbolName);
            while (tearSymbolsList.Contains(symbolIndex))
            {
                MakeLastSlotSymbolFirst();

                SetFirstSlotSymbol(-1, -1, -1, false);

                if (TearSymbolOption == "Spin")
                {
                    yield return StartCoroutine(DoSpinMiddle());
                }

                topSlotSymbol = SlotReelStrategy.SlotSymbolStrategies[0];
                symbolIndex = topSlotSymbol.SymbolNames.IndexOf(topSlotSymbol.CurrentSymbolName);
            }

            // Symbols enter at the top and push the rest down, so each array is walked from its
            // end. The last after-padding entry ends lowest, then the outcome rows, then the
            // before-padding rows.
            for (int i = reelPaddingAfter.Length - 1; i >= 0; i--)
            {
                symbolIndex = reelPaddingAfter[i];

                MakeLastSlotSymbolFirst();

                SetFirstSlotSymbol(symbolIndex, -1, -1, false);

                yield return StartCoroutine(DoSpinMiddle());
            }

            for (int i = reelBySymbolIndex.Length - 1; i >= 0; i--)
            {
                symbolIndex = reelBySymbolIndex[i];

                MakeLastSlotSymbolFirst();

                // Only outcome symbols carry a reel and row index, and they keep overlays on.
                SetFirstSlotSymbol(symbolIndex, SlotReelStrategy.ReelIndex, i, true);

                yield return StartCoroutine(DoSpinMiddle());
            }

            // Runs exactly BeforeOutcomeSymbolsCount times. When the padding array is shorter, i
            // goes negative and -1 falls back to the reel strip. Example: count 2 with padding [x]
            // shows x and then a strip symbol.
            for (int i = reelPaddingBefore.Length - 1, j = SlotReelStrategy.BeforeOutcomeSymbolsCount - 1; j >= 0; i--, j--)
            {
                symbolIndex = (i >= 0) ? reelPaddingBefore[i] : -1;

                MakeLastSlotSymbolFirst();

                SetFirstSlotSymbol(symbolIndex, -1, -1, false);

                if (j == 0)
                {
                    //start ending spin, don't wait for finish to set reelStopped
                    StartCoroutine(DoSpinEnding());
                    // Only the delay is awaited, so isReelStopped and REEL_STOPPED can occur while
                    // the ending ease is still settling.
                    yield return StartCoroutine(DoEndingDelay());
                }
                else
                {
                    yield return StartCoroutine(DoSpinMiddle());
                }
            }


			for(int i = 0; i < reelBySymbolIndex.Length; i++)
			{
				// One event per outcome row, carrying the reel index and the row index.
				GameEngine2.GE2GameManager.GetInstance().Events.DispatchEvent(ArtEvent.REEL_STOPPED, new List<int>(){SlotReelStrategy.ReelIndex,i});
			}
			
            isReelStopped = true;
            yield return null;
        }

        public override IEnumerator DoSpinBeginning()
		{
			//start substrategy coroutines
			if (SubStrategies != null)
			{
				foreach (AReelSpinSubStrategy subStrategy in SubStrategies)
				{
					StartCoroutine(subStrategy.DoSpinBeginning(this));
				}
			}

			float currentTime = 0;

            while (currentTime < ConfigurationData.BeginningSpinTime)
            {
				easeSlotSymbols(currentTime, spinningStartYPositions, -SymbolPositionDelta, ConfigurationData.BeginningSpinTime, BeginningEasing);

                // Each frame advances at most 1/30 s, so one long frame cannot skip most of the
                // wind-up.
                float timeDelta = Time.deltaTime > 0.033333335f ? 0.033333335f : Time.deltaTime;
                currentTime += timeDelta;
                yield return null;
            }

            //store ahead time to be added to the middle state
            extraMiddleSpinTime = (currentTime - ConfigurationData.BeginningSpinTime > 0) ? currentTime - ConfigurationData.BeginningSpinTime : 0;

			//saftey measure to keep from going into some crazy speed due to lag
			if (extraMiddleSpinTime > ConfigurationData.MiddleSpinTime + SpecificReelMiddleSpinTimeDelta)
			{
                // Wraps to less than one middle step. Example: 0.23 carried against a 0.1 step
                // becomes 0.03.
                extraMiddleSpinTime = extraMiddleSpinTime % (ConfigurationData.MiddleSpinTime + SpecificReelMiddleSpinTimeDelta);
			}	
        }


		public override IEnumerator DoSpinMiddle()
		{
			// Starting at the carried time puts symbols partway into the slot, matching where the
			// previous phase's motion left off.
			float currentTime = extraMiddleSpinTime;

            if (SubStrategies != null)
			{
				foreach (AReelSpinSubStrategy subStrategy in SubStrategies)
				{
					StartCoroutine(subStrategy.DoSpinMiddle(this));
				}
			}

			
			while (currentTime < ConfigurationData.MiddleSpinTime + SpecificReelMiddleSpinTimeDelta)
			{
				// Change 0 selects the neighbour-gap mode, so each symbol moves to the slot
				// position of the one below it.
				easeSlotSymbols(currentTime, spinningStartYPositions, 0, ConfigurationData.MiddleSpinTime + SpecificReelMiddleSpinTimeDelta, GoEaseLinear.EaseNone);

				float timeDelta = Time.smoothDeltaTime;
				currentTime += timeDelta;
				yield return null;
			}

			// No final ease runs at the full duration. The next step begins at the leftover time,
			// for example 0.125 against 0.1 gives 0.025, and continues the motion from there.
			extraMiddleSpinTime = (currentTime - (ConfigurationData.MiddleSpinTime + SpecificReelMiddleSpinTimeDelta) > 0) ? currentTime - (ConfigurationData.MiddleSpinTime + SpecificReelMiddleSpinTimeDelta) : 0;

			//saftey measure to keep from having a super long spin due to extra spin time being too big
			if (extraMiddleSpinTime > ConfigurationData.MiddleSpinTime + SpecificReelMiddleSpinTimeDelta)
			{ 
				extraMiddleSpinTime = extraMiddleSpinTime % (ConfigurationData.MiddleSpinTime + SpecificReelMiddleSpinTimeDelta);
			}
        }


        public override IEnumerator DoSpinEnding()
        {
            float currentTime = 0;

			//randomizes the ending time 
			float internalEndingSpinTime = ConfigurationData.EndingSpinTime * UnityEngine.Random.Range(0.8f, 1.3f);
			if (SubStrategies != null)
			{
				foreach (AReelSpinSubStrategy subStrategy in SubStrategies)
				{
					// This runs before the loop, so the sub-strategies' DoSpinEnding starts
					// once.
					StartCoroutine(subStrategy.DoSpinEnding(this));
				}
			}

            while (currentTime < internalEndingSpinTime)
            {
				/* Time, BeginningValue, ChangeInValue, Duration, Easing */
				easeSlotSymbols(currentTime, spinningStartYPositions, -SymbolPositionDelta, internalEndingSpinTime, EndingEasing);

				float timeDelta = Time.smoothDeltaTime;
				currentTime += timeDelta;
				yield return null;
			}

			// t = d = 1 lands exactly on spinningStart - delta, the rest layout, whatever the last
			// frame's time was.
			easeSlotSymbols(1, spinningStartYPositions, -SymbolPositionDelta, 1, EndingEasing);
			yield return null;
		}

		public override IEnumerator DoEndingDelay()
		{
			//start substrategy coroutines
			if (SubStrategies != null)
			{
				foreach (AReelSpinSubStrategy subStrategy in SubStrategies)
				{
					StartCoroutine(subStrategy.DoEndingDelay(this));
				}
			}

			float currentTime = 0;

			// A pure wait using smoothed frame time; the reel does not move during it.
			while (currentTime < ConfigurationData.EndingDelayTime)
			{
				float timeDelta = Time.smoothDeltaTime;
				currentTime += timeDelta;
				yield return null;
			}

			yield return null;
		}

		/// <summary>
		/// Moves the bottom object to one slot above the current top and puts it at index 0, so
		/// list order stays top to bottom. Spin and downward nudge steps call this before easing.
		/// </summary>
		public override void MakeLastSlotSymbolFirst()
		{
			ASlotSymbolStrategy lastSlotSymbol = SlotReelStrategy.SlotSymbolStrategies.Last();
			ASlotSymbolStrategy firstSlotSymbol = SlotReelStrategy.SlotSymbolStrategies[0];
			Vector3 newPosition = firstSlotSymbol.LocalPosition;
			newPosition.y += SymbolPositionDelta;
			lastSlotSymbol.LocalPosition = newPosition;
			SlotReelStrategy.SlotSymbolStrategies.Remove(lastSlotSymbol);
			SlotReelStrategy.SlotSymbolStrategies.Insert(0, lastSlotSymbol);
		}

		/// <summary>
		/// The reverse of MakeLastSlotSymbolFirst: the top object goes one slot below the bottom.
		/// An upward nudge calls it after each ease.
		/// </summary>
		public override void MakeFirstSlotSymbolLast()
		{
			ASlotSymbolStrategy lastSlotSymbol = SlotReelStrategy.SlotSymbolStrategies.Last();
			ASlotSymbolStrategy firstSlotSymbol = SlotReelStrategy.SlotSymbolStrategies[0];
			Vector3 newPosition = lastSlotSymbol.LocalPosition;
			newPosition.y -= SymbolPositionDelta;
			firstSlotSymbol.LocalPosition = newPosition;
			SlotReelStrategy.SlotSymbolStrategies.Remove(firstSlotSymbol);
			SlotReelStrategy.SlotSymbolStrategies.Add(firstSlotSymbol);
		}

		//Sets the first (highest symbol) to the passed in symbol index (based on the symbol names list), 
		//or keeps going through the reel strip forward values
		public override void SetFirstSlotSymbol(int symbolIndex = -1, int reelIndex = -1, int rowIndex = -1, bool showOverlays = true)
		{
			SetSlotSymbol(0, symbolIndex, reelIndex, rowIndex, showOverlays);
		}

		public override void SetLastSlotSymbol(int symbolIndex = -1, int reelIndex = -1, int rowIndex = -1, bool showOverlays = true)
		{
			int index = SlotReelStrategy.SlotSymbolStrategies.Count - 1;
			SetSlotSymbol(index, symbolIndex, reelIndex, rowIndex, showOverlays);
		}

		public override void SetSlotSymbol(int index, int symbolIndex = -1, int reelIndex = -1, int rowIndex = -1, bool showOverlays = true)
		{
			ASlotSymbolStrategy slotSymbol = SlotReelStrategy.SlotSymbolStrategies[index];

			// Any index other than -1 is shown directly. With -1 the next strip symbol is shown
			// and the strip index steps backward, wrapping from 0 to Count - 1. Because new
			// symbols enter at the top, walking backward makes the column read forward down the
			// strip. Example: with 10 entries and index 0, strip[0] is shown and the index becomes
			// 9.
			if (symbolIndex != -1)
			{
				slotSymbol.DisplaySymbol(symbolIndex, reelIndex, rowIndex, showOverlays);
			}
			else
			{
				int symbol = ReelStrip[(int)ReelStripIndex];
				slotSymbol.DisplaySymbol(symbol, reelIndex, rowIndex, showOverlays);
				this.ReelStripIndex--;

				if (ReelStripIndex < 0)
				{
					ReelStripIndex = ReelStrip.Count - 1;
				}
			}
		}

		//Places the symbols in an off screen position, which can then be eased back into their proper position
		public override void PositionForIntro()
		{
			for (int i = 0; i < SlotReelStrategy.SlotSymbolStrategies.Count; i++)
			{
				Vector3 newPosition = SlotReelStrategy.SlotSymbolStrategies[i].LocalPosition;
                // Uses the rest layout and not the current positions, so repeated calls give the
                // same result.
                newPosition.y = initialStartYPositions[i] + introPositonDelta;
				SlotReelStrategy.SlotSymbolStrategies[i].LocalPosition = newPosition;
            }
		}

		public override IEnumerator PlayIntro()
		{
			//start substrategy coroutines
			if (SubStrategies != null)
			{
				foreach (AReelSpinSubStrategy subStrategy in SubStrategies)
				{
					StartCoroutine(subStrategy.PlayIntro(this));
				}
			}

			float currentTime = 0;

			while (currentTime < ConfigurationData.IntroTime)
			{
                // Eases each symbol down by the whole column height, from the intro start back to
                // its rest position.
                easeSlotSymbols(currentTime, introStartYPositions, -(SymbolPositionDelta * SlotReelStrategy.SlotSymbolStrategies.Count), ConfigurationData.IntroTime, GoEaseLinear.EaseNone);

				// Each frame advances at most 1/60 s.
				float timeDelta = Time.deltaTime > 0.016666668f ? 0.016666668f : Time.deltaTime;
				currentTime += timeDelta;
				yield return null;
			}

			// Final ease at exactly IntroTime, so symbols land on the rest layout.
			easeSlotSymbols(ConfigurationData.IntroTime, introStartYPositions, -(SymbolPositionDelta * SlotReelStrategy.SlotSymbolStrategies.Count), ConfigurationData.IntroTime, GoEaseLinear.EaseNone);
			yield return null;
		}


		public override IEnumerator Nudge(string nudgeModelName = "")
		{
			int reelIndex = SlotReelStrategy.ReelIndex;

			// Only the first possible nudge for this reel is used. A missing model, a reel outside
			// the array, or an empty entry ends with no movement. An amount of 0 matches neither
			// branch below and starts no hooks.
			NudgeModelStrategy nudgeModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<NudgeModelStrategy>(nudgeModelName, string.Empty, true);
			if (nudgeModel == null || nudgeModel.PossibleNudge == null || nudgeModel.PossibleNudge.Length <= reelIndex || nudgeModel.PossibleNudge[reelIndex].Length == 0)
			{
				//Need to return an empty behavior to prevent a yield return error
				yield break;
			}

			int nudgeAmount = nudgeModel.PossibleNudge[reelIndex][0];
			int nudgeRemaining = 0;

			float duration = 0;
			int symbolIndex = -1;
			int paddingIndex = -1;
			//If nudgeAmount > 0, nudge down
			//else nudge up

			if (nudgeAmount > 0)
			{
				nudgeRemaining = nudgeAmount;
				// The total time is split evenly across steps. Example: NudgeTime 0.6 and amount 3
				// give 0.2 s per step.
				duration = ConfigurationData.NudgeTime / nudgeRemaining;

				symbolIndex = -1;

				//start substrategy coroutines
				if (SubStrategies != null)
				{
					foreach (AReelSpinSubStrategy subStrategy in SubStrategies)
					{
						StartCoroutine(subStrategy.StartNudge(this));
					}
				}

				while (nudgeRemaining > 0)
				{
                    MakeLastSlotSymbolFirst();

                    //if padding index is negative, there is no padding, use random symbols
                    paddingIndex = reelPaddingBeforeList.Count - SlotReelStrategy.BeforeOutcomeSymbolsCount - 1;
                    symbolIndex = (paddingIndex >= 0) ? reelPaddingBeforeList[paddingIndex] : -1;

                    //Set the new top symbol to -1, and it will be the next in sequence on the reelstrip
                    SetFirstSlotSymbol(symbolIndex, -1, -1, false);

                    yield return StartCoroutine(DoNudge(1, duration, spinningStartYPositions));
                    nudgeRemaining--;

                    //update padding list accordingly
                    if (reelPaddingBeforeList.Count > 0)
                        reelPaddingBeforeList.RemoveAt(reelPaddingBeforeList.Count - 1);
                }

				//start substrategy coroutines
				if (SubStrategies != null)
				{
					foreach (AReelSpinSubStrategy subStrategy in SubStrategies)
					{
						StartCoroutine(subStrategy.EndNudge(this));
					}
				}

			}
			else if (nudgeAmount < 0)
			{
				//start substrategy coroutines
				if (SubStrategies != null)
				{
					foreach (AReelSpinSubStrategy subStrategy in SubStrategies)
					{
						StartCoroutine(subStrategy.StartNudge(this));
					}
				}

				nudgeRemaining = -nudgeAmount;
				duration = ConfigurationData.NudgeTime / nudgeRemaining;

				//negative nudge
				while (nudgeRemaining > 0)
				{
					// Upward steps ease from rest up one slot first, and only then recycle the top
					// object to the bottom.
					yield return StartCoroutine(DoNudge(-1, duration, initialStartYPositions));

					MakeFirstSlotSymbolLast();
				
					paddingIndex = SlotReelStrategy.AfterOutcomeSymbolsCount;
					// The after-padding entry just below those already on screen; when none is
					// left, -1 is passed.
					symbolIndex = (paddingIndex < reelPaddingAfterList.Count) ? reelPaddingAfterList[paddingIndex] : -1;

					//Note: SetLastSlotSymbol() doesn't support displaying the next symbols in sequence on the reelstrip
					SetLastSlotSymbol(symbolIndex, -1, -1, false);
					
                    //account for nudge amount change
                    reelPaddingBeforeList.Add(reelBySymbolIndexList[0]);
                    reelBySymbolIndexList.RemoveAt(0);

                    if (reelPaddingAfterList.Count > 0)
                    {
                        reelBySymbolIndexList.Add(reelPaddingAfterList[0]);
                        reelPaddingAfterList.RemoveAt(0);
                    }
                    else
                    {
                        reelBySymbolIndexList.Add(-1);
                    }

                    nudgeRemaining--;
				}

				//start substrategy coroutines
				if (SubStrategies != null)
				{
					foreach (AReelSpinSubStrategy subStrategy in SubStrategies)
					{
						StartCoroutine(subStrategy.EndNudge(this));
					}
				}
			}
		}

		public override IEnumerator DoNudge(int nudgeAmount, float duration, List<float> startYPositions)
		{
			// An amount of 0 returns at once, before any hook is started.
			if (nudgeAmount == 0)
			{
				//Need to return an empty behavior to prevent a yield return error
				yield break;
			}

			//start substrategy coroutines
			if (SubStrategies != null)
			{
				foreach (AReelSpinSubStrategy subStrategy in SubStrategies)
				{
					StartCoroutine(subStrategy.DoNudge(this, nudgeAmount, duration));
				}
			}

			float currentTime = 0;

			while (currentTime < duration)
			{
				/* Time, BeginningValue, ChangeInValue, Duration, Easing */
				easeSlotSymbols(currentTime, startYPositions, -(SymbolPositionDelta * nudgeAmount), duration, GoEaseLinear.EaseNone);

				float timeDelta = Time.deltaTime > 0.016666668f ? 0.016666668f : Time.deltaTime;
				currentTime += timeDelta;
				yield return null;
			}

			// Final ease at the full duration, so the step ends exactly one slot from its start
			// despite frame timing.
			easeSlotSymbols(duration, startYPositions, -(SymbolPositionDelta * nudgeAmount), duration, GoEaseLinear.EaseNone);
		}


	}
}
