/*
 * Draws a win's payline as a chain of segment objects across one of several reel sets shown
 * together. An external multi-slot utility maps each payline index to a play field and supplies
 * the reel counts. Init must run first: it sizes the play fields, reads the stage's payline rows,
 * hides every segment and records each segment's starting local position. CyclePaylineOutcome then
 * moves all segments under the matching play field's GamePositions entry and restores those
 * positions. For each neighbouring reel pair it shows the child whose name encodes the row step.
 * HideOutcomes, EndCycleOutcomes and CleanUp only deactivate the segment parents.
 */
namespace GameEngine2.Strategies
{
	using System;
	using System.Collections;
	using System.Collections.Generic;

	using GameEngine2.ModelStrategies;


	using UnityEngine;

	public class GarvetraMultiPaylineStrategy : PaylineStrategy
	{
		/// <summary>
		/// Set by SetActiveProcessedPayline from the utility's mapping. It is written even when the
		/// mapping is negative, while processedPaylines then stays on the previous play field's
		/// list.
		/// </summary>
		protected int activePlayFieldIndex = 0;	//0 is always the lowest play field id
		
		protected int totalReelsPerGame;
		protected int totalGamesDisplayed;

		/// <summary>
		/// Rows per payline, one entry per reel, as given by the current stage's metadata;
		/// CyclePaylineOutcome rereads the same list into a local instead of using this field.
		/// </summary>
		protected List<List<int>> parsedPaylines;

		/// <summary>
		/// Refers to the list of whichever play field was selected last; ShowOutcomes indexes it
		/// with the utility's single-payline index.
		/// </summary>
		protected List<PaylineStrategy.SinglePayline> processedPaylines;
		protected Dictionary<int, List<PaylineStrategy.SinglePayline>> playFieldToProcessedPaylines;

		protected string evalType { get; set; }
		//the string that describes the eval type that will receive this type of outcome
		public override string EvalType
		{
			get { return evalType; }
			set { evalType = value; }
		}

		public AMultiSlotsReelSetUtilityStrategy MultiSlotsReelSetUtilityStrategy { get; set; }

		/// <summary>
		/// Filled once in Init, in PaylineSegments order, so each segment can be put back at its
		/// starting local position after CyclePaylineOutcome reparents it.
		/// </summary>
		protected List<Vector3> PaylineSegmentLocalPositions = new List<Vector3>();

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

		protected List<GameObject> gamePositions = new List<GameObject>();
		public List<GameObject> GamePositions
		{
			get{ return gamePositions; }
			set { gamePositions = value; }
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

			if (MultiSlotsReelSetUtilityStrategy != null)
			{
				// The utility is initialised with the reel count across all reel sets before the
				// per-set counts are read. Without a utility both counts stay 0 and
				// BuildAllPaylines creates no play field lists.
				yield return StartCoroutine(MultiSlotsReelSetUtilityStrategy.Init(SlotReelStrategies.Count));
				totalGamesDisplayed = MultiSlotsReelSetUtilityStrategy.TotalReelSets();
				totalReelsPerGame = MultiSlotsReelSetUtilityStrategy.TotalReelsPerReelSet();
			}

			parsedPaylines = GE2GameManager.GetInstance().getCurrentStage().MetaData.Paylines.PaylineList;
			
			HidePayline();

			// Runs after the payline list is read, since it builds nothing when that list is null.
			BuildAllPaylines();

			foreach (var segment in PaylineSegments)
			{
				PaylineSegmentLocalPositions.Add(segment.transform.localPosition);
			}
			yield return null;

		}

		protected override void BuildAllPaylines()
		{
			if (parsedPaylines != null) 
			{
				playFieldToProcessedPaylines = new Dictionary<int, List<PaylineStrategy.SinglePayline>> ();

				// Each play field id from 0 gets its own new, empty list; processedPaylines ends
				// up referring to the last one created.
				for (int playFieldId = 0; playFieldId < totalGamesDisplayed; ++ playFieldId) 
				{
					processedPaylines = new List<PaylineStrategy.SinglePayline> ();
					playFieldToProcessedPaylines.Add (playFieldId, processedPaylines);
				}
			}
		}

		protected void HidePayline()
		{
			foreach (GameObject paylineSegment in PaylineSegments) 
			{
				paylineSegment.SetActive ( false);
			}
		}
		public override IEnumerator ShowOutcomes ()
		{
			ModelStrategies.PaylineModelStrategy paylineModel = GameEngine2.GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<GameEngine2.ModelStrategies.PaylineModelStrategy>(string.Empty, string.Empty, true);
			// Nothing is shown when the payline model or its win array is missing.
			if (paylineModel != null && paylineModel.PLW != null)
			{

				long[] PayLineWins = paylineModel.PLW;
				long i = 0;
				// Reads the win array in steps of three, taking every third value from element 0
				// as a payline index; a length 6 array uses elements 0 and 3.
				while(i < PayLineWins.Length)
				{
					// Switching to the play field's list must happen before the next line, which
					// indexes that list.
					SetActiveProcessedPayline ((int)PayLineWins [i]);
					processedPaylines [MultiSlotsReelSetUtilityStrategy.GetSinglePaylineIndex ((int)PayLineWins [i])].containerObject.SetActive (true);
					i += 3;
				}
			}
			yield return null;
		}

		protected void SetActiveProcessedPayline(int index)
		{
			activePlayFieldIndex = MultiSlotsReelSetUtilityStrategy.ActivePlayfieldIndexFromPaylineIndex(index);

			if (activePlayFieldIndex >= 0)
			{
				processedPaylines = playFieldToProcessedPaylines [activePlayFieldIndex];
			}
		}

		//any clean up that needs to take place between WCSS's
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
			if (winParameters == null || winParameters.Length == 0)
			{
				yield break;
			}

			int paylineIndex = (int)winParameters[0];
			SetActiveProcessedPayline((int)winParameters[0]);

			List<List<int>> parsedPaylines = GE2GameManager.GetInstance().getCurrentStage().MetaData.Paylines.PaylineList;

			List<List<int>> parsedPaylinesTmp = new List<List<int>>();
			// The stage payline list is repeated four times, so an index resolves to the rows of
			// index modulo the list count. With 10 paylines, index 23 selects the same rows as
			// payline 3, and index 40 or more stops below.
			for (int loops = 0; loops < 4; ++loops)
			{
				foreach (List<int> payline in parsedPaylines) 
				{
					parsedPaylinesTmp.Add (payline);
				}
			}

			if (parsedPaylinesTmp.Count <= paylineIndex)
			{
				yield break;
			}

			List<int> paylineRowIndices = parsedPaylinesTmp [paylineIndex];

			// Segment i joins reel i to reel i+1, so the row list and SlotReelStrategies need at
			// least PaylineSegments.Count + 1 entries.
			for (int i = 0; i < PaylineSegments.Count; ++i)
			{
				GameObject paylineSegment = PaylineSegments[i];

				// Reparenting and then restoring the stored local position places the same set of
				// segments on the play field that owns this payline.
				paylineSegment.transform.parent = GamePositions[MultiSlotsReelSetUtilityStrategy.ActivePlayfieldIndexFromPaylineIndex(paylineIndex)].transform;
				paylineSegment.transform.localPosition = PaylineSegmentLocalPositions [i];

				// All children are switched off first so that only the one matching this payline's
				// step is visible.
				foreach (Transform childTransform in paylineSegment.transform)
				{
					childTransform.gameObject.SetActive (false);
				}

				float startingRowIndex = paylineRowIndices [i];
				float endingRowIndex	= paylineRowIndices [i+1];

				if (ReelRowOffsets.Count > i)
				{
					startingRowIndex += ReelRowOffsets[i];
				}
				if (ReelRowOffsets.Count > i + 1)
				{
					endingRowIndex += ReelRowOffsets[i+1];
				}

				// With rows 0 and 2 and offsets 0 and 0.5 the step is 2.5, so the child looked up
				// is SegmentNamePrefix plus "2.5". A whole step of 2 becomes "2", and a downward
				// step gives a negative number.
				float rowDifference = endingRowIndex - startingRowIndex;

				Transform segmentTransform = paylineSegment.transform.FindChild (SegmentNamePrefix + rowDifference);
				// When no child has that name, the segment's position and active state are left
				// unchanged.
				if (segmentTransform != null)
				{
					GameObject segmentObject = segmentTransform.gameObject;

					ASlotSymbolStrategy startingSlotSymbol = SlotReelStrategies[i].GetSlotSymbol(paylineRowIndices[i]);
					ASlotSymbolStrategy endingSlotSymbol = SlotReelStrategies[i + 1].GetSlotSymbol(paylineRowIndices[i + 1]);

					float startingY = startingSlotSymbol.SlotSymbolObject.transform.localPosition.y;
					float endingY = endingSlotSymbol.SlotSymbolObject.transform.localPosition.y;

					// The segment is centred vertically between the two symbols: symbols at y 330
					// and -330 give 0. Only y changes; x and z keep the restored values.
					float paylineSegmentY = startingY + ((endingY - startingY) / 2.0f);

					Vector3 paylineSegmentPosition = paylineSegment.transform.localPosition;
					paylineSegmentPosition.y = paylineSegmentY;
					paylineSegment.transform.localPosition = paylineSegmentPosition;

					segmentObject.SetActive(true);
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
