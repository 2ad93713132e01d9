/*
 * Extends the slot reel so that symbols scroll downward and wrap back to the top, and keeps their
 * depth order in a linked list. The front of the list is the symbol that most recently wrapped.
 * SpinReel scrolls until StopSpin clears normalSpinning, then FinishSpinToVisibleIndices feeds the
 * result indices into wrapping symbols. It then eases the reel onto the grid, either in two
 * animated moves or by placing everything at once. After each pass, SortSymbols turns list order
 * into z values. A separately loaded frame prefab shows one of two effect objects, chosen by the
 * Frame value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SparklingNightlifeSlotReel : SlotReel
{
    public enum Frame
    {
        None = 0,
        Idle,
        CopyPaste,
    }

    /// <summary>
    /// Null until the CreateFrame callback runs, so ShowFrame and HideFrame must not be called
    /// before then.
    /// </summary>
    GameObject frame;
    GameObject normalIdle;
    GameObject normalCopyPaste;
    Frame currentFrame;
    /// <summary>
    /// Depth order for the symbols: list position i gets z = -i in SortSymbols and
    /// PutSymbolsInFront. MoveToTopOfList puts a symbol at index 0, giving it z 0.
    /// </summary>
    LinkedList<SlotSymbolController> orderedSymbols = new LinkedList<SlotSymbolController>();

    public override void CreateReel(
        SlotsSubView parentSubView,
        GameObject symbolPrefab,
        List<string> indexedSymbols,
        int totalVisibleSymbols,
        int reelIndex, float symbolHeight,
        string[] AvailableSpinningSymbols,
        int[] visibleSymbolIndices,
        ReelStrip reelstrip,
        float yOffset = 0.0f,
        float progressiveSymbolWidth = 256,
        float progressiveSymbolHeight = 300)
    {
        base.CreateReel(parentSubView,
            symbolPrefab,
            indexedSymbols,
            totalVisibleSymbols,
            reelIndex, symbolHeight,
            AvailableSpinningSymbols,
            visibleSymbolIndices,
            reelstrip,
            yOffset,
            progressiveSymbolWidth,
            progressiveSymbolHeight);

        // Pushing each controller to the front in turn leaves the list in reverse order of
        // symbolControllers.
        foreach (SlotSymbolController symbol in symbolControllers)
        {
            MoveToTopOfList(symbol);
        }
    }


    public override void PutSymbolsInFront()
    {
        PutSymbolsInFront(true);
    }

    /// <summary>
    /// Sets z to -i by list position, with an extra -25 for symbols listed in
    /// SymbolsThatFinishInFrontOfReels, except at index 0. Sub-symbols of rows with yPosition &gt;=
    /// 0 get z = -60 - newZ. For example, a plain symbol at i=2 gets z -2 with sub-symbols at -58;
    /// a listed one gets -27 with sub-symbols at -33.
    /// </summary>
    public void PutSymbolsInFront(bool putSubSymbolsInFront)
    {
        LinkedListNode<SlotSymbolController> current = orderedSymbols.First;
        int i = 0;
        while (current != null)
        {
            SlotSymbolController sc = current.Value;
            float newZ = -i;
            if (SymbolsThatFinishInFrontOfReels.Contains(sc.GetActiveSymbol().name) && i > 0)
            {
                newZ = -25 + (-i);
            }
            if (putSubSymbolsInFront && sc.yPosition >= 0)
            {
                foreach (GameObject subSymbol in sc.SubSymbols)
                {
                    subSymbol.transform.localPosition = new Vector3(subSymbol.transform.localPosition.x, subSymbol.transform.localPosition.y, -60.0F - newZ);
                }
            }
            sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, sc.transform.localPosition.y, newZ);

            current = current.Next;
            i++;
        }
    }

    /// <summary>
    /// Runs once per frame until normalSpinning is cleared, which StopSpin or the immediate finish
    /// path does.
    /// </summary>
    public override IEnumerator SpinReel(float spinSpeed)
    {
        normalSpinning = true;
        foreach (SlotSymbolController sc in symbolControllers)
        {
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
            // Walks from the back of the list toward the front. The walk stops on meeting the
            // first-visited symbol again, since that symbol may already have been moved to the
            // front.
            LinkedListNode<SlotSymbolController> node = orderedSymbols.Last;
            SlotSymbolController first = null;
            while (node != null && node.Value != first)
            {
                // First determine if we need to swap it with a new one before actually moving it. That way we can use symbolcontroller.currentsymbol to determine adjacent stuff.
                LinkedListNode<SlotSymbolController> tmp = node.Previous;
                SlotSymbolController sc = node.Value;

                if (first == null)
                {
                    first = sc;
                }
                float y = sc.transform.localPosition.y;
                float newY = y - slotReelClampedDeltaTime * spinSpeed;
                // For example, with symbolHeight 100, a symbol at y -90 moving 20 reaches -110, so
                // reelHeight is added and it re-enters at the top.
                if (newY < -symbolHeight) // Bottom. move it to the top again
                {
                    newY += reelHeight;
                    if (reelStrip != null)
                    {
                        int symbol = reelStrip.FetchNext();
                        sc.SetSymbol(symbol, -1, -1, true);
                    }
                    else
                    {
                        sc.SetFakeSymbol(ref AvailableSpinningSymbols);
                    }
                    MoveToTopOfList(sc);
                }

                float newZ = sc.transform.localPosition.z;
                sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, newY, newZ);
                node = tmp;
            }
            SortSymbols();

            yield return null;
        }
    }

    public IEnumerator StopSpin(int[] visibleSymbolIndices, Action<int, List<int>, float> ReelStop, bool immediately, bool putSymbolsInFront, bool nonVisibleSymbolsShouldUseAdjacentSymbol)
    {
        // Waits for isSpinning before clearing normalSpinning, unless an immediate stop was asked
        // for.
        while ((!isSpinning) && (!immediately))
        {
            yield return null;
        }
        normalSpinning = false;

        yield return FinishSpinToVisibleIndices(visibleSymbolIndices, ReelStop, immediately, putSymbolsInFront, nonVisibleSymbolsShouldUseAdjacentSymbol);
    }

    public override IEnumerator FinishSpinToVisibleIndices(int[] visibleSymbolIndices, Action<int, List<int>, float> ReelStop)
    {
        yield return FinishSpinToVisibleIndices(visibleSymbolIndices, ReelStop, false, true, false);
    }

    protected IEnumerator FinishSpinToVisibleIndices(int[] visibleSymbolIndices, Action<int, List<int>, float> ReelStop, bool immediately, bool putSymbolsInFront, bool nonVisibleSymbolsShouldUseAdjacentSymbol)
    {
        // Reversed, so the last visible index is dequeued first and becomes the lowest result row.
        Queue<int> symbolQueue = new Queue<int>(visibleSymbolIndices.Reverse());

        if (immediately)
        {
            normalSpinning = false;
            yield return null; //wait a frame to set slot values

            // Each controller goes to y = i * symbolHeight. The first and last controllers are
            // filler rows, and the middle ones take dequeued results. visibleSymbolIndices needs
            // at least symbolControllers.Length - 2 entries, or Dequeue throws.
            for (int i = 0; i < symbolControllers.Length; i++)
            {
                SlotSymbolController sc = symbolControllers[i];
                if (i == 0 || i == symbolControllers.Length - 1)
                {
                    int symbol = reelStrip != null ? reelStrip.FetchNext() : -1;
                    // Filler rows copy either the next result still queued or the symbol at
                    // location 0, instead of the strip symbol.
                    if (nonVisibleSymbolsShouldUseAdjacentSymbol)
                    {
                        if (symbolQueue.Count > 0)
                            symbol = symbolQueue.Peek();
                        else
                            symbol = this.getSymbolByLocation(0).GetComponent<SlotSymbolController>().currentSymbolIndex;
                    }
                    // A symbol of -1 means there is no reel strip and no adjacency override, so a
                    // random fake symbol is shown.
                    if (symbol != -1)
                        sc.SetSymbol(symbol, -1, reelIndex);
                    else
                        sc.SetFakeSymbol(ref AvailableSpinningSymbols);
                }
                else
                {
                    int symbolIndex = symbolQueue.Dequeue();
                    sc.SetSymbol(symbolIndex, symbolQueue.Count, reelIndex);
                }
                sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, i * symbolHeight, sc.transform.localPosition.z);
                MoveToTopOfList(sc);
            }

            if (putSymbolsInFront)
            {
                PutSymbolsInFront();
            }
        }
        else
        {
            SlotSymbolController markerSymbol = null;
            float fudgeDelta = 0.0f;

            // For any nonzero ReelSpeed the two durations work out to 0.1 and 0.2, whatever the
            // speed.
            float magicNumber = (ReelSpeed / 0.1f);
            float fudgeDuration1 = ReelSpeed / magicNumber;
            float fudgeDuration2 = 2.0f * (ReelSpeed / magicNumber);

            int symbolsPassedThreshold = 0;
            while (true) // We break out of this loop when the markersymbol is on it's correct position.
            {
                LinkedListNode<SlotSymbolController> node = orderedSymbols.Last;
                SlotSymbolController first = null;
                while (node != null && node.Value != first)
                {
                    // First determine if we need to swap it with a new one before actually moving it. That way we can use symbolcontroller.currentsymbol to determine adjacent stuff.
                    LinkedListNode<SlotSymbolController> tmp = node.Previous;
                    SlotSymbolController sc = node.Value;

                    if (first == null)
                    {
                        first = sc;
                    }
                    float y = sc.transform.localPosition.y;
                    float newY = y - slotReelClampedDeltaTime * ReelSpeed;

                    if (newY < -symbolHeight) // Bottom. move it to the top again
                    {
                        newY += reelHeight;
                        // The first symbol to wrap after the stop starts still gets a strip or
                        // fake symbol. Results are dequeued from the second wrap on.
                        if (symbolQueue.Count > 0 && symbolsPassedThreshold > 0)
                        {
                            int symbolIndex = symbolQueue.Dequeue();
                            sc.SetSymbol(symbolIndex, symbolQueue.Count, reelIndex);
                            // The first result symbol becomes the marker. ReelStop is told the
                            // expected time until it lands, based on its distance to symbolHeight.
                            if (null == markerSymbol)
                            {
                                markerSymbol = sc;
                                ReelStop(reelIndex, visibleSymbolIndices.ToList(), determineTimeTilSymbolStop(Mathf.Abs(newY - symbolHeight), ReelSpeed));
                            }
                        }
                        else if (reelStrip != null)
                        {
                            int symbol = reelStrip.FetchNext();
                            if (nonVisibleSymbolsShouldUseAdjacentSymbol)
                            {
                                if (symbolQueue.Count > 0)
                                    symbol = symbolQueue.Peek();
                                else
                                    symbol = this.getSymbolByLocation(0).GetComponent<SlotSymbolController>().currentSymbolIndex;
                            }
                            sc.SetSymbol(symbol, -1, -1, true);
                        }
                        else
                        {
                            sc.SetFakeSymbol(ref AvailableSpinningSymbols);
                        }
                        symbolsPassedThreshold++;
                        MoveToTopOfList(sc);
                    }

                    sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, newY, sc.transform.localPosition.z);
                    node = tmp;
                }
                SortSymbols();

                if (null != markerSymbol)
                {
                    // The marker resting at symbolHeight matches the y = 1 * symbolHeight row that
                    // the immediate path gives the first dequeued result.
                    if (markerSymbol.transform.localPosition.y <= symbolHeight)
                    {
                        // fudgeDelta is how far the marker has passed below symbolHeight this
                        // frame, so it is zero or more.
                        fudgeDelta = symbolHeight - markerSymbol.transform.localPosition.y;
                        break;
                    }
                }
                yield return null;
            }
            normalSpinning = false;
            if (putSymbolsInFront)
            {
                PutSymbolsInFront(false);
            }

            // The two moves below total fudgeDelta. For example, with symbolHeight 100 and the
            // marker at 92, fudgeDelta is 8 and gotoPos is -42, so the moves are -42 and then 50.
            float gotoPos = ((symbolHeight / 2) - markerSymbol.transform.localPosition.y); // ((y + (center on tile)) - currentPos)

            yield return StartCoroutine(animateToDelta(gotoPos, fudgeDuration1));
            yield return StartCoroutine(animateToDelta(fudgeDelta - gotoPos, fudgeDuration2));

            // Runs again with sub-symbols included once the reel has come to rest; the call above
            // leaves sub-symbols in place.
            PutSymbolsInFront();
        }
        // Both paths end here, clearing the spin and anticipation state.
        isSpinning = false;
        anticipationState = AnticipationState.NONE;
    }

    /// <summary>
    /// Gives every sub-symbol z -10 at spin start, undoing the values PutSymbolsInFront set.
    /// </summary>
    private void ResetSubSymbolPosition()
    {
        foreach (SlotSymbolController sc in symbolControllers)
        {
            foreach (GameObject subSymbol in sc.SubSymbols)
            {
                subSymbol.transform.localPosition = new Vector3(subSymbol.transform.localPosition.x, subSymbol.transform.localPosition.y, -10);
            }
        }
    }

    /// <summary>
    /// Only z is changed here; x and y stay as the spin loop set them.
    /// </summary>
    private void SortSymbols()
    {
        LinkedListNode<SlotSymbolController> node = orderedSymbols.First;
        int i = 0;
        while (node != null)
        {
            SlotSymbolController sc = node.Value;
            sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, sc.transform.localPosition.y, -i);
            node = node.Next;
            i++;
        }
    }

    /// <summary>
    /// Loads the prefab from the asset bundle and parents it under this reel at the given offset.
    /// It caches the two effect children by path and starts hidden. If either child path is absent,
    /// Find returns null and .gameObject throws.
    /// </summary>
    public IEnumerator CreateFrame(string bundle, string path, Vector3 offset)
    {
        yield return AssetBundleManager.GetAssetFromBundle<GameObject>(bundle,
            path,
            delegate(GameObject prefab)
            {
                frame = GameObject.Instantiate(prefab);
                frame.transform.parent = this.transform;
                frame.transform.localPosition = offset;
                frame.transform.localScale = Vector3.one;

                normalIdle = frame.transform.Find("FrameEffects/NormalModeIdle").gameObject;
                normalCopyPaste = frame.transform.Find("FrameEffects/NormalModeCopyPaste").gameObject;

                CameraUtils.SetLayerRecursively(frame, this.gameObject.layer);

                HideFrame();
            });
    }

    public void SetAvailableSpinningSymbols(string[] AvailableSpinningSymbols)
    {
        this.AvailableSpinningSymbols = AvailableSpinningSymbols;
    }

    /// <summary>
    /// Moves an existing node to the front without reallocating it, or adds a new one. Find is a
    /// linear search over the list.
    /// </summary>
    void MoveToTopOfList(SlotSymbolController sc)
    {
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

    public void ShowFrame(Frame f)
    {
        frame.SetActive(true);
        currentFrame = f;
        UpdateFrame();

        // While a frame is shown, every symbol with a negative yPosition is set to symbol index 5.
        if (f != Frame.None)
        {
            foreach (SlotSymbolController s in this.symbolControllers)
            {
                if (s.yPosition < 0)
                {
                    s.SetSymbol(5, s.yPosition);
                }
            }
        }
    }

    public void HideFrame()
    {
        frame.SetActive(false);
        currentFrame = Frame.None;
        UpdateFrame();
    }

    /// <summary>
    /// At most one effect object is active; Frame.None turns both off.
    /// </summary>
    void UpdateFrame()
    {
        normalIdle.SetActive(currentFrame == Frame.Idle);
        normalCopyPaste.SetActive(currentFrame == Frame.CopyPaste);
    }
}
