/*
 * Drives one reel of this game. Each frame, symbols scroll down. When a symbol falls below one
 * symbol height it wraps to the top and is relabelled, either from the reel strip or from the stop
 * indices passed to StopSpin. A linked list holds the controllers in screen order, so each frame
 * can walk bottom-up and frame overlays can check their neighbours above and below. Strip values
 * equal to the transform index are swapped for a cycling replacement set or a default. The wild
 * list must be set before SpinReel runs with a strip.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

#pragma warning disable

public class OpulentPhoenixSlotReel : SlotReel
{
	/// <summary>
	/// Names the three children under Frame that are switched on and off separately.
	/// </summary>
	private enum FramePart
	{
		Top, Middle, Bottom
	}
	
    /// <summary>
    /// First is the controller most recently wrapped to the top and Last is the lowest. Spin loops
    /// walk from Last, and each wrap relinks a node to First.
    /// </summary>
    private LinkedList<SlotSymbolController> orderedSymbols = new LinkedList<SlotSymbolController>();
	/// <summary>
	/// Order matters here: the stop logic picks the entry just before a given wild as the symbol
	/// placed above it.
	/// </summary>
	private List<int> wildSymbols;
	
	/// <summary>
	/// -1 disables transforming, so FetchNextSymbol returns strip values unchanged.
	/// </summary>
	private int transformSymbolIndex = -1;
	private int defaultTransformSymbol;
	private int[] transformSymbolReplacement;
	
	
	/// <summary>
	/// Cursor into transformSymbolReplacement. It is reset to 0 only when a new array is set, not
	/// by ClearTransformSymbolReplacement.
	/// </summary>
	int currentTransformSymbolReplacementIndex = 0;
	
    public OpulentPhoenixSlotReel() : base() { }
	
	public void SetTransformSymbol(int index)
	{
		transformSymbolIndex = index;
	}
	
	public void SetDefaultTransformSymbol(int index)
	{
		defaultTransformSymbol = index;
	}
	
	public void SetTransformSymbolReplacement(int symbolIndex)
	{
		SetTransformSymbolReplacement(new int[] { symbolIndex});
	}
	
	/// <summary>
	/// Restarts the cycle at the first entry. An empty array behaves like no replacement:
	/// HasTransformSymbolReplacement returns false and FetchNextSymbol uses defaultTransformSymbol.
	/// </summary>
	public void SetTransformSymbolReplacement(int[] symbolIndex)
	{
		transformSymbolReplacement = symbolIndex;
		currentTransformSymbolReplacementIndex = 0;
	}
	
	public void ClearTransformSymbolReplacement()
	{
		transformSymbolReplacement = null;
	}
	
	public bool HasTransformSymbolReplacement()
	{
		return transformSymbolReplacement != null && transformSymbolReplacement.Any();
	}
	
	public void SetWildSymbols(List<int> symbols)
	{
		wildSymbols = symbols;
	}

    /// <summary>
    /// Because each controller is pushed to the front in turn, the last entry of symbolControllers
    /// ends up as First.
    /// </summary>
    public override void CreateReel(SlotsSubView parentSubView, GameObject symbolPrefab, List<string> indexedSymbols, int totalVisibleSymbols, int reelIndex, float symbolHeight, string[] AvailableSpinningSymbols, int[] visibleSymbolIndices, ReelStrip reelstrip, float yOffset=0, float progressiveSymbolWidth = 256, float progressiveSymbolHeight = 300f)
	{
        base.CreateReel(parentSubView, symbolPrefab, indexedSymbols, totalVisibleSymbols, reelIndex, symbolHeight, AvailableSpinningSymbols, visibleSymbolIndices, reelstrip, yOffset, progressiveSymbolWidth, progressiveSymbolHeight);
		
        // enforce order initially
        foreach(var sc in symbolControllers) {
            MoveToTopOfList(sc);
        }
	}
	
	/// <summary>
	/// Only symbols on a visible row (yPosition not -1) whose active sprite name appears in
	/// SymbolsThatFinishInFrontOfReels are moved. Their z is -60 minus the row plus twice the reel
	/// index; for example, row 2 on reel 3 gives -56.
	/// </summary>
	public override void PutSymbolsInFront()
	{
		var node = orderedSymbols.First;
		
		while(node != null)
		{
			var sc = node.Value;
			
			if(sc.yPosition != -1)
			{
				foreach(string s in SymbolsThatFinishInFrontOfReels)
					if(sc.GetActiveSymbol().name == s)
						sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, sc.transform.localPosition.y, -60 -1*sc.yPosition +2*reelIndex);
			}
			
			node = node.Next;
		}
	}
	
	/// <summary>
	/// Loops until StopSpin clears normalSpinning. It first restores each controller's z and starts
	/// the strip at a random pointer, skipping past wilds so the first fetched symbol is not a
	/// wild. It then resets the frame and sub-symbol depths.
	/// </summary>
	public override IEnumerator SpinReel(float spinSpeed)
	{
		normalSpinning = true;
		
		foreach(var sc in symbolControllers)
		{
			sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, sc.transform.localPosition.y, OriginalZPos);
		}
		
		if (reelStrip != null)
		{
			reelStrip.Reset();
			reelStrip.SetPointerRandom();
			
			while(wildSymbols.Contains(reelStrip.PeekNext()))
			{
				reelStrip.FetchNext();
			}
		}
		
		ResetFrames();
		
		ResetSubSymbolPosition();
		
		while(normalSpinning)
		{
			// Walks bottom to top. next is saved first because MoveToTopOfList relinks the node.
			// The first controller seen is remembered, so the walk stops if it reaches that
			// controller again after it has moved to First.
			LinkedListNode<SlotSymbolController> node = orderedSymbols.Last;
			SlotSymbolController first = null;
			
			while(node != null && node.Value != first)
			{
				var next = node.Previous;
				var sc = node.Value;
				
				if(first == null)
				{
					first = sc;
				}
				
				// Each step moves by clamped delta time times speed. Below -symbolHeight a symbol
				// moves up by the whole reel height; for example, symbolHeight 100 and reelHeight
				// 500 turn y -105 into 395.
				float newY = sc.transform.localPosition.y - slotReelClampedDeltaTime * spinSpeed;
                if (newY < -symbolHeight)
                {
                    newY += reelHeight;

                    DisableFrame(sc);
					
					// The peek must come before FetchNextSymbol, which advances the strip. Only
					// transform symbols that get a replacement keep a frame while spinning.
					if(reelStrip.PeekNext() == transformSymbolIndex && HasTransformSymbolReplacement())
					{
						EnableFrame(sc);
					}
					
					var symbol = FetchNextSymbol();
					
					sc.SetSymbol(symbol, -1, -1, true, -8f);

                    MoveToTopOfList(sc);
                }
				
				sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, newY, sc.transform.localPosition.z);
				
				node = next;
			}
			
			// Recomputes frame pieces after all moves, so neighbour checks use this frame's order.
			UpdateFrames();
			
            yield return null;
        }
	}
	
	public override IEnumerator StopSpin(int[] visibleSymbolIndices, System.Action<int,List<int>,float> ReelStop)
	{
		return StopSpin(visibleSymbolIndices, null, ReelStop);
	}
	
	/// <summary>
	/// auxSymbolInfo has one value per visible row, and a value above 0 frames that row. The
	/// coroutine waits until isSpinning is true before stopping.
	/// </summary>
	public IEnumerator StopSpin(int[] visibleSymbolindices, int[] auxSymbolInfo, System.Action<int,List<int>,float> ReelStop)
	{
        while(!isSpinning) yield return null;

		normalSpinning = false;

        yield return FinishSpinToVisibleIndices(visibleSymbolindices, auxSymbolInfo, ReelStop);
	}
	
	public override IEnumerator FinishSpinToVisibleIndices(int[] visibleSymbolIndices, System.Action<int,List<int>,float> ReelStop)
	{
        yield return FinishSpinToVisibleIndices(visibleSymbolIndices, null, ReelStop);
    }
	
	private IEnumerator FinishSpinToVisibleIndices(int[] visibleSymbolIndices, int[] auxSymbolInfo, System.Action<int,List<int>,float> ReelStop)
	{
		// Both arrays are reversed into queues because symbols enter from the top, so the last
		// visible index must be placed first. A null aux array becomes all zeros, which leaves
		// every row unframed.
		var symbolQueue = new Queue<int>(visibleSymbolIndices.Reverse());
		
		if(auxSymbolInfo == null)
			auxSymbolInfo = new int[visibleSymbolIndices.Length];
		
		var auxInfoQueue = new Queue<int>(auxSymbolInfo.Reverse());
		
        SlotSymbolController markerSymbol = null;
	    float fudgeDelta = 0;
	    // magicNumber is ReelSpeed / 0.1, so fudgeDuration1 works out to 0.1 and fudgeDuration2 to
	    // 0.2 for any non-zero ReelSpeed.
	    float magicNumber = ReelSpeed / 0.1f;
	    float fudgeDuration1 = ReelSpeed / magicNumber;
	    float fudgeDuration2 = 2 * (ReelSpeed / magicNumber);
		
        // The first wrap during stopping still takes a strip symbol, so stop symbols start
        // entering from the second wrap.
        int symbolsPassedThreshold = 0;
		
 		while(true)
		{
			LinkedListNode<SlotSymbolController> node = orderedSymbols.Last;
			SlotSymbolController first = null;
			
			while(node != null && node.Value != first)
			{
				var next = node.Previous;
				var sc = node.Value;
				
				if(first == null)
				{
					first = sc;
				}
				
				float newY = sc.transform.localPosition.y - slotReelClampedDeltaTime * ReelSpeed;
                if (newY < -symbolHeight)
                {
                    newY += reelHeight;

                    DisableFrame(sc);
					
					if(symbolQueue.Count > 0 && symbolsPassedThreshold > 0)
					{
						var symbolIndex = symbolQueue.Dequeue();
						var auxInfo = auxInfoQueue.Dequeue();

                        // The remaining queue count serves as the row. With three rows and indices
                        // [a,b,c], c gets row 2, b row 1 and a row 0.
                        sc.SetSymbol(symbolIndex, symbolQueue.Count, reelIndex, false, -4f);
						
						if(auxInfo > 0)
						{
							EnableFrame(sc);
						}
						
                        // The first stop symbol placed fires ReelStop once, with a time derived
                        // from its distance to one symbol height at ReelSpeed. It also becomes the
                        // marker that ends the loop.
                        if (null == markerSymbol)
                        {
                            markerSymbol = sc;
                            ReelStop(reelIndex, visibleSymbolIndices.ToList(), determineTimeTilSymbolStop(Mathf.Abs(newY - symbolHeight), ReelSpeed));
                        }
					}
					else
					{
						if(reelStrip.PeekNext() == transformSymbolIndex && HasTransformSymbolReplacement())
						{
							EnableFrame(sc);
						}
						
						var symbol = FetchNextSymbol();

                        if (symbolQueue.Count == 0)
                        {
                            // we are pushing the last of the reel
                            // check that the symbol isn't combining with our first, fetch for symbol index & location of zero
                            int sidx = getSymbolByLocation(0).GetComponent<SlotSymbolController>().currentSymbolIndex;
                            // If row 0 holds a wild, the filler above it becomes the wild just
                            // before it in wildSymbols, framed when row 0's aux value is set. If
                            // row 0 holds the first wild in the list, non-wild symbols are fetched
                            // instead.
                            int wildindex = wildSymbols.IndexOf(sidx);
                            if (wildindex != -1)
                            {
                                wildindex--;
                                if (wildindex >= 0)
                                {
                                    symbol = wildSymbols[wildindex];
                                    if (auxSymbolInfo[0] > 0) { EnableFrame(sc); }
                                }
                                else
                                {
                                    while (wildSymbols.Contains(symbol)) { symbol = FetchNextSymbol(); }
                                }
                            }
                        }

                        // The count equals totalVisibleSymbols only on the first wrap, so this
                        // filler ends up just below the bottom visible row.
                        if (symbolQueue.Count == totalVisibleSymbols)
                        {
                            // if we are pushing the first of the reel
                            // check that the symbol isn't combining with our second
                            int prev = reelStrip.PeekPrevious();
                            // n is the bottom row's stop symbol. If n is a wild, the filler
                            // becomes n + 1 and takes that row's frame. The exception is when the
                            // strip's previous value is also a wild and n + 1 differs from the
                            // fetched symbol; then non-wild symbols are fetched instead.
                            int n = symbolQueue.Peek();
                            if (wildSymbols.Contains(n))
                            {
                                if (wildSymbols.Contains(prev) && n + 1 != symbol)
                                {
                                    while (wildSymbols.Contains(symbol)) { symbol = FetchNextSymbol(); }
                                }
                                else
                                {
                                    symbol = n + 1;
                                    if (auxSymbolInfo[totalVisibleSymbols - 1] > 0) { EnableFrame(sc); }
                                }
                            }
                        }

                        // put our symbol at the top of the reel
                        sc.SetSymbol(symbol, -1, -1, true, -8f);
					}
					
					symbolsPassedThreshold++;
                    MoveToTopOfList(sc);
                }
				
				sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, newY, sc.transform.localPosition.z);
				
				node = next;
			}

            UpdateFrames();
			
            // The loop ends once the marker (row 0's symbol) has fallen to one symbol height or
            // below. fudgeDelta records the overshoot; for example, symbolHeight 100 and y 92 give
            // 8.
            if(null != markerSymbol)
			{				
				if(markerSymbol.transform.localPosition.y <= symbolHeight)
				{            	
					fudgeDelta = symbolHeight - markerSymbol.transform.localPosition.y;
					break;
			    }
			}
			
            yield return null;
        }
		
		normalSpinning = false;
		
		// Every visible row except the bottom gets its frame top and bottom pulled forward, 0.01
		// deeper per row; for example, row 2 ends at z -25.02.
		foreach(var sc in symbolControllers)
		{
			if(sc.yPosition > -1 && sc.yPosition != totalVisibleSymbols - 1)
			{
				PutFrameInFront(sc, (-sc.yPosition) * 0.01f);
			}
		}
		
		ToggleFramePart(orderedSymbols.First.Value, false, FramePart.Top);
		ToggleFramePart(orderedSymbols.First.Value, false, FramePart.Middle);
		ToggleFramePart(orderedSymbols.First.Value, false, FramePart.Bottom);
		
		PutSymbolsInFront();
		
		// The settle runs in two steps whose deltas add up to fudgeDelta. For example,
		// symbolHeight 100 and marker y 92 give gotoPos -42, then +50, for a net +8.
		var gotoPos = symbolHeight / 2 - markerSymbol.transform.localPosition.y;
		
        yield return StartCoroutine(animateToDelta(gotoPos, fudgeDuration1));
		
		ToggleFramePart(orderedSymbols.Last.Value, false, FramePart.Top);
		ToggleFramePart(orderedSymbols.Last.Value, false, FramePart.Middle);
		ToggleFramePart(orderedSymbols.Last.Value, false, FramePart.Bottom);
		
		foreach(var sc in symbolControllers)
		{
			if(sc.yPosition > -1 && sc.yPosition != totalVisibleSymbols - 1)
			{
				PutSubSymbolInFront(sc);
			}
		}

        yield return StartCoroutine(animateToDelta(fudgeDelta - gotoPos, fudgeDuration2));
		
		// After settling, the bottom row's frame and sub-symbols move forward. Row 0's top piece
		// and the bottom row's bottom piece are switched on.
		PutFrameInFront(getSymbolByLocation(totalVisibleSymbols - 1).GetComponent<SlotSymbolController>(), (-(totalVisibleSymbols - 1)) * 0.01f);
		
		ToggleFramePart(getSymbolByLocation(0).GetComponent<SlotSymbolController>(), true, FramePart.Top);
		ToggleFramePart(getSymbolByLocation(totalVisibleSymbols - 1).GetComponent<SlotSymbolController>(), true, FramePart.Bottom);
		
		PutSubSymbolInFront(getSymbolByLocation(totalVisibleSymbols - 1).GetComponent<SlotSymbolController>());
        isSpinning = false;
        anticipationState = AnticipationState.NONE;
    }
	
	/// <summary>
	/// Advances the strip one step. A transform symbol is swapped for the next replacement entry,
	/// cycling back to the start; for example, [4,7] turns three hits into 4, 7, 4. With no
	/// replacements it becomes defaultTransformSymbol.
	/// </summary>
	private int FetchNextSymbol()
	{
		var symbol = reelStrip.FetchNext();
		
		if(transformSymbolIndex > -1 && symbol == transformSymbolIndex)
		{
			if(transformSymbolReplacement != null && transformSymbolReplacement.Any())
			{
				symbol = transformSymbolReplacement[currentTransformSymbolReplacementIndex];
				currentTransformSymbolReplacementIndex += 1;
				if(currentTransformSymbolReplacementIndex >= transformSymbolReplacement.Length)
				{
					currentTransformSymbolReplacementIndex = 0;
				}
			}
			else
			{
				symbol = defaultTransformSymbol;
			}
		}
		
		return symbol;
	}
	
	/// <summary>
	/// Moves sc to First, or adds it if absent. Find is a linear search over the list.
	/// </summary>
	private void MoveToTopOfList(SlotSymbolController sc)
	{
        var toRemove = orderedSymbols.Find(sc);
        if (toRemove != null)
        {
            orderedSymbols.Remove(toRemove);
            orderedSymbols.AddFirst(toRemove);
        }
        else
        {
            orderedSymbols.AddFirst(sc);
        }
	}
	
	/// <summary>
	/// These lookups expect a child named Frame with Top, Middle and Bottom children.
	/// </summary>
	private void EnableFrame(SlotSymbolController sc)
	{
		sc.transform.Find("Frame").gameObject.SetActive(true);
		
		ToggleFramePart(sc, true, FramePart.Top);
		ToggleFramePart(sc, true, FramePart.Middle);
		ToggleFramePart(sc, true, FramePart.Bottom);
	}
	
	private void DisableFrame(SlotSymbolController sc)
	{
		sc.transform.Find("Frame").gameObject.SetActive(false);
		
		ToggleFramePart(sc, false, FramePart.Top);
		ToggleFramePart(sc, false, FramePart.Middle);
		ToggleFramePart(sc, false, FramePart.Bottom);
	}
	
	private void ToggleFramePart(SlotSymbolController sc, bool show, FramePart part)
	{
		GameObject go = null;

		switch(part) 
		{
			case FramePart.Top:
				go = sc.transform.Find("Frame/Top").gameObject;
				break;
			case FramePart.Middle:
				go = sc.transform.Find("Frame/Middle").gameObject;
				break;
			case FramePart.Bottom:
				go = sc.transform.Find("Frame/Bottom").gameObject;
				break;
		}
		
		if(go != null)
		{
			go.SetActive(show);
		}
	}
	
	/// <summary>
	/// Only Top and Bottom are moved, to the parent's origin at z -25 plus zOffset; Middle keeps
	/// its position.
	/// </summary>
	private void PutFrameInFront(SlotSymbolController sc, float zOffset)
	{
		sc.transform.Find("Frame/Top").localPosition = new Vector3(0, 0, -25 + zOffset);
		sc.transform.Find("Frame/Bottom").localPosition = new Vector3(0, 0, -25 + zOffset);
	}

	/// <summary>
	/// Sub-symbols go back to z -10 when spinning starts, and PutSubSymbolInFront brings them to
	/// -75 after stopping.
	/// </summary>
	private void ResetSubSymbolPosition()
	{
		foreach(var sc in symbolControllers)
		{
			foreach(var subSymbol in sc.SubSymbols)
			{
				subSymbol.transform.localPosition = new Vector3(subSymbol.transform.localPosition.x, subSymbol.transform.localPosition.y, -10);
			}
		}
	}
	
	private void PutSubSymbolInFront(SlotSymbolController sc)
	{
		foreach(var subSymbol in sc.SubSymbols)
		{
			subSymbol.transform.localPosition = new Vector3(subSymbol.transform.localPosition.x, subSymbol.transform.localPosition.y, -75);
		}
	}
	
	/// <summary>
	/// Returns all three frame pieces to the origin, which undoes PutFrameInFront.
	/// </summary>
	private void ResetFrames()
	{
		foreach(var sc in symbolControllers)
		{
			sc.transform.Find("Frame/Top").localPosition = Vector3.zero;
			sc.transform.Find("Frame/Middle").localPosition = Vector3.zero;
			sc.transform.Find("Frame/Bottom").localPosition = Vector3.zero;
		}
	}
	
	/// <summary>
	/// Chooses frame pieces so that adjacent framed symbols join into one tall frame. Only symbols
	/// with an underscore in their sprite name and an active Frame take part. Previous is the
	/// symbol above and Next the one below. Framed above only gives Bottom, framed on both sides
	/// gives Middle, framed below only gives Top, and framed on neither side gives all three.
	/// </summary>
	private void UpdateFrames()
	{
		var node = orderedSymbols.Last;
		
		while(node != null)
		{
			var sc = node.Value;
			var prev_sc = node.Previous != null ? node.Previous.Value : null;
			var next_sc = node.Next != null ? node.Next.Value : null;
			
			node = node.Previous;
			
			var symbol = sc.GetActiveSymbol();
			
			if(!symbol.name.Contains("_"))
				continue;
				
			var frame = sc.transform.Find("Frame");
			
			if(!frame.gameObject.activeSelf)
				continue;
				
			ToggleFramePart(sc, false, FramePart.Top);
			ToggleFramePart(sc, false, FramePart.Middle);
			ToggleFramePart(sc, false, FramePart.Bottom);
			
			var prev_symbol = prev_sc != null ? prev_sc.GetActiveSymbol() : null;
			var next_symbol = next_sc != null ? next_sc.GetActiveSymbol() : null;
			
			bool prev_framed = prev_sc != null && prev_sc.transform.Find("Frame").gameObject.activeSelf && prev_symbol.name.Contains("_");
			bool next_framed = next_sc != null && next_sc.transform.Find("Frame").gameObject.activeSelf && next_symbol.name.Contains("_");
			
			if(prev_framed && !next_framed)
			{
				ToggleFramePart(sc, true, FramePart.Bottom);
			}
			else if(prev_framed && next_framed)
			{
				ToggleFramePart(sc, true, FramePart.Middle);
			}
			else if(!prev_framed && next_framed)
			{
				ToggleFramePart(sc, true, FramePart.Top);
			}
			else if(!prev_framed && !next_framed)
			{
				ToggleFramePart(sc, true, FramePart.Top);
				ToggleFramePart(sc, true, FramePart.Middle);
				ToggleFramePart(sc, true, FramePart.Bottom);
			}
		}
	}
	
	public void UpdateSymbolFrames()
	{
		UpdateFrames();
	}
}
