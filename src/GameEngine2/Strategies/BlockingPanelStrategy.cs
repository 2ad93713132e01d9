/*
 * Dims the reel area with a blocking panel and moves winning symbols to a separate depth so they
 * stand apart from it while wins are cycled. Init records the reels, timing and each symbol's
 * starting local z, spawns the panel under PaylineObject, and reads the stage's payline table.
 * Payline, ways and scatter wins each start a coroutine that moves the relevant symbols to
 * HighlightingSymbolZ, waits and puts them back. Bonus highlighting does the same for visible
 * bonus symbols until HideBonusHighlight. EndCycleOutcomes stops the running coroutine, hides the
 * panel and restores every symbol from the recorded depths.
 */
using System.Collections;
using System.Collections.Generic;
using GameEngine2;
using GameEngine2.ModelStrategies;
using UnityEngine;

namespace GameEngine2.Strategies
{
	internal class BlockingPanelStrategy : AWinCyclerSubStrategy
	{
		protected GameObject blockingPanelInstance;
		protected List<List<int>> parsedPaylines;
		/// <summary>
		/// Last highlight coroutine started, kept so EndCycleOutcomes can stop it.
		/// </summary>
		protected Coroutine coroutine;
		/// <summary>
		/// Shared by ShowBonusHighlight/HideBonusHighlight and by
		/// HighlightSymbols/StopHighlightingSymbols. It holds the z of the last symbol moved, and
		/// all moved symbols are restored to that one value.
		/// </summary>
		protected float preZPos;
		/// <summary>
		/// Each symbol's local z as captured in Init, indexed [reel][symbol].
		/// </summary>
		protected List<List<float>> symbolZOrders = new List<List<float>>();
		protected List<GameObject> slotSymbolObjects = new List<GameObject>();
        protected string bonusSymbolName = "Bonus";
		protected string blockingPanelPath = "Bundles/main/Prefabs/Effects/BlockingPanel";
		protected GameObject paylineObject;
		protected float blockingPanelZ = 45;
		protected float highlightingSymbolZ = 25;

		public BlockingPanelStrategy() : base()
		{
		}

		//Implemented
		public override IEnumerator Init(List<ASlotReelStrategy> slotReelStrategies, float resolveSpeed, float waitTime)
		{
			SlotReelStrategies = slotReelStrategies;
			ResolveSpeed = resolveSpeed;
			WaitTime = waitTime;
			//Blocking Panel
			blockingPanelInstance = MonoBehaviour.Instantiate(Resources.Load(BlockingPanelPath)) as GameObject;
            blockingPanelInstance.transform.parent = PaylineObject.transform;
			blockingPanelInstance.transform.localPosition = new Vector3(0, 0, BlockingPanelZ);
            blockingPanelInstance.SetActive(false);

			//Z order of symbols
			symbolZOrders.Clear();
			foreach(ASlotReelStrategy reel in SlotReelStrategies){
				List<float> singleReelZOrders = new List<float>();
				foreach(ASlotSymbolStrategy symbol in reel.SlotSymbolStrategies){
					singleReelZOrders.Add(symbol.SlotSymbolObject.transform.localPosition.z);
				}
				symbolZOrders.Add(singleReelZOrders);
			}

            // When the stage has no paylines, parsedPaylines keeps its previous value.
            if (GE2GameManager.GetInstance().getCurrentStage().MetaData.Paylines != null){
                parsedPaylines = GE2GameManager.GetInstance().getCurrentStage().MetaData.Paylines.PaylineList;
            }

			yield return null;
		}

		// Protected
		protected void adjustSymbolsDepth(List<GameObject> slotSymbolObjects, float zValue){
			foreach(GameObject slotSymbolObject in slotSymbolObjects){
				slotSymbolObject.transform.localPosition = new Vector3(slotSymbolObject.transform.localPosition.x, slotSymbolObject.transform.localPosition.y, zValue);
			}
		}

		public GameObject PaylineObject
		{ 
			get { return paylineObject; }
			set { this.paylineObject = value; }
		}

		protected string evalType { get; set; }
		public override string EvalType 
		{ 
			get { return this.evalType; }
			set { this.evalType = value; }
		}

		protected float resolveSpeed { get; set; }
		public override float ResolveSpeed 
		{ 
			get { return this.resolveSpeed; }
			set { this.resolveSpeed = value; }
		}

		protected float waitTime { get; set; }
		public override float WaitTime
		{ 
			get { return this.waitTime; }
			set { this.waitTime = value; }
		}

		public override string BonusSymbolName { 
			get { return this.bonusSymbolName; }
			set { this.bonusSymbolName = value; }
		}

		public string BlockingPanelPath { 
			get { return this.blockingPanelPath; }
			set { this.blockingPanelPath = value; }
		}

		public float BlockingPanelZ { 
			get { return this.blockingPanelZ; }
			set { this.blockingPanelZ = value; }
		}

		public float HighlightingSymbolZ { 
			get { return this.highlightingSymbolZ; }
			set { this.highlightingSymbolZ = value; }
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
			if(coroutine != null){
				StopCoroutine(coroutine);
			}
			blockingPanelInstance.SetActive(false);

			// Restores every symbol, not only the highlighted ones, from the depths recorded in
			// Init.
			for(int i=0; i<SlotReelStrategies.Count; i++){
				ASlotReelStrategy reel = SlotReelStrategies[i];
				for(int j=0; j<reel.SlotSymbolStrategies.Count; j++){
					ASlotSymbolStrategy symbol = reel.SlotSymbolStrategies[j];
					symbol.SlotSymbolObject.transform.localPosition = new Vector3(symbol.SlotSymbolObject.transform.localPosition.x, symbol.SlotSymbolObject.transform.localPosition.y, symbolZOrders[i][j]);
				}
			}

			yield return null;
		}

		public override IEnumerator CyclePaylineOutcome(long[] winParameters)
		{
			blockingPanelInstance.SetActive(true);
			// Element 0 of the win is the payline index and element 2 is the reel mask. Element 1
			// is not read here.
			coroutine = StartCoroutine(TraceSinglePayline((int)winParameters[0], (int) winParameters[2]));
			yield return coroutine;
		}

		protected virtual IEnumerator TraceSinglePayline(int paylineIndex, int paylineMask)
		{
			// Uses locals rather than the fields, so tracing a payline does not change the bonus
			// or ways/scatter highlight state.
			float preZPos = 0;
			List<GameObject> slotSymbolObjects = new List<GameObject>();

			List<int> symbolIndecies = parsedPaylines[paylineIndex];
			for (int reelValue = 0; reelValue < symbolIndecies.Count; reelValue++){
				// Tests bit reelValue of the mask. With mask 7 (binary 00111), reels 0 to 2 pass
				// and reels 3 and 4 are skipped.
				if (((paylineMask & (1 << reelValue)) >> reelValue) == 1){
					// The payline entry for a reel is the symbol index on that reel. Each step
					// moves every symbol collected so far to HighlightingSymbolZ again.
					ASlotSymbolStrategy slotSymbol = SlotReelStrategies[reelValue].GetSlotSymbol(symbolIndecies[reelValue]);
					slotSymbolObjects.Add(slotSymbol.SlotSymbolObject);
					preZPos = slotSymbol.SlotSymbolObject.transform.localPosition.z;
					adjustSymbolsDepth(slotSymbolObjects, HighlightingSymbolZ);
				}
				// Waits on every reel, masked or not. With resolveSpeed 1 and 5 reels, each step
				// is 0.2 seconds, so the whole trace takes resolveSpeed.
				yield return new WaitForSeconds((resolveSpeed / symbolIndecies.Count) * 1f);
			}
			// The subtracted term is resolveSpeed minus itself, so this waits WaitTime before the
			// symbols return to the last recorded depth.
			yield return new WaitForSeconds(WaitTime - ((resolveSpeed * 1f) - (resolveSpeed)));

			adjustSymbolsDepth(slotSymbolObjects, preZPos);
		}

		public override IEnumerator ShowBonusHighlight()
		{
			blockingPanelInstance.SetActive(true);
			preZPos = 0;
			slotSymbolObjects = new List<GameObject>();

			for (int i = 0; i < SlotReelStrategies.Count; i++){
				ASlotReelStrategy slotReel = SlotReelStrategies[i];
				// Only the outcome rows are scanned; they start after BeforeOutcomeSymbolsCount
				// symbols on each reel.
				for (int j = 0; j < slotReel.OutcomeSymbolsCount; j++){
					ASlotSymbolStrategy slotSymbol = slotReel.SlotSymbolStrategies[slotReel.BeforeOutcomeSymbolsCount + j];
					string currentSymbolName = slotSymbol.CurrentSymbolName;
					// This is a substring match, so any symbol name containing BonusSymbolName
					// (default "Bonus") counts.
					if (currentSymbolName.Contains(BonusSymbolName)){
						slotSymbolObjects.Add(slotSymbol.SlotSymbolObject);
						preZPos = slotSymbol.SlotSymbolObject.transform.localPosition.z;
						adjustSymbolsDepth(slotSymbolObjects, HighlightingSymbolZ);
					}
				}
			}

			yield return null;
		}

		public override IEnumerator HideBonusHighlight()
		{
			blockingPanelInstance.SetActive(false);
			// Uses the list and depth left by ShowBonusHighlight, so it must follow that call.
			adjustSymbolsDepth(slotSymbolObjects, preZPos);
			yield return null;
		}

		public override IEnumerator CycleScatterPayOutcome(SingleScatterPayModelStrategy dto)
		{
			coroutine = StartCoroutine(HighlightSymbols(dto.ReelRowsContributing));
			yield return coroutine;
		}

		public override IEnumerator CycleWaysWinOutcome(SingleWaysModelStrategy dto)
		{
			coroutine = StartCoroutine(HighlightSymbols(dto.ReelRowsContributing));
			yield return coroutine;
		}

		public override IEnumerator HighlightSymbols(int[][] reelRowsContributing)
		{
			blockingPanelInstance.SetActive(true);
			preZPos = 0;
			slotSymbolObjects = new List<GameObject>();
			foreach(int[] reelRow in reelRowsContributing){
				// Each entry is a reel index followed by a row index, which is passed to
				// GetSlotSymbol.
				ASlotSymbolStrategy slotSymbol = SlotReelStrategies[reelRow[0]].GetSlotSymbol(reelRow[1]);
				slotSymbolObjects.Add(slotSymbol.SlotSymbolObject);
				preZPos = slotSymbol.SlotSymbolObject.transform.localPosition.z;
				adjustSymbolsDepth(slotSymbolObjects, HighlightingSymbolZ);
				// Announces each highlighted cell by reel and row. Matching INACTIVE events are
				// sent after the wait.
				GE2GameManager.GetInstance().Events.DispatchEvent(GameEvents.ArtEvent.SYMBOL_PAYLINE_ACTIVE, new List<int>(){reelRow[0], reelRow[1]});
		   	}

			// Holds the highlight for WaitTime plus ResolveSpeed, for example 2 + 1 = 3 seconds.
			yield return new WaitForSeconds(WaitTime + ResolveSpeed);

			foreach(int[] reelRow in reelRowsContributing){
				GE2GameManager.GetInstance().Events.DispatchEvent(GameEvents.ArtEvent.SYMBOL_PAYLINE_INACTIVE, new List<int>(){reelRow[0], reelRow[1]});
			}

			StopHighlightingSymbols();
		}

		public override IEnumerator CleanUp()
		{
			yield return null;
		}

		// Extra
		public void StopHighlightingSymbols()
		{
			// Restores the symbols gathered by the last highlight to preZPos and empties the list,
			// so a second call moves nothing.
			adjustSymbolsDepth(slotSymbolObjects, preZPos);
			slotSymbolObjects = new List<GameObject>();
		}
	}
}
