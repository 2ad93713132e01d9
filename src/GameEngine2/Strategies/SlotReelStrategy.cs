/*
 * Drives one slot reel made of a list of symbol views laid out as leading padding, outcome rows
 * and trailing padding. Init fills that layout, sets up the spin strategy and the reel's centre,
 * snapshots the symbol order and sets up the reel sub-strategies. StartSpin and StopSpin each
 * await the spin strategy first and then every reel sub-strategy in order, and StopSpin ends by
 * calling the completion callback. Outcome queries map outcome row k to list slot
 * BeforeOutcomeSymbolsCount + k.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static GameEngine2.GameEvents;

namespace GameEngine2.Strategies
{
	public class SlotReelStrategy : ASlotReelStrategy
	{

		#region Public Member(s)

		public SlotReelStrategy()
		{
		}
		#endregion
		
		#region Protected Member(s)

		protected StopSpinCompleteCallback stopSpinCompleteCallback;
		/// <summary>
		/// Snapshot of the symbol order taken at the end of Init, used by Reset to restore that
		/// order.
		/// </summary>
		protected List<ASlotSymbolStrategy> InitialSlotSymbolStrategies;
		protected List<ASlotSymbolStrategy> slotSymbolStrategies;
		protected List<ASlotReelSubStrategy> slotReelSubstrategies = new List<ASlotReelSubStrategy>();
		protected AReelSpinStrategy reelSpinStrategy;
		protected int reelIndex;
		protected int stopSpinReelOrderIndex;
		protected int outcomeSymbolsCount;
		protected int beforeOutcomeSymbolsCount;
		protected int afterOutcomeSymbolsCount;
		/// <summary>
		/// Outcome symbol indices. StartSpin sets this to null, and StopSpin or DisplayOutcome sets
		/// it again.
		/// </summary>
		protected int[] reelBySymbolIndex;
		protected Vector3 centerPosition;
		protected bool reelStopSoundTriggered;
		#endregion
		
		#region Overrides
		
		public override void Init(int reelIndex, 
			                      int[] reelBySymbolIndex,
		                          int[] reelPaddingBefore,
		                          int[] reelPaddingAfter,
		                          List<int> reelStrip)
		{
			// SlotSymbolStrategies and ReelSpinStrategy must be assigned before Init, and the list
			// must have at least as many entries as the padding and outcome lengths added
			// together.
			ReelIndex = reelIndex;
			OutcomeSymbolsCount = reelBySymbolIndex.Length;
			BeforeOutcomeSymbolsCount = reelPaddingBefore.Length;
			AfterOutcomeSymbolsCount = reelPaddingAfter.Length;
			ReelBySymbolIndex = reelBySymbolIndex;
			int totalSlotCount = 0;

			for(int i = 0; i < reelPaddingBefore.Length; i++)
			{
				int symbolIndex = reelPaddingBefore[i];
				// totalSlotCount runs across all three loops, so padding-before fills slots from 0
				// and the outcome and padding-after sections follow on.
				ASlotSymbolStrategy symbol = SlotSymbolStrategies[totalSlotCount];
				symbol.Init(this);
				// showOverlays is false while setting up, unlike DisplayOutcome.
				symbol.DisplaySymbol(symbolIndex, -1, -1, false);
				totalSlotCount++;
			}
			for(int i = 0; i < reelBySymbolIndex.Length; i++)
			{
				int symbolIndex = reelBySymbolIndex[i];
				ASlotSymbolStrategy symbol = SlotSymbolStrategies[totalSlotCount];
				symbol.Init(this);
				symbol.DisplaySymbol(symbolIndex, -1, -1, false);
				totalSlotCount++;
			}
			for(int i = 0; i < reelPaddingAfter.Length; i++)
			{
				int symbolIndex = reelPaddingAfter[i];
				ASlotSymbolStrategy symbol = SlotSymbolStrategies[totalSlotCount];
				symbol.Init(this);
				symbol.DisplaySymbol(symbolIndex, -1, -1, false);
				totalSlotCount++;
			}

			// Called after every symbol is displayed, so the spin strategy starts from filled
			// slots.
			ReelSpinStrategy.Init(this, reelStrip);

			ASlotSymbolStrategy firstOutcomeSymbol = SlotSymbolStrategies[BeforeOutcomeSymbolsCount];
			GameObject symbolObject = firstOutcomeSymbol.SlotSymbolObject;
			centerPosition = symbolObject.transform.position;
			
			// The shift equals delta * (count - 1) / 2, half the span from the first to the last
			// outcome row. With delta 2 and 3 outcome rows, y drops by 2, which is the middle
			// row's position if rows step downward.
			centerPosition.y -= ((ReelSpinStrategy.SymbolPositionDelta*OutcomeSymbolsCount)/2.0f - ReelSpinStrategy.SymbolPositionDelta/2.0f);
			// This copies the list, not the symbols, so later reordering of slotSymbolStrategies
			// does not affect the snapshot.
			InitialSlotSymbolStrategies = new List<ASlotSymbolStrategy> ();
			foreach(ASlotSymbolStrategy s in slotSymbolStrategies)
			{
				InitialSlotSymbolStrategies.Add(s);
			}
			
			foreach(ASlotReelSubStrategy s in slotReelSubstrategies)
			{
				s.Init(this);
			}
		}
		
		public override List<ASlotSymbolStrategy> SlotSymbolStrategies
		{
			get
			{
				return slotSymbolStrategies;
			}
			set
			{
				slotSymbolStrategies = value;
			}
		}

		public override List<ASlotReelSubStrategy> SlotReelSubStrategies
		{
			get
			{
				return slotReelSubstrategies;
			}
			set
			{
				slotReelSubstrategies = value;
			}
		}
		
		public override AReelSpinStrategy ReelSpinStrategy
		{
			get
			{
				return reelSpinStrategy;
			}
			set
			{
				reelSpinStrategy = value;
			}
		}
		
		public override int ReelIndex
		{
			get
			{
				return reelIndex;
			}
			set
			{
				reelIndex = value;
			}
		}
		
		public override int StopSpinReelOrderIndex
		{
			get
			{
				return stopSpinReelOrderIndex;
			}
			set
			{
				stopSpinReelOrderIndex = value;
			}
		}
		
		public override int OutcomeSymbolsCount
		{
			get
			{
				return outcomeSymbolsCount;
			}
			set
			{
				outcomeSymbolsCount = value;
			}
		}

		public override int BeforeOutcomeSymbolsCount
		{
			get
			{
				return beforeOutcomeSymbolsCount;
			}
			set
			{
				beforeOutcomeSymbolsCount = value;
			}
		}
		
		public override int AfterOutcomeSymbolsCount
		{
			get
			{
				return afterOutcomeSymbolsCount;
			}
			set
			{
				afterOutcomeSymbolsCount = value;
			}
		}
		
		public override int[] ReelBySymbolIndex
		{
			get
			{
				return reelBySymbolIndex;
			}
			set
			{
				reelBySymbolIndex = value;
			}
		}
		
		public override Vector3 CenterPosition
		{
			get
			{
				return centerPosition;
			}
			set
			{
				centerPosition = value;
			}
		}

		public override bool ReelStopSoundTriggered
		{
			get
			{
				return reelStopSoundTriggered;
			}
			set
			{
				reelStopSoundTriggered = value;
			}
		}

		/// <summary>
		/// Uses the same three-part slot layout as Init, but with overlays on and without calling
		/// Init on the symbols.
		/// </summary>
		public override void DisplayOutcome(int[] reelBySymbolIndex, int[] reelPaddingBefore, int[] reelPaddingAfter)
		{
			ReelBySymbolIndex = reelBySymbolIndex;
			int totalSlotCount = 0;
			
			for(int i = 0; i < reelPaddingBefore.Length; i++)
			{
				int symbolIndex = reelPaddingBefore[i];
				ASlotSymbolStrategy symbol = SlotSymbolStrategies[totalSlotCount];
				symbol.DisplaySymbol(symbolIndex, -1, -1, true);
				totalSlotCount++;
			}
			for(int i = 0; i < reelBySymbolIndex.Length; i++)
			{
				int symbolIndex = reelBySymbolIndex[i];
				ASlotSymbolStrategy symbol = SlotSymbolStrategies[totalSlotCount];
				symbol.DisplaySymbol(symbolIndex, -1, -1, true);
				totalSlotCount++;
			}
			for(int i = 0; i < reelPaddingAfter.Length; i++)
			{
				int symbolIndex = reelPaddingAfter[i];
				ASlotSymbolStrategy symbol = SlotSymbolStrategies[totalSlotCount];
				symbol.DisplaySymbol(symbolIndex, -1, -1, true);
				totalSlotCount++;
			}
		}
		
		/// <summary>
		/// Passes indices relative to the first outcome row, one for each outcome row.
		/// GetSlotSymbol adds BeforeOutcomeSymbolsCount on top of that. With 1 padding row and 3
		/// outcome rows, the indices passed in are 0 to 2, which map to list slots 1 to 3.
		/// </summary>
		public override List<ASlotSymbolStrategy> VisibleSymbols()
		{
			List<ASlotSymbolStrategy> returnValue = new List<ASlotSymbolStrategy>();
			for(int i = 0; i < OutcomeSymbolsCount; i++)
			{
				returnValue.Add(GetSlotSymbol(i));
			}
			return returnValue;
		}
		
		/// <summary>
		/// Positions are captured in the current slot order and given back by slot index. The
		/// symbol objects return to their Init order, while each slot keeps the position it had.
		/// The current list must have at least as many entries as the snapshot.
		/// </summary>
		public override void Reset()
		{
			List<Vector3> positions = new List<Vector3> ();
			foreach(ASlotSymbolStrategy symbol in SlotSymbolStrategies)
			{
				positions.Add(symbol.SlotSymbolObject.transform.localPosition);
			}

			SlotSymbolStrategies.Clear();
			int i = 0;
			foreach(ASlotSymbolStrategy s in InitialSlotSymbolStrategies)
			{
				s.SlotSymbolObject.transform.localPosition = positions[i];
				SlotSymbolStrategies.Add(s);
				i++;
			}
		}

		public override IEnumerator StartSpin()
		{
			// Contains and SymbolCount read this array, so they need an outcome stored after a
			// spin has started.
			ReelBySymbolIndex = null;
			// Cleared for the new spin. ReelStopSoundTriggered is read by the landing-animation
			// and triggered-highlight strategies.
			ReelStopSoundTriggered = false;
			yield return StartCoroutine(ReelSpinStrategy.StartSpin());

			foreach(ASlotReelSubStrategy subStrategy in slotReelSubstrategies)
			{
				yield return StartCoroutine(subStrategy.OnReelStart());
			}
		}
		
		public override IEnumerator StopSpin(int[] reelBySymbolIndex, int[] reelPaddingBefore, int[] reelPaddingAfter, StopSpinCompleteCallback stopSpinCompleteCallback)
		{
			ReelBySymbolIndex = reelBySymbolIndex;
			this.stopSpinCompleteCallback = stopSpinCompleteCallback;
			yield return StartCoroutine(ReelSpinStrategy.StopSpin(reelBySymbolIndex, reelPaddingBefore, reelPaddingAfter));

			foreach(ASlotReelSubStrategy subStrategy in slotReelSubstrategies)
			{
				yield return StartCoroutine(subStrategy.OnReelStop());
			}

			// Called only after the spin strategy and every sub-strategy have finished. The
			// callback must not be null.
			stopSpinCompleteCallback(this);
			yield return null;
		}
		
		/// <summary>
		/// Index is relative to the first outcome row. With 1 leading, 3 outcome and 1 trailing
		/// slot, index -1 gives slot 0, 3 gives slot 4, and 4 gives null.
		/// </summary>
		public override ASlotSymbolStrategy GetSlotSymbol(int index)
		{
			index = index + BeforeOutcomeSymbolsCount;
			if(index >= 0 && slotSymbolStrategies.Count > index)
			{
				return slotSymbolStrategies[index];
			}
			return null;
		}
		
		public override bool Contains(string symbolName)
		{
			int slotIndex = 0;
			for(int i = BeforeOutcomeSymbolsCount; i <  BeforeOutcomeSymbolsCount + OutcomeSymbolsCount; i++)
			{
				// The name is looked up from the stored outcome index, not from CurrentSymbolName.
				// Outcome entry k pairs with list slot BeforeOutcomeSymbolsCount + k.
				int symbolIndex = ReelBySymbolIndex[slotIndex];
				ASlotSymbolStrategy slotSymbol = SlotSymbolStrategies[i];
				string ssName = slotSymbol.GetSymbolName(symbolIndex);
				if(ssName == symbolName)
				{
					return true;
				}
				slotIndex++;
			}
			return false;
		}
		
		public override int SymbolCount(string symbolName)
		{
			int symbolNameCount = 0;
			int slotIndex = 0;
			for(int i = BeforeOutcomeSymbolsCount; i <  BeforeOutcomeSymbolsCount + OutcomeSymbolsCount; i++)
			{
				// Counts duplicates. An outcome of Wild, Cherry, Wild gives 2 for "Wild".
				int symbolIndex = ReelBySymbolIndex[slotIndex];
				ASlotSymbolStrategy slotSymbol = SlotSymbolStrategies[i];
				string ssName = slotSymbol.GetSymbolName(symbolIndex);
				if(ssName == symbolName)
				{
					symbolNameCount++;
				}
				slotIndex++;
			}
			return symbolNameCount;
		}

		public override bool IsReelStopped()
		{
			return ReelSpinStrategy.isReelStopped;
		}

		public override void PositionForIntro()
		{
			ReelSpinStrategy.PositionForIntro();
		}

		public override IEnumerator PlayIntro()
		{
			yield return StartCoroutine(ReelSpinStrategy.PlayIntro());
		}

		public override IEnumerator Fade(string[] parameters)
		{
			float duration = 0;
			// parameters[0] is read as seconds in invariant culture, so "0.5" parses the same in
			// every locale. Text that is not a number makes float.Parse throw a FormatException.
			// With no parameters the duration is 0.
			if(parameters.Length > 0)
			{
				duration = float.Parse(parameters[0], System.Globalization.CultureInfo.InvariantCulture);
			}
			
			foreach(ASlotSymbolStrategy slotSymbol in slotSymbolStrategies)
			{
				// Symbol fades are started without awaiting them. The reel then waits only the
				// parsed duration.
				StartCoroutine(slotSymbol.Fade(parameters));
			}
			
			yield return new WaitForSeconds(duration);
		}
		#endregion
		
	}
	
}
