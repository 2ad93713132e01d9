using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

//The adorned peacock reel is not like a normal reel. 
//instead of 3 symbols, we have 5 symbols, and based on a offset, we position them at the correct places based on where the wild end icon (empire symbol) is.
//We also offset the symbols based on where the subsymbols is, and offset the entire reel based on how the top symbol is positioned.
//Because of this we need this special reel.
public class AdornedPeacockSlotReel : SlotReel
{
    /// <summary>
    /// Ordered by height: First is the topmost symbol (the one most recently wrapped to the top)
    /// and Last is the bottommost. Spinning walks it from Last to First, and depth sorting uses the
    /// position in it.
    /// </summary>
    private LinkedList<SlotSymbolController> orderedSymbols = new LinkedList<SlotSymbolController>();

    public AdornedPeacockSlotReel()
        : base()
    {
    }

    //override createReel to hook in our scripts. 
    public override void CreateReel(SlotsSubView parentSubView, GameObject symbolPrefab, List<string> indexedSymbols, int totalVisibleSymbols, int reelIndex, float symbolHeight, string[] AvailableSpinningSymbols, int[] visibleSymbolIndices, ReelStrip reelstrip, float yOffset = 0, float progressiveSymbolWidth = 256, float progressiveSymbolHeight = 300)
    {
        base.CreateReel(parentSubView, symbolPrefab, indexedSymbols, totalVisibleSymbols, reelIndex, symbolHeight, AvailableSpinningSymbols, visibleSymbolIndices, reelstrip, yOffset, progressiveSymbolWidth, progressiveSymbolHeight);
        // Each controller is pushed onto the front in turn, so the list ends up in the reverse of
        // symbolControllers' order, with the last controller first.
        foreach (SlotSymbolController sc in symbolControllers)
        {
            MoveToTopOfList(sc);
        }
    }

    //Override putsymbolsinfront with our custom logic
    public override void PutSymbolsInFront()
    {
        PutSymbolsInFront(-60f, true);
    }

    //function that positions symbols in front depending where the symbols are.
    /***
        float zOffset - the zOffset to put the symbols in front, accounting for the additional offset the subsymbols need to put them infront
        bool useYPosition - whether or not to use a y position of a symbol to determine how far to put it in front.
        bool ignoreFirstSymbol - some reels need us to reposition the first symbol in a different way than the rest, so with this we can do that.
    */
    public void PutSymbolsInFront(float zOffset, bool useYPosition, bool ignoreFirstSymbol = false, float subSymbolZOffset = 0)
    {
        LinkedListNode<SlotSymbolController> node = orderedSymbols.First;
        int i = 0;
        //We go through our ordered list of symbols, which is ordered depending on their y position
        while (node != null)
        {
            SlotSymbolController sc = node.Value;
            //Do the normal positioning if our symbol is supposed to finish in front, like the empire symbol or the first symbol.
            if (SymbolsThatFinishInFrontOfReels.Contains(sc.GetActiveSymbol().name))
            {
                // The default depth steps by one per list position, so with zOffset -60 the first
                // symbol gets -60 and the third gets -62.
                float depth = (-(float)i) + zOffset;
                if (useYPosition)
                {
                    // A negative yPosition marks a symbol that is not in a visible slot. It stays
                    // at depth 0 whatever the offset.
                    if (sc.yPosition >= 0)
                    {
                        //if we're doing the first symbol differently, we position it correctly
                        if (!ignoreFirstSymbol || sc.yPosition != 0)
                        {
                            // With yPosition 2 and zOffset -25 the depth is -27, so each lower
                            // visible row gets its own distinct depth.
                            depth = (sc.yPosition * -1) + zOffset;
                        }
                        else
                        {
                            depth = 0;
                        }
                    }
                    else
                    {
                        depth = 0;
                    }
                }
                sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, sc.transform.localPosition.y, depth);
                if (sc.yPosition >= 0)
                {
                    //offset the subsymbols if we need to. This is usually to put things behind or in the front, depending.
                    foreach (GameObject g in sc.SubSymbols)
                    {
                        // This adds to the current z rather than setting it, so repeated calls
                        // with a non-zero subSymbolZOffset accumulate. ResetSubSymbolPosition at
                        // spin start sets them back to -10.
                        g.transform.localPosition += new Vector3(0f, 0f, subSymbolZOffset);
                    }
                }
            }
            else
            {
                sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, sc.transform.localPosition.y, 0f);
                if (sc.yPosition >= 0)
                {
                    foreach (GameObject g in sc.SubSymbols)
                    {
                        // Subsymbols of ordinary symbols get an absolute z, so repeated calls land
                        // on the same value.
                        g.transform.localPosition = new Vector3(g.transform.localPosition.x, g.transform.localPosition.y, (zOffset + subSymbolZOffset));
                    }
                }
            }
            node = node.Next;
            i++;
        }
    }

    //Spin the reel.
    public override IEnumerator SpinReel(float spinSpeed)
    {
        normalSpinning = true;

        // Put the symbols back on the correct z depth in case they were previously set to a different z.
        foreach (SlotSymbolController sc in symbolControllers)
        {
            // Undoes the depths set by PutSymbolsInFront after the last stop or nudge, so spinning
            // symbols all share one depth.
            sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, sc.transform.localPosition.y, OriginalZPos);
        }

        if (reelStrip != null)
        {
            reelStrip.Reset();
            reelStrip.SetPointerRandom();
        }

        ResetSubSymbolPosition();

        while (normalSpinning)
        {
            //We go through the sorted list of symbols in a reverse order, based on their positions. 
            LinkedListNode<SlotSymbolController> node = orderedSymbols.Last;
            SlotSymbolController first = null;
            // A wrapped symbol is moved to the front of the list, so walking backwards would reach
            // it again. Stopping at the first symbol handled this frame means each symbol moves at
            // most once per frame.
            while (node != null && node.Value != first)
            {
                // Taken before the node can be moved to the front, so the walk continues from the
                // node's old neighbour.
                LinkedListNode<SlotSymbolController> next = node.Previous;

                SlotSymbolController sc = node.Value;
                if (first == null)
                {
                    first = sc;
                }
                float newY = sc.transform.localPosition.y - slotReelClampedDeltaTime * spinSpeed;

                //If it's positioned off screen, we need to wrap it around to the top.
                if (newY < -symbolHeight)
                {
                    // Adding one reel height puts the symbol just above the others, which keeps
                    // the spacing between symbols unchanged.
                    newY += reelHeight;

                    if (reelStrip != null)
                    {
                        int symbol = reelStrip.FetchNext();
                        sc.SetSymbol(symbol, -1, -1, true);
                    }
                    else
                    {
                        sc.SetFakeSymbol(ref AvailableSpinningSymbols, false);
                    }

                    MoveToTopOfList(sc);
                    PutSymbolsInFront(0f, false);
                }

                sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, newY, sc.transform.localPosition.z);
                node = next;
            }

            PutSymbolsInFront(0f, false);

            yield return null;
        }
    }

    //Finish spin to the visible indices, which is where to position the symbols afterwards.
    public override IEnumerator FinishSpinToVisibleIndices(int[] visibleSymbolIndices, System.Action<int, List<int>, float> ReelStop)
    {
        // We need to reverse the list, since the way we spin, we are going from the top of the reel to the bottom.
        Queue<int> symbolQueue = new Queue<int>(visibleSymbolIndices.Reverse());

        SlotSymbolController markerSymbol = null;
        float fudgeDelta = 0.0f;


        // The speed the reel spins when it's done spinning longer as more and more reels stop. The Spin Speeds are hard coded dependent on number of reels.
        // We need to Set the speed we need to be animating based off how much time is left to decelerate.
        float magicNumber = (ReelSpeed / 0.1f);
        // magicNumber is ReelSpeed / 0.1, so this is always 0.1 seconds and fudgeDuration2 is 0.2
        // seconds, whatever the reel speed.
        float fudgeDuration1 = ReelSpeed / magicNumber;
        float fudgeDuration2 = 2f * (ReelSpeed / magicNumber);

        int symbolsPassedThreshold = 0;

        while (true)
        {

            // We go in the reverse order, as we are positioning from the top of the reel to the bottom.
            LinkedListNode<SlotSymbolController> node = orderedSymbols.Last;
            //This is basically just a marker, so we know when we went around our whole list of symbols, and can stop positioning.
            SlotSymbolController first = null;
            while (node != null && node.Value != first)
            {
                LinkedListNode<SlotSymbolController> next = node.Previous;

                //get the symbol controller
                SlotSymbolController sc = node.Value;
                if (first == null)
                {
                    first = sc;
                }
                //Slowly move it
                float newY = sc.transform.localPosition.y - slotReelClampedDeltaTime * ReelSpeed;

                //If it's positioned off screen, we need to wrap it around to the top.
                if (newY < -symbolHeight)
                {
                    newY += reelHeight;

                    // This logic I apologize for, but unfortunately this was the only way I found to make it work.
                    // In the case where there's a dumb turtle, with a standard reel spin down, that dumb turtle is going to start the spindown off bottom left symbol.
                    // The symbol is initially positioned at ReelHeight - SymbolHeight. But at the end of reel spin deceleration, it's going to start incrementally moving in 1 pixel changes.
                    // Which will take SymbolHeight - 1 steps to move SymbolHeight distance, Which then passes the bump back threshold.
                    // In this scenario, we check to make sure we've passed the initial position of the symbol first. 
                    if (symbolQueue.Count > 0 && symbolsPassedThreshold > 0)
                    {
                        int symbolIndex = symbolQueue.Dequeue();
                        // The second argument is the count still queued, so the result symbols
                        // receive slot indices that count down to 0.
                        sc.SetSymbol(symbolIndex, symbolQueue.Count, reelIndex, false);
                        if (null == markerSymbol)
                        {
                            // The first visible symbol to be resorted is the one we need to use in the final bump,
                            markerSymbol = sc;
                        }
                    }
                    else if (this.reelStrip != null)
                    {
                        int symbol = reelStrip.FetchNext();
                        sc.SetSymbol(symbol, -1, -1, true);
                    }
                    else
                    {
                        sc.SetFakeSymbol(ref AvailableSpinningSymbols, false);
                    }

                    symbolsPassedThreshold++;
                    MoveToTopOfList(sc);
                    PutSymbolsInFront(0f, false);
                }

                sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, newY, sc.transform.localPosition.z);
                node = next;
            }

            //If we have a marker, we need to stop the deceleration. We quickly stop and calculate how far we're supposed to bump.
            if (null != markerSymbol)
            {
                // Detect the crossing of the y position of the fully visible symbol position, from abounts >= 0 to < 0
                if (markerSymbol.transform.localPosition.y <= symbolHeight)
                {
                    fudgeDelta = symbolHeight - markerSymbol.transform.localPosition.y;
                    break;
                }
            }

            yield return null;
        }

        PutSymbolsInFront(-25f, true);
        yield return null;

        //we're done spinning
        normalSpinning = false;

        // We need to figure out the correct gotoPos.
        // We need to know how far off center we are when we see the first symbol.
        // As a default, calculate where the symbol would be Y to it's symbolmarker
        // Where 0 would be the center, and a bumb back would bump it back to the center position.
        // Symbol bumping in this reel is not in Y, but instead in Z.
        float gotoPos = (symbolHeight / 2) - markerSymbol.transform.localPosition.y;

        // Reported before the bump starts, with the total bump duration of 0.3 seconds, so
        // listeners can time against the stop.
        ReelStop(reelIndex, visibleSymbolIndices.ToList(), fudgeDuration1 + fudgeDuration2);

        //animate our Z position for the axis of the symbols depending on where the stopping symbol is.
        yield return StartCoroutine(animateToDelta(gotoPos, fudgeDuration1));

        yield return StartCoroutine(animateToDelta(fudgeDelta - gotoPos, fudgeDuration2));

        // Final depths. The -6 is added on top of the current z of the front symbols' subsymbols.
        PutSymbolsInFront(-60f, true, false, -6);

        isSpinning = false;
        anticipationState = AnticipationState.NONE;
    }

    //Nudge the reels up to the visible symbol indices, animal crackers style.
    public override IEnumerator NudgeUpToVisibleIndices(int[] nudgeIndicies)
    {
        isSpinning = true;

        for (int i = 0; i < nudgeIndicies.Length; i++)
        {
            foreach (SlotSymbolController sc in symbolControllers)
            {
                // Symbols that were off-reel (-1) become -2. Those are the candidates for the
                // incoming symbol.
                sc.yPosition -= 1;
            }
            // Takes the lowest off-reel symbol, since it enters at the bottom as the others move
            // up. First() throws if no symbol has yPosition -2.
            SlotSymbolController symbol = symbolControllers.Where(x => x.yPosition == -2).OrderBy(y => y.transform.localPosition.y).First();

            // The incoming symbol fills the last visible slot, totalVisibleSymbols - 1.
            symbol.SetSymbol(nudgeIndicies[i], this.totalVisibleSymbols - 1, reelIndex, false);

            // Gives SetSymbol a frame to take effect before the movement starts.
            yield return new WaitForEndOfFrame();
            foreach (SlotSymbolController sc in symbolControllers)
            {
                StartCoroutine(MoveUpOne(sc));
            }

            // Waits until every MoveUpOne coroutine has cleared isMoving, so the next nudge step
            // starts from settled positions.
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

                if (!continueFlag)
                {
                    break;
                }
                yield return null;
            }

            PutSymbolsInFront(-25f, true);

            foreach (SlotSymbolController sc in symbolControllers)
            {
                // Any symbol still at -2 or below goes back to the shared off-reel value of -1.
                if (sc.yPosition <= -2)
                {
                    sc.yPosition = -1;
                }
            }
        }
        PutSymbolsInFront();
        yield return null;
        isSpinning = false;
    }

    //Move a symbol up one, but putting it at the bottom of the orderedlist
    protected override IEnumerator MoveUpOne(SlotSymbolController sc)
    {
        sc.isMoving = true;
        // The target is fixed at the start, and the final set lands exactly on it, so frame-rate
        // overshoot never builds up over several nudges.
        float target = sc.transform.localPosition.y + this.symbolHeight;
        while (true)
        {
            // Moves at 2000 units per second of clamped delta time.
            float newY = sc.transform.localPosition.y + slotReelClampedDeltaTime * 2000f;
            if (newY > target)
            {
                break;
            }

            sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, newY, sc.transform.localPosition.z);
            yield return null;
        }

        sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, target, sc.transform.localPosition.z);
        // The 10-unit margin absorbs float error at the top edge. A symbol pushed past the top
        // wraps to y 0 and becomes the bottommost entry in the ordered list.
        if (sc.transform.localPosition.y > this.reelHeight - 10f)
        {
            sc.yPosition = -1;
            sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, 0.0f, sc.transform.localPosition.z);
            MoveToBottomOfList(sc);
        }

        sc.isMoving = false;
    }

    //Nudge down. Similar to the way we nudge stuff up
    public override IEnumerator NudgeDownToVisibleIndices(int[] nudgeIndicies)
    {
        isSpinning = true;

        for (int i = 0; i < nudgeIndicies.Length; i++)
        {
            foreach (SlotSymbolController sc in symbolControllers)
            {
                sc.yPosition += 1;
            }
            // After the increment, the slot-0 candidates are the symbols that were off-reel. The
            // highest of them enters at the top.
            SlotSymbolController symbol = symbolControllers.Where(x => x.yPosition == 0).OrderByDescending(y => y.transform.localPosition.y).First();

            symbol.SetSymbol(nudgeIndicies[i], 0, reelIndex, false);

            yield return new WaitForEndOfFrame();

            // Depths are set before the move, with the first-symbol exception, so the incoming top
            // symbol is layered as it slides in.
            PutSymbolsInFront(-25f, true, true);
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

                if (!continueFlag)
                {
                    break;
                }
                yield return null;
            }

            foreach (SlotSymbolController sc in symbolControllers)
            {
                // Symbols pushed past the last visible slot are marked off-reel.
                if (sc.yPosition >= totalVisibleSymbols)
                {
                    sc.yPosition = -1;
                }
            }
        }
        PutSymbolsInFront();
        yield return null;
        isSpinning = false;
    }

    //Nudge down
    protected override IEnumerator MoveDownOne(SlotSymbolController sc)
    {
        sc.isMoving = true;

        float target = sc.transform.localPosition.y - this.symbolHeight;
        while (true)
        {
            float newY = sc.transform.localPosition.y - slotReelClampedDeltaTime * 2000f;
            if (newY < target)
            {
                break;
            }

            sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, newY, sc.transform.localPosition.z);
            yield return null;
        }

        sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, target, sc.transform.localPosition.z);
        // A symbol that drops below the reel, with a 10-unit margin, wraps up by one reel height
        // and becomes the topmost entry in the ordered list.
        if (sc.transform.localPosition.y < -10f)
        {
            sc.yPosition = -1;
            sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, sc.transform.localPosition.y + this.reelHeight, sc.transform.localPosition.z);
            MoveToTopOfList(sc);
        }

        sc.isMoving = false;
    }

    //resets subsymbol position to the main z position.
    private void ResetSubSymbolPosition()
    {
        foreach (SlotSymbolController sc in symbolControllers)
        {
            foreach (GameObject g in sc.SubSymbols)
            {
                g.transform.localPosition = new Vector3(g.transform.localPosition.x, g.transform.localPosition.y, -10f);
            }
        }
    }

    //Puts the symbols in a order based on their position
    private void MoveToTopOfList(SlotSymbolController sc)
    {
        // Finding the node is linear in the number of symbols. Reusing the node keeps a single
        // entry per symbol, and a symbol not yet in the list is added.
        LinkedListNode<SlotSymbolController> node = orderedSymbols.Find(sc);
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

    //Move to the bottom of the ordered list.
    private void MoveToBottomOfList(SlotSymbolController sc)
    {
        LinkedListNode<SlotSymbolController> node = orderedSymbols.Find(sc);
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

}
