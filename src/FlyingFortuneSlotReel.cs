/*
 * Drives one slot reel that scrolls its symbol controllers downward, wraps each one from below the
 * reel back to the top with a new symbol, and lands the reel on a given set of result indices,
 * either instantly or by scrolling them in and easing into place. A linked list of controllers,
 * ordered from the top of the reel to the bottom, is the shared state behind wrapping, depth
 * sorting and glow shaping. The list must be reordered whenever a controller wraps, so that the
 * glow and large-symbol passes see the on-screen order. Spinning starts in SpinReel, which loops
 * until StopSpin or FinishSpinToVisibleIndices clears normalSpinning. The class also runs nudges
 * of one row at a time, a sliding full-reel stack animation, a loaded frame overlay, a per-symbol
 * shroud and a glow shaped by neighbouring symbols.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlyingFortuneSlotReel : SlotReel
{
	/// <summary>
	/// Wild and transform symbols are copied into the hidden neighbour above or below a visible
	/// one, both at creation and while stopping.
	/// </summary>
	private const int wildSymbol = 0;

	private const int transformSymbol = 12;

	/// <summary>
	/// Chooses which frame child UpdateFrame shows; None hides both children.
	/// </summary>
	public enum Frame
	{
		None,
		Idle,
		CopyPaste
	}

	private GameObject frame;
	private GameObject normalIdle;
	private GameObject normalCopyPaste;
	/// <summary>
	/// Changed only through ShowFrame and HideFrame, which then call UpdateFrame.
	/// </summary>
	private Frame currentFrame;

	/// <summary>
	/// While set, each symbol that wraps to the top during a spin starts its shroud's "Visible"
	/// state.
	/// </summary>
	private bool shroudEnabled;

	private bool symbolGlowEnabled;
	/// <summary>
	/// Zero means the glow is not animating; otherwise it holds Time.time from AnimateSymbolGlow
	/// and is used to compute the shared animation phase.
	/// </summary>
	private float symbolGlowAnimationStartTime;

	/// <summary>
	/// First is the topmost controller and Last the bottommost; controllers move to the front when
	/// they wrap to the top, so the order follows positions on screen.
	/// </summary>
	private LinkedList<SlotSymbolController> orderedSymbols = new LinkedList<SlotSymbolController>();
	/// <summary>
	/// Kept so that FinishSpinToVisibleIndices can stop the stack animation that SpinReel started.
	/// </summary>
	private IEnumerator moveDownFullReelAnimation;

	public FlyingFortuneSlotReel()
	{
	}

	public override void CreateReel(SlotsSubView parentSubView, GameObject symbolPrefab, List<string> indexedSymbols, int totalVisibleSymbols, int reelIndex, float symbolHeight, string[] AvailableSpinningSymbols, int[] visibleSymbolIndices, ReelStrip reelstrip, float yOffset = 0, float progressiveSymbolWidth = 256f, float progressiveSymbolHeight = 300f)
	{
		base.CreateReel(parentSubView, symbolPrefab, indexedSymbols, totalVisibleSymbols, reelIndex, symbolHeight, AvailableSpinningSymbols, visibleSymbolIndices, reelstrip, yOffset, progressiveSymbolWidth, progressiveSymbolHeight);

		// Pushing each controller to the front leaves the last array entry first; this matches the
		// immediate stop, where higher array indices sit higher on the reel.
		foreach (SlotSymbolController sc in this.symbolControllers)
		{
			this.MoveToTopOfList(sc);
		}

		// If the topmost visible symbol is wild or transform, the hidden controller above it takes
		// the same symbol; the bottom end gets the same check below.
		int index = this.orderedSymbols.First.Next.Value.currentSymbolIndex;
		if (index == wildSymbol || index == transformSymbol)
		{
			this.orderedSymbols.First.Value.SetSymbol(index, -1, -1, false, 0f);
		}

		index = this.orderedSymbols.Last.Previous.Value.currentSymbolIndex;
		if (index == wildSymbol || index == transformSymbol)
		{
			this.orderedSymbols.Last.Value.SetSymbol(index, -1, -1, false, 0f);
		}
	}

	override public void PutSymbolsInFront()
	{
		for (LinkedListNode<SlotSymbolController> node = orderedSymbols.First; node != null; node = node.Next)
		{
			SlotSymbolController sc = node.Value;
			float goalZPos = OriginalZPos;
			// A yPosition of -1 marks a controller outside the visible rows, and it keeps
			// OriginalZPos.
			if (sc.yPosition != -1)
			{
				GameObject activeSymbol = sc.GetActiveSymbol();
				if (SymbolsThatFinishInFrontOfReels.Contains(activeSymbol.name))
				{
					// Lower rows get a smaller z, e.g. yPosition 2 gives -70 + 2 * -1 = -72.
					goalZPos = -70 + sc.yPosition * -1;
				}
			}
			sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, sc.transform.localPosition.y, goalZPos);
		}
	}

	override public IEnumerator SpinReel(float spinSpeed)
	{
		this.normalSpinning = true;

		// Every z is reset first, because a previous stop may have pulled large symbols forward.
		foreach (SlotSymbolController sc in this.symbolControllers)
		{
			sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, sc.transform.localPosition.y, this.OriginalZPos);
		}

		if (this.reelStrip != null)
		{
			this.reelStrip.Reset();
			this.reelStrip.SetPointerRandom();
		}

		if (IsFullReelAnimationActive())
		{
			moveDownFullReelAnimation = MoveDownFullReelAnimation();
			StartCoroutine(moveDownFullReelAnimation);
		}

		// Each frame walks from the bottom node upward. The saved bottom controller ends the walk
		// if it wrapped to the front, so no controller moves twice in one frame.
		while (this.normalSpinning == true)
		{
			LinkedListNode<SlotSymbolController> node = orderedSymbols.Last;
			SlotSymbolController firstSlotController = null;
			while (node != null && node.Value != firstSlotController)
			{
				LinkedListNode<SlotSymbolController> next = node.Previous; // We save the next before we loop because we're going to rearrange the list.
				SlotSymbolController sc = node.Value;
				if (firstSlotController == null)
				{
					// Save the old first slot controller which is at the bottom of the reel since we're going to move it to the top!
					firstSlotController = sc;
				}

				float newY = sc.transform.localPosition.y - slotReelClampedDeltaTime * spinSpeed;

				// if we've gone past the threshold
				if (newY < -this.symbolHeight)
				{
					// Wrapping keeps spacing, e.g. with symbolHeight 100 and reelHeight 500, a y
					// of -105 becomes 395.
					newY += this.reelHeight;
					if (this.reelStrip != null)
					{
						int nextSymbol = this.reelStrip.FetchNext();
						sc.SetSymbol(nextSymbol, -1, -1, true, 0f);
					}
					else
					{
						sc.SetFakeSymbol(ref AvailableSpinningSymbols, false, 0f);
					}
					if (this.shroudEnabled)
					{
						ShowShroud(sc.gameObject);
					}
					this.MoveToTopOfList(sc);
					UpdateSymbolGlow();
					// The order has just changed, so glow pieces and depths are updated at once,
					// before later nodes move.
					SortLargeSymbols();
				}
				sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, newY, this.OriginalZPos);
				node = next;
			}
			UpdateSymbolGlow();
			SortLargeSymbols();
			yield return null;
		}
	}

	new public IEnumerator StopSpin(int[] visibleSymbolIndices, System.Action<int, List<int>, float> ReelStop, bool immediately, bool putSymbolsInFront)
	{
		this.normalSpinning = false;
		// Waits for the base reel to report isSpinning before finishing the stop.
		while (!this.isSpinning)
		{
			yield return null;
		}
		
		yield return FinishSpinToVisibleIndices(visibleSymbolIndices, ReelStop, immediately, putSymbolsInFront);
	}

	public override IEnumerator FinishSpinToVisibleIndices(int[] visibleSymbolIndices, System.Action<int, List<int>, float> ReelStop)
	{
		yield return FinishSpinToVisibleIndices(visibleSymbolIndices, ReelStop, immediately: false, putSymbolsInFront: true);
	}

	protected IEnumerator FinishSpinToVisibleIndices(int[] visibleSymbolIndices, System.Action<int, List<int>, float> ReelStop, bool immediately, bool putSymbolsInFront)
	{
		if (moveDownFullReelAnimation != null)
		{
			StopCoroutine(moveDownFullReelAnimation);
		}

		SetFullReelAnimationActive(false);

		// Reversed so the last result is dequeued first. Symbols that wrap first end up lowest, so
		// index 0 lands in the top visible row.
		Queue<int> symbolQueue = new Queue<int>(visibleSymbolIndices.Reverse());

		// Do we need to stop right away?
		if (immediately)
		{
			this.normalSpinning = false;
			yield return null;

			for (int i = 0; i < symbolControllers.Length; i++) {
				SlotSymbolController sc = symbolControllers[i];
				// The first and last controllers are the hidden buffer rows and get filler
				// symbols; the ones between take results, laid out at y = i * symbolHeight.
				if (i == 0 || i == symbolControllers.Length - 1) {
					if (reelStrip != null) {
						sc.SetSymbol(reelStrip.FetchNext(), -1, reelIndex, false, 0f);
					} else {
						sc.SetFakeSymbol(ref AvailableSpinningSymbols, false, 0f);
					}
				} else {
					int symbolIndex = symbolQueue.Dequeue();
					sc.SetSymbol(symbolIndex, symbolQueue.Count, reelIndex, false, 0f);
				}
				sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, i * this.symbolHeight, sc.transform.localPosition.z);
				MoveToTopOfList(sc);
			}

			UpdateSymbolGlow();
		}
		else
		{
			SlotSymbolController markerSymbol = null;
			float fudgeDelta = 0.0f;
			// For any non-zero ReelSpeed these come to fudgeDuration1 = 0.1 and fudgeDuration2 =
			// 0.2, since ReelSpeed / (ReelSpeed / 0.1) = 0.1.
			float magicNumber = ReelSpeed / 0.1f;
			float fudgeDuration1 = ReelSpeed / magicNumber;
			float fudgeDuration2 = 2.0f * (ReelSpeed / magicNumber);
			int symbolsPassedThreshold = 0;

			// We want the last symbol to pass the threshold once and then stop the reel.  Until then, we keep spinning.
			while (true)
			{
				LinkedListNode<SlotSymbolController> node = orderedSymbols.Last;
				SlotSymbolController firstSlotController = null;
				while (node != null && node.Value != firstSlotController)
				{
					LinkedListNode<SlotSymbolController> next = node.Previous; // We save the next before we loop because we're going to rearrange the list.
					SlotSymbolController sc = node.Value;
					if (firstSlotController == null)
					{
						// Save the old first slot controller which is at the bottom of the reel since we're going to move it to the top!
						firstSlotController = sc;
					}
					float newY = sc.transform.localPosition.y - slotReelClampedDeltaTime * ReelSpeed;

					// if we've gone past the threshold
					if (newY < -this.symbolHeight)
					{
						newY += this.reelHeight;

						// start at the second fake symbol, so fake symbols don't flash before we start
						if (symbolQueue.Count > 0 && symbolsPassedThreshold > 0)
						{
							int symbolIndex = symbolQueue.Dequeue();
							sc.SetSymbol(symbolIndex, symbolQueue.Count, reelIndex, false, 0f);
							// markerSymbol is the first result placed. ReelStop fires once, with
							// the time that determineTimeTilSymbolStop gives for its distance to
							// symbolHeight.
							if (null == markerSymbol)
							{
								markerSymbol = sc;
								ReelStop(reelIndex, visibleSymbolIndices.ToList(), determineTimeTilSymbolStop(Mathf.Abs(newY - symbolHeight), ReelSpeed));
							}
						}
						else if (reelStrip != null)
						{
							int target = -1;
							// Before any result is placed, the filler copies the next result if it
							// is wild or transform. After all results are placed, it copies the
							// topmost result instead.
							if (symbolQueue.Count == totalVisibleSymbols)
							{
								// Now we are at the top symbol, so we need to compare it's index with the first symbol
								target = symbolQueue.Peek();
							}
							else if (symbolQueue.Count == 0)
							{
								// Now we are at the bottom symbol, so we need to compare it's index with the the first symbol
								target = orderedSymbols.First.Value.currentSymbolIndex;
							}

							int symbol = -1;
							if (target == wildSymbol || target == transformSymbol)
							{
								symbol = target;
							}
							if (symbol == -1)
							{
								symbol = reelStrip.FetchNext();
							}
							sc.SetSymbol(symbol, -1, -1, true, 0f);
						}
						else
						{
							sc.SetFakeSymbol(ref AvailableSpinningSymbols, false, 0f);
						}
						symbolsPassedThreshold++;

						if (this.shroudEnabled)
						{
							ShowShroud(sc.gameObject);
						}
						this.MoveToTopOfList(sc);
						UpdateSymbolGlow();
						SortLargeSymbols();
					}

					sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, newY, sc.transform.localPosition.z);

					node = next;
				}
				UpdateSymbolGlow();

				// Check for early out
				if (null != markerSymbol)
				{
					// Stops once the marker reaches or passes symbolHeight; fudgeDelta keeps the
					// overshoot, e.g. a marker at 92 with symbolHeight 100 gives 8.
					if (markerSymbol.transform.localPosition.y <= symbolHeight)
					{
						fudgeDelta = symbolHeight - markerSymbol.transform.localPosition.y;
						break;
					}
				}
				yield return null;
			}
			UpdateSymbolGlow();
			SortLargeSymbols();
			yield return null;

			// Stop the reel from spinning (the coroutine will actually stop in the next update, so we're not really done yet)
			this.normalSpinning = false;

			// Force center the last symbols...
			float gotoPos = (symbolHeight / 2.0f) - markerSymbol.transform.localPosition.y;

			// Gotta do some fudging to make sure it really looks nice (play with that threshold above a little and you'll see why this fudging is needed)
			yield return StartCoroutine(animateToDelta(gotoPos, fudgeDuration1));
			// The two deltas add up to fudgeDelta. With the numbers above, gotoPos = 50 - 92 =
			// -42, and the second step is 8 + 42 = 50.
			yield return StartCoroutine(animateToDelta(fudgeDelta - gotoPos, fudgeDuration2));
		}

		// In some games (e.g. Flying Fortune) we need to put the newly stopped symbols under others,
		// so we wait until now.
		if (putSymbolsInFront)
		{
			// Depths are set only after the reel has settled, so symbols drawn in front appear
			// only on the final layout.
			PutSymbolsInFront();
		}

		// Clears the spin state only after the optional depth pass has finished.
		this.isSpinning = false;
		this.anticipationState = AnticipationState.NONE;
	}

	// If slot does not have per-coin slam-stops, we need a different animation.
	// This one keeps spinning and slides a stack of fixed symbols into the reels.
	private IEnumerator MoveDownFullReelAnimation()
	{
		ResetSymbolStack();

		// Uses the frame delta from when the animation starts, so the stack moves by the same step
		// every frame until y reaches -3000.
		float speed = slotReelClampedDeltaTime * ReelSpeed;
		Transform symbolStack = FullReelAnimationGO.transform.Find("SymbolStack");

		// NOTE: -3000f is an arbitrary number, actual reel animations should
		// run as long as the reel itself is spinning for a constant effect.
		while (symbolStack.transform.localPosition.y > -3000f)
		{
			MoveSymbolStack(-speed);
			yield return null;
		}

		yield break;
	}
	
	private void MoveSymbolStack(float yOffset, float z = 70f)
	{
		// Does nothing while the full-reel object is hidden; the stack's z is always forced to the
		// given value, 70 by default.
		if (!FullReelAnimationGO.activeSelf)
		{
			return;
		}
		Transform symbolStack = FullReelAnimationGO.transform.Find("SymbolStack");

		Vector3 goalPos = symbolStack.localPosition;
		goalPos.y += yOffset;
		goalPos.z = z;

		symbolStack.localPosition = goalPos;
	}

	private void ResetSymbolStack()
	{
		Transform symbolStack = FullReelAnimationGO.transform.Find("SymbolStack");
		symbolStack.localPosition = Vector3.zero;
	}

	/// <summary>
	/// The stack goes back to the origin in both cases. Activating it hides only the visible
	/// symbols (yPosition &gt; -1); deactivating shows every symbol again.
	/// </summary>
	public override void SetFullReelAnimationActive(bool isActive, string AnimationName = "")
	{
		base.SetFullReelAnimationActive(isActive, AnimationName);

		ResetSymbolStack();
		foreach (SlotSymbolController sc in this.symbolControllers)
		{
			if (isActive)
			{
				if (sc.yPosition > -1)
				{
					sc.GetActiveSymbol().SetActive(false);
				}
			}
			else
			{
				sc.GetActiveSymbol().SetActive(true);
			}
		}
	}

	public bool IsFullReelAnimationActive()
	{
		return FullReelAnimationGO.activeSelf;
	}

	/// <summary>
	/// ShowFrame and HideFrame dereference frame, so they need this coroutine's callback to have
	/// run first. The new frame ends up hidden and on the reel's layer.
	/// </summary>
	public IEnumerator CreateFrame(string bundle, string path, Vector3 offset)
	{
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(bundle, path, delegate(GameObject prefab)
		{
			frame = UnityEngine.Object.Instantiate(prefab) as GameObject;

			frame.transform.parent = transform;
			frame.transform.localPosition = offset;
			frame.transform.localScale = Vector3.one;

			normalIdle = frame.transform.Find("FrameEffects/NormalModeIdle").gameObject;
			normalCopyPaste = frame.transform.Find("FrameEffects/NormalModeCopyPaste").gameObject;

			CameraUtils.SetLayerRecursively(frame, gameObject.layer);

			HideFrame();
		}, false, false, false, true);
	}

	public override IEnumerator NudgeUpToVisibleIndices(int[] nudgeIndicies)
	{
		isSpinning = true;
		for (int i = 0; i < nudgeIndicies.Length; i++)
		{
			foreach (SlotSymbolController sc in symbolControllers)
			{
				// Move symbol controllers up one (-1 is the top spot)
				sc.yPosition -= 1;
			}

			// After the decrement, controllers that were hidden (-1) are at -2. The lowest of them
			// is given the incoming symbol as the bottom row, totalVisibleSymbols - 1.
			SlotSymbolController nudgeStartSymbolController = (from x in symbolControllers where x.yPosition == -2 orderby x.transform.localPosition.y select x).First();
			nudgeStartSymbolController.SetSymbol(nudgeIndicies[i], totalVisibleSymbols - 1, reelIndex, false, 0f);
			
			// The frame end passes before sorting and movement begin.
			yield return new WaitForEndOfFrame();
			SortLargeSymbols();
			
			foreach (SlotSymbolController sc in symbolControllers)
			{
				StartCoroutine(MoveUpOne(sc));
			}

			// Polls every controller's isMoving, which MoveUpOne sets, and updates glow and depth
			// each frame until all have finished.
			while (true)
			{
				bool continueFlag = false;
				foreach (SlotSymbolController sc in symbolControllers)
				{
					if (sc.isMoving)
					{
						continueFlag = true;
					}
				}
				UpdateSymbolGlow();
				SortLargeSymbols();

				if (!continueFlag)
				{
					break;
				}
				yield return null;
			}

			// Controllers that were hidden, or that just left the top row, return to the hidden
			// marker -1.
			foreach (SlotSymbolController sc in symbolControllers)
			{
				if (sc.yPosition <= -2)
				{
					sc.yPosition = -1;
				}
			}
		}
		yield return null;
		isSpinning = false;
	}

	override protected IEnumerator MoveUpOne(SlotSymbolController sc)
	{
		sc.isMoving = true;
		float target = sc.transform.localPosition.y + this.symbolHeight;
		while (true)
		{
			// Moves at a fixed 2000 units per second and snaps to exactly one symbolHeight above
			// the start.
			float newY = sc.transform.localPosition.y + slotReelClampedDeltaTime * 2000;
			if (newY > target)
			{
				break;
			}
			sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, newY, sc.transform.localPosition.z);
			yield return null;
		}
		// Make sure we're exact here
		sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, target, sc.transform.localPosition.z);

		// A controller pushed past the top wraps to y 0 below the reel, e.g. with symbolHeight 100
		// and reelHeight 500, one moving from 400 to 500 passes 490. It then goes to the back of
		// the ordered list.
		if (sc.transform.localPosition.y > this.reelHeight - 10)
		{
			sc.yPosition = -1;
			sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, 0, sc.transform.localPosition.z);

			MoveToBottomOfList(sc);
		}

		sc.isMoving = false;
	}

	public override IEnumerator NudgeDownToVisibleIndices(int[] nudgeIndicies)
	{
		isSpinning = true;
		for (int i = 0; i < nudgeIndicies.Length; i++)
		{
			foreach (SlotSymbolController sc in symbolControllers)
			{
				// Move symbol controllers down one (-1 is the top spot)
				sc.yPosition += 1;
			}
			// Mirrors the upward nudge: the former hidden controller now at 0 and highest on the
			// reel gets the incoming symbol as row 0, the top row.
			SlotSymbolController nudgeStartSymbolController = (from x in symbolControllers where x.yPosition == 0 orderby x.transform.localPosition.y descending select x).First();
			nudgeStartSymbolController.SetSymbol(nudgeIndicies[i], 0, reelIndex, false, 0f);
			yield return new WaitForEndOfFrame();
			SortLargeSymbols();
			
			foreach (SlotSymbolController sc in symbolControllers)
			{
				StartCoroutine(MoveDownOne(sc));
			}
			while (true)
			{
				bool continueFlag = false;
				foreach (SlotSymbolController sc in symbolControllers)
				{
					if (sc.isMoving)
					{
						continueFlag = true;
					}
				}
				UpdateSymbolGlow();
				SortLargeSymbols();
				if (!continueFlag)
				{
					break;
				}
				yield return null;
			}
			
			foreach (SlotSymbolController sc in symbolControllers)
			{
				// Controllers pushed past the last visible row are marked hidden again.
				if (sc.yPosition >= totalVisibleSymbols)
				{
					sc.yPosition = -1;
				}
			}
		}
		yield return null;
		isSpinning = false;
	}

	override protected IEnumerator MoveDownOne(SlotSymbolController sc)
	{
		sc.isMoving = true;
		float target = sc.transform.localPosition.y - this.symbolHeight;
		while (true)
		{
			float newY = sc.transform.localPosition.y - slotReelClampedDeltaTime * 2000;
			if (newY < target)
			{
				break;
			}
			sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, newY, sc.transform.localPosition.z);
			yield return null;
		}
		// Make sure we're exact here
		sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, target, sc.transform.localPosition.z);

		// A controller that drops below -10 wraps up by reelHeight and moves to the front of the
		// ordered list.
		if (sc.transform.localPosition.y < -10)
		{
			sc.yPosition = -1;
			sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, sc.transform.localPosition.y + this.reelHeight, sc.transform.localPosition.z);

			MoveToTopOfList(sc);
		}

		sc.isMoving = false;
	}

	public void SetAvailableSpinningSymbols(string[] AvailableSpinningSymbols)
	{
		this.AvailableSpinningSymbols = AvailableSpinningSymbols;
	}

	#region Symbol Ordering

	/// <summary>
	/// Finds the node by a linear search and relinks it at the front. CreateReel relies on the add
	/// branch to build the list in the first place.
	/// </summary>
	private void MoveToTopOfList(SlotSymbolController sc)
	{
		var node = orderedSymbols.Find(sc);
		if (node != null)
		{
			orderedSymbols.Remove(node);
			orderedSymbols.AddFirst(node);
		}
		else
		{
			orderedSymbols.AddFirst(sc);
		}
	}

	private void MoveToBottomOfList(SlotSymbolController sc)
	{
		// A controller already in the list is relinked at the back, which matches its wrap to the
		// bottom of the reel in MoveUpOne.
		var node = orderedSymbols.Find(sc);
		if (node != null)
		{
			orderedSymbols.Remove(node);
			orderedSymbols.AddLast(node);
		}
		else
		{
			orderedSymbols.AddFirst(sc);
		}
	}

	// Call this whenever the reel animation changes
	private void SortLargeSymbols()
	{
		// Walks from top to bottom, so symbols listed in SymbolsThatFinishInFrontOfReels get z =
		// -depth. The top node gets 0 and the third gets -2; all other symbols get OriginalZPos.
		LinkedListNode<SlotSymbolController> node = orderedSymbols.First;
		int depth = 0;
		while (node != null)
		{
			SlotSymbolController slotSymbol = node.Value;
			GameObject activeSymbol = slotSymbol.GetActiveSymbol();
			if (SymbolsThatFinishInFrontOfReels.Contains(activeSymbol.name))
			{
				slotSymbol.transform.localPosition = new Vector3(slotSymbol.transform.localPosition.x, slotSymbol.transform.localPosition.y, -depth);
			}
			else
			{
				slotSymbol.transform.localPosition = new Vector3(slotSymbol.transform.localPosition.x, slotSymbol.transform.localPosition.y, this.OriginalZPos);
			}
			node = node.Next;
			depth++;
		}
	}

	#endregion

	#region Frame

	public void ShowFrame(Frame f)
	{
		frame.SetActive(true);
		currentFrame = f;
		UpdateFrame();
	}

	public void HideFrame()
	{
		frame.SetActive(false);
		currentFrame = Frame.None;
		UpdateFrame();
	}

	private void UpdateFrame()
	{
		normalIdle.SetActive(currentFrame == Frame.Idle);
		normalCopyPaste.SetActive(currentFrame == Frame.CopyPaste);
	}

	#endregion

	#region Shroud

	/// <summary>
	/// Only sets the flag. Shrouds start as symbols wrap in during later spins, not on symbols
	/// already on the reel.
	/// </summary>
	public void ShowShroud()
	{
		this.shroudEnabled = true;
	}

	private void ShowShroud(GameObject sc)
	{
		Animator shroudAnimator = sc.transform.Find("Shroud").GetComponent<Animator>();
		shroudAnimator.Play("Visible");
	}

	public void HideShroud(bool animated)
	{
		// Calling hide a second time does nothing, because the flag is already clear.
		if (!shroudEnabled)
		{
			return;
		}
		this.shroudEnabled = false;

		if (animated)
		{
			foreach (SlotSymbolController sc in this.symbolControllers)
			{
				// We didn't check anticipation state to see if a shroud was still there in the case
				// that we didn't get the "Visible" animation started before we called hide.
				Animator shroudAnimator = sc.transform.Find("Shroud").GetComponent<Animator>();
				shroudAnimator.Play("Animation");
			}
		}
		else
		{
			foreach (SlotSymbolController sc in this.symbolControllers)
			{
				Animator shroudAnimator = sc.transform.Find("Shroud").GetComponent<Animator>();
				shroudAnimator.Play("Idle");
			}
		}
	}

	#endregion

	#region Symbol Glow

	public void ShowSymbolGlow()
	{
		this.symbolGlowEnabled = true;
		this.symbolGlowAnimationStartTime = 0;
		UpdateSymbolGlow();
	}

	public void HideSymbolGlow()
	{
		this.symbolGlowEnabled = false;
		this.symbolGlowAnimationStartTime = 0;
		UpdateSymbolGlow();
	}

	public void AnimateSymbolGlow()
	{
		this.symbolGlowAnimationStartTime = Time.time;
		UpdateSymbolGlow();
	}

	/// <summary>
	/// Walks from the bottom up, where previous is the node above and next is the node below.
	/// Adjacent symbols with a SymbolGlow child form one run, each showing a Top, Middle, Bottom or
	/// Single piece.
	/// </summary>
	private void UpdateSymbolGlow()
	{
		bool playAnimation = false;

		LinkedListNode<SlotSymbolController> node = orderedSymbols.Last;
		while (node != null)
		{
			SlotSymbolController current = node.Value;
			SlotSymbolController previous = node.Previous != null ? node.Previous.Value : null;
			SlotSymbolController next = node.Next != null ? node.Next.Value : null;
			node = node.Previous;

			GameObject activeSymbol = current.GetActiveSymbol();
			Transform glow = activeSymbol.transform.Find("SymbolGlow");
			if (glow != null)
			{
				glow.gameObject.SetActive(symbolGlowEnabled);

				if (!symbolGlowEnabled)
				{
					continue;
				}

				GameObject top = glow.Find("Top").gameObject;
				GameObject middle = glow.Find("Middle").gameObject;
				GameObject bottom = glow.Find("Bottom").gameObject;
				GameObject single = glow.Find("Single").gameObject;
				top.SetActive(false);
				middle.SetActive(false);
				bottom.SetActive(false);
				single.SetActive(false);

				bool hasPrevious = previous != null && previous.GetActiveSymbol().transform.Find("SymbolGlow") != null;
				bool hasNext = next != null && next.GetActiveSymbol().transform.Find("SymbolGlow") != null;
				if (hasPrevious && !hasNext) // Bottom
				{
					bottom.SetActive(true);
				}
				else if (hasPrevious && hasNext) // Middle
				{
					middle.SetActive(true);
				}
				else if (!hasPrevious && hasNext) // Top
				{
					top.SetActive(true);
				}
				else if (!hasPrevious && !hasNext) // Single
				{
					single.SetActive(true);
				}

				Animator animator = glow.gameObject.GetComponent<Animator>();
				// Once a visible symbol in a run plays Activate, the symbols above it in the same
				// run also play, even hidden ones; a symbol without glow breaks the chain.
				if (playAnimation || (symbolGlowAnimationStartTime > 0 && current.yPosition > -1))
				{
					// Syncing the animation between both animators is important
					float animationTiming = (Time.time - this.symbolGlowAnimationStartTime) / 0.75f;
					animator.Play("Activate", 0, animationTiming);

					playAnimation = true;
				}
				else
				{
					animator.Play("Idle");
				}
			}
			else
			{
				playAnimation = false;
			}
		}
	}

	#endregion
}
