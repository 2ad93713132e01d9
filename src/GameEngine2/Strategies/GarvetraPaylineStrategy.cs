/*
 * Draws one win's payline as a chain of segment objects, one per pair of neighbouring reels, using
 * the row list that the current stage's metadata gives for each payline. Init reads that list and
 * hides every segment. CyclePaylineOutcome turns on, in each segment, the child named for the row
 * step between its two reels and centres it vertically between their symbols. Hiding, ending the
 * cycle and cleaning up only deactivate the segment parents; ShowOutcomes does nothing.
 */
namespace GameEngine2.Strategies
{
	using System;
	using System.Collections;
	using System.Collections.Generic;

	using GameEngine2.ModelStrategies;


	using UnityEngine;

	public class GarvetraPaylineStrategy : AWinCyclerSubStrategy
	{
		protected List<List<int>> parsedPaylines;

		protected string evalType { get; set; }
		//the string that describes the eval type that will receive this type of outcome
		public override string EvalType
		{
			get { return evalType; }
			set { evalType = value; }
		}

		protected Vector3 symbolDimensions = new Vector3 (330.0f, 330.0f, 0.0f);
		public Vector3 SymbolDimensions
		{
			get { return symbolDimensions; }
			set { symbolDimensions = value; }
		}

		protected float waitTime{ get; set; }
		//the amount of time (in seconds?) that this type wants to take while waiting (e.g. looping/showing a payline)
		public override float WaitTime
		{
			get{ return waitTime; }
			set{ waitTime = value; }
		}

		protected List<GameObject> paylineSegments = new List<GameObject>();
		public List<GameObject> PaylineSegments
		{
			get { return paylineSegments; }
			set { paylineSegments = value; }
		}

		protected List<float> reelRowOffsets = new List<float>();
		public List<float> ReelRowOffsets
		{
			get { return reelRowOffsets; }
			set { reelRowOffsets = value; }
		}

		protected string segmentNamePrefix = "segment_";
		public string SegmentNamePrefix
		{
			get { return segmentNamePrefix; }
			set { segmentNamePrefix = value; }
		}

		public override IEnumerator Init(List<ASlotReelStrategy> slotReelStrategies, float resolveSpeed, float waitTime)
		{
			SlotReelStrategies = slotReelStrategies;
			ResolveSpeed = resolveSpeed;
			WaitTime = waitTime;

			// Read once here and used by CyclePaylineOutcome, so Init must run first.
			parsedPaylines = GE2GameManager.GetInstance().getCurrentStage().MetaData.Paylines.PaylineList;

			HidePayline();

			yield return null;
		}
		
		protected void HidePayline()
		{
			foreach (GameObject paylineSegment in PaylineSegments) 
			{
				paylineSegment.SetActive ( false);
			}
		}

		public override IEnumerator ShowOutcomes()
		{
			yield return null;
		}

		public override IEnumerator HideOutcomes()
		{
			HidePayline();
			yield return null;
		}

		// this method is called during endcycleall
		//and is an opportunity to clean up any lingering information
		public override IEnumerator EndCycleOutcomes()
		{

			HidePayline();

			yield return null;
		}
		
		// Cycles the payline - 
		public override IEnumerator CyclePaylineOutcome(long[] winParameters)
		{
			// Stops on a missing or empty win array, or on a payline index at or past the list's
			// count. Only element 0 of the win array is read.
			if (winParameters == null || winParameters.Length == 0  ||
			    parsedPaylines.Count <= winParameters[0]) 
			{
				yield break;
			}
			int paylineIndex = (int)winParameters[0];
			List<int> paylineRowIndices = parsedPaylines[paylineIndex];

			// Segment i spans reel i to reel i+1, so the payline's row list and SlotReelStrategies
			// need one more entry than PaylineSegments.
			for (int i = 0; i < PaylineSegments.Count; ++i)
			{
				GameObject paylineSegment = PaylineSegments[i];

				foreach (Transform childTransform in paylineSegment.transform)
				{
					childTransform.gameObject.SetActive (false);
				}

				float startingRowIndex = paylineRowIndices [i];
				float endingRowIndex	= paylineRowIndices [i+1];

				// ReelRowOffsets may be shorter than the reel count; reels without an entry add
				// nothing. Rows 1 and 0 with no offsets give a step of -1, which selects the child
				// named SegmentNamePrefix plus "-1".
				if (ReelRowOffsets.Count > i)
				{
					startingRowIndex += ReelRowOffsets[i];
				}

				if (ReelRowOffsets.Count > i + 1)
				{
					endingRowIndex += ReelRowOffsets[i+1];
				}

				float rowDifference = endingRowIndex - startingRowIndex;
				
				Transform segmentTransform = paylineSegment.transform.FindChild (SegmentNamePrefix + rowDifference);
				if (segmentTransform != null)
				{
					GameObject segmentObject = segmentTransform.gameObject;
					
					ASlotSymbolStrategy startingSlotSymbol = SlotReelStrategies[i].GetSlotSymbol(paylineRowIndices[i]);
					ASlotSymbolStrategy endingSlotSymbol = SlotReelStrategies[i + 1].GetSlotSymbol(paylineRowIndices[i + 1]);

					float startingY = startingSlotSymbol.SlotSymbolObject.transform.localPosition.y;
					float endingY= endingSlotSymbol.SlotSymbolObject.transform.localPosition.y;

					// Midpoint of the two symbols' local y: 330 and 0 give 165. The segment keeps
					// its own x and z.
					float paylineSegmentY = startingY + ((endingY - startingY) / 2.0f);

					Vector3 paylineSegmentPosition = paylineSegment.transform.localPosition;
					paylineSegmentPosition.y = paylineSegmentY;

					paylineSegment.transform.localPosition = paylineSegmentPosition;

					segmentObject.SetActive(true);
					// Both the child and its parent segment are activated, since HidePayline
					// switched the parents off.
					paylineSegment.SetActive(true);
				}
			}
			
			yield return null;
		}
		
		// Called at the same time as showoutcomes - 
		public override IEnumerator ShowBonusHighlight()
		{
			yield return null;
		}

		public override IEnumerator HideBonusHighlight()
		{
			yield return null;
		}

		public override IEnumerator CleanUp()
		{
			HidePayline();
			yield return null;
		}
	}
}
