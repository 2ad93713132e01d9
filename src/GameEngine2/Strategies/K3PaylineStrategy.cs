/*
 * Highlights a winning payline by placing one box per reel over the symbols it passes through, lit
 * where the win's mask bit is set and dark elsewhere. Init reads the stage's payline rows and
 * turns each into control points at the symbols' current local positions, so the reels must be
 * laid out before it runs. CyclePaylineOutcome traces one payline: boxes are created on first
 * need, reused for later paylines, given new targets and switched by the mask. The coroutine then
 * waits the resolve plus wait time. Only EndCycleOutcomes destroys the boxes.
 */
namespace GameEngine2.Strategies
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;

	using GameEngine2.ModelStrategies;


	using UnityEngine;

	public class K3PaylineStrategy : AWinCyclerSubStrategy
	{
		/// <summary>
		/// Holds one payline's box targets: the x and y of each reel's symbol on that payline, with
		/// z set to PaylineZDepth.
		/// </summary>
		protected internal class SinglePayline
		{
			public List<Vector3> payLineControlPoints = new List<Vector3>();
		}

		protected GameObject paylinePattern;
		protected int maximumNumSymbols;

		protected List<List<int>> parsedPaylines;
		protected List<SinglePayline> processedPaylines = new List<SinglePayline>();
		/// <summary>
		/// Boxes created by TraceSinglePayline, one per reel index. They persist between traces
		/// until ClearBoxes destroys them.
		/// </summary>
		protected List<GameObject> paylineSquares = new List<GameObject>();
		/// <summary>
		/// Per-reel box size, read by reel index when a box is created, so it needs an entry for
		/// every box that gets made.
		/// </summary>
		protected List<Vector3> symbolDimensions = new List<Vector3>{
			new Vector3 (300.0f, 280.0f, 0.0f),
			new Vector3 (300.0f, 280.0f, 0.0f),
			new Vector3 (300.0f, 280.0f, 0.0f),
			new Vector3 (300.0f, 280.0f, 0.0f),
			new Vector3 (300.0f, 280.0f, 0.0f),
		};
		protected Color paylineColor = Color.white;
		protected string bonusSymbolName = "Bonus";

		protected string paylinePatternBundle = "main";
		protected string paylinePatternAsset = "prefabs/GameEngine2/PaylinePattern";

		protected float paylineZDepth = -200.0f;

		protected GameObject paylineObject;

		protected string evalType { get; set; }
		//the string that describes the eval type that will receive this type of outcome
		public override string EvalType
		{
			get { return evalType; }
			set { evalType = value; }
		}

		public GameObject PaylineObject
		{
			get { return paylineObject; }
			set { paylineObject = value; }
		}

		public List<Vector3> SymbolDimensions
		{
			get { return symbolDimensions; }
			set { symbolDimensions = value; }
		}

		public Color PaylineColor
		{
			get { return paylineColor; }
			set { paylineColor = value; }
		}

		protected float resolveSpeed{ get; set; }
		//the amount of time (in seconds?) that this type wants to take for resolve
		public override float ResolveSpeed
		{
			get{ return resolveSpeed; }
			set{ resolveSpeed = value; }
		}

		protected float waitTime{ get; set; }
		//the amount of time (in seconds?) that this type wants to take while waiting (e.g. looping/showing a payline)
		public override float WaitTime
		{
			get{ return waitTime; }
			set{ waitTime = value; }
		}

		public override string BonusSymbolName
		{
			get { return bonusSymbolName; }
			set { bonusSymbolName = value; }
		}
		
		public string PaylinePatternBundle
		{
			get { return paylinePatternBundle; }
			set { paylinePatternBundle = value; }
		}

		public string PaylinePatternAsset
		{
			get { return paylinePatternAsset; }
			set { paylinePatternAsset = value; }
		}

		public float PaylineZDepth
		{
			get { return paylineZDepth; }
			set { paylineZDepth = value; }
		}

		public override IEnumerator Init(List<ASlotReelStrategy> slotReelStrategies, float resolveSpeed, float waitTime)
		{
			SlotReelStrategies = slotReelStrategies;
			ResolveSpeed = resolveSpeed;
			WaitTime = waitTime;

			parsedPaylines = GE2GameManager.GetInstance().getCurrentStage().MetaData.Paylines.PaylineList;

			// Waits for the prefab to be built and keeps it only if the callback receives a
			// non-null object.
			yield return GameObjectUtilities.BuildGameObject(PaylinePatternBundle, PaylinePatternAsset, (GameObject returnValue) => { if (returnValue != null) { paylinePattern = returnValue; } }, paylineObject);

			foreach (ASlotReelStrategy strategy in slotReelStrategies)
			{
				if (strategy.ReelBySymbolIndex.Length > maximumNumSymbols)
				{
					maximumNumSymbols = strategy.ReelBySymbolIndex.Length;
				}
			}

			// Control points copy symbol positions at this moment, so later symbol moves are not
			// reflected in them.
			BuildAllPaylines();

			yield return null;
		}
		
		public override IEnumerator ShowOutcomes()
		{
			yield return null;
		}

		//any clean up that needs to take place between WCSS's
		public override IEnumerator HideOutcomes()
		{
			yield return null;
		}
		
		// this method is called during endcycleall
		//and is an opportunity to clean up any lingering information
		public override IEnumerator EndCycleOutcomes()
		{
			// The only place the boxes are destroyed; HideOutcomes and CleanUp leave them in
			// place.
			ClearBoxes();
			yield return null;
		}

		protected void BuildAllPaylines()
		{ 
			if (parsedPaylines != null)
			{
				int paylineId = 0;
				processedPaylines = new List<SinglePayline>();
				foreach (List<int> payline in parsedPaylines)
				{
					SinglePayline processedPayline = new SinglePayline();
					BuildSinglePayline(ref processedPayline, payline, paylineId);
					processedPaylines.Add(processedPayline);
					paylineId ++;
				}
			}
		}

 		protected void BuildSinglePayline(ref SinglePayline payline, List<int> singlePayline, int paylineId)
 		{
			payline.payLineControlPoints = new List<Vector3> ();

			if (parsedPaylines != null && parsedPaylines.Count >= paylineId)
			{
				int i = 0;
				// Reading element 0 here means an empty row list or an empty reel list throws
				// before the loop; the value is replaced on the first pass.
				ASlotSymbolStrategy slotSymbol = SlotReelStrategies[i].GetSlotSymbol(singlePayline[i]);

				foreach(int symbol in singlePayline)
				{		
					// Rows beyond the number of reels are skipped, so a payline gets at most one
					// point per reel.
					if(SlotReelStrategies.Count > i)
					{
						slotSymbol = SlotReelStrategies[i].GetSlotSymbol(symbol);
						payline.payLineControlPoints.Add(new Vector3(slotSymbol.LocalPosition.x, slotSymbol.LocalPosition.y, PaylineZDepth));
					}
					i++;
				}
			}
 		}

		protected IEnumerator TraceSinglePayline(SinglePayline payline, int paylineMask)
		{
			int existingPaylineSquares = paylineSquares.Count;
			// Creates only the boxes still missing. With 3 boxes and 5 points, boxes 3 and 4 are
			// made, each parented under its reel's first symbol's parent and sized from
			// symbolDimensions at that index.
			while (existingPaylineSquares < payline.payLineControlPoints.Count)
			{
				GameObject paylineBox = Instantiate(Resources.Load("Bundles/main/prefabs/GameEngine2/PaylineBoxGeneric")) as GameObject;
				paylineBox.transform.parent = SlotReelStrategies[existingPaylineSquares].SlotSymbolStrategies.First ().SlotSymbolObject.transform.parent;
				paylineBox.transform.localScale = Vector3.one;
				paylineSquares.Add(paylineBox);
				paylineBox.transform.localPosition = payline.payLineControlPoints[existingPaylineSquares];
				paylineBox.transform.Find("Light").GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(symbolDimensions[existingPaylineSquares].x, symbolDimensions[existingPaylineSquares].y);
				paylineBox.transform.Find("Light").GetComponent<tk2dSlicedSprite>().color = paylineColor;
				paylineBox.transform.Find("Dark").GetComponent<tk2dSlicedSprite>().dimensions = new Vector2 (symbolDimensions [existingPaylineSquares].x, symbolDimensions [existingPaylineSquares].y);
				existingPaylineSquares++;
			}

			// Every box up to the point count gets its point passed to localPositionTo with 0.25,
			// so reused boxes move from the previous payline's positions.
			for (int i = 0; i < payline.payLineControlPoints.Count; ++i)
			{
				paylineSquares[i].transform.localPositionTo(.25f, payline.payLineControlPoints[i], false);
				// Bit i of the mask picks lit or dark for reel i: mask 7 (binary 00111) lights
				// boxes 0 to 2 and darkens boxes 3 and 4.
				if (((paylineMask & (1 << i)) >> i) == 1)
				{
					paylineSquares [i].transform.Find ("Light").gameObject.SetActive (true);
					paylineSquares [i].transform.Find ("Dark").gameObject.SetActive (false);
				} 
				else 
				{
					paylineSquares [i].transform.Find ("Light").gameObject.SetActive (false);
					paylineSquares [i].transform.Find ("Dark").gameObject.SetActive (true);
				}
			}
			// Holding for ResolveSpeed plus WaitTime seconds is what keeps CyclePaylineOutcome's
			// caller waiting on each payline.
			yield return new WaitForSeconds(ResolveSpeed + WaitTime);
		}

		protected void ClearBoxes()
		{
			foreach (GameObject obj in paylineSquares)
			{
				Destroy(obj);
			}
			// Emptying the list makes the next trace create fresh boxes.
			paylineSquares.Clear();
		}
		
		// Cycles the payline - 
		public override IEnumerator CyclePaylineOutcome(long[] winParameters)
		{
			//winParameters will have 3 params
			//param 1: payline array index 
			//param 2: the win pay out for this payline
			//param 3: the mask for which symbols in the payline aren't wild and are contributing to the payout of this payline
			yield return StartCoroutine(TraceSinglePayline(processedPaylines[(int)winParameters[0]], (int)winParameters[2]));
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
			yield return null;
		}

	}
}
