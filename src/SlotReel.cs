using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public class SlotReel : MonoBehaviour
{
    public enum AnticipationState
    {
        NONE = 0,
        ANTICIPATION_FAIL = 1,
        ANTICIPATION_HIT = 2
    }
    /// <summary>
    /// Lower bound for the per-frame step: a frame shorter than this still advances the reel as if
    /// this much time had passed, so motion never stalls on very fast frames.
    /// </summary>
    private const float minimumTimestep = 5.0f / 750.0f; // about 6.67ms
    /// <summary>
    /// Upper bound for the per-frame step: after a long frame hitch the reel moves at most 20ms
    /// worth, so symbols cannot jump past the wrap threshold by more than one step.
    /// </summary>
    private const float maximumTimeStep = 20.0f / 1000.0f;
    public SlotsSubView parentSubView;			  // Used for localized prefab instantiations
    protected float symbolHeight;
    protected float reelHeight;
    protected float lowerWrapTrigger;
    protected int totalVisibleSymbols;				// Visible height = symbolHeight * totalVisibleSymbols

    public GameObject FullReelAnimationGO;
    public SlotSymbolController[] symbolControllers;
    public int reelIndex;
    protected float OriginalZPos;

    protected IEnumerator SpinReelIE;
    public AnticipationState anticipationState;
    public bool isExpandedWild; // if the symbol on the reel is an expanded wild symbol
    public float ReelSpeed = 5000f;
    public ReelStrip reelStrip;
    protected bool normalSpinning;
    protected string[] AvailableSpinningSymbols;	// For restricting which symbols spin
    protected float YOffset;
    protected int OffsetReelResultIndex = 1;
    protected List<string> IndexedSymbols;                         // The master list for symbol indices
    protected List<string> SymbolsThatFinishInFrontOfReels = new List<string>();

    public bool isSpinning { get; protected set; }

    /// <summary>
    /// Every movement loop reads this instead of Time.deltaTime. At a ReelSpeed of 5000 a step is
    /// between about 33 and 100 units per frame.
    /// </summary>
    protected float slotReelClampedDeltaTime
    {
        get
        {
            return Mathf.Clamp(Time.deltaTime, minimumTimestep, maximumTimeStep);
        }
    }

    public void SetReelStrip(ReelStrip newStrip)
    {
        this.reelStrip = newStrip;
    }

    /// <summary>
    /// Create a reel populated with symbolPrefabs, picking random symbols, or from an array of symbols if given
    /// </summary>
    /// <param name='parentSlotView'>
    /// Parent slot view.
    /// </param>
    /// <param name='symbolPrefab'>
    /// Prefab for one symbol instance
    /// </param>
    /// <param name='indexedSymbols'>
    /// List of indexed symbols
    /// </param>
    /// <param name='totalVisibleSymbols'>
    /// Total number of visible symbols on the reel
    /// </param>
    /// <param name='symbolHeight'>
    /// Symbol height.
    /// </param>
    /// <param name='AvailableSpinningSymbols'>
    /// Available spinning symbols.
    /// </param>
    /// <param name='visibleSymbolIndices'>
    /// Use these to display initial symbols on the reel rather than a random batch of symbols
    /// </param>
    /// <param name='reelstrip'>
    /// Use these to select randomly from a set of each symbols to be displayed; note: this is a repeating, cyclical strip, so make sure it has enough symbols
    /// </param>
    /// <param name='yOffset'>
    /// Starting height of reel
    /// </param>
    public virtual void CreateReel(SlotsSubView parentSubView, GameObject symbolPrefab, List<string>indexedSymbols, int totalVisibleSymbols, int reelIndex, float symbolHeight, string[] AvailableSpinningSymbols, int[] visibleSymbolIndices = null, ReelStrip reelstrip = null, float yOffset = 0, float progressiveSymbolWidth = 256.0f, float progressiveSymbolHeight = 300.0f)
    {
        if(symbolPrefab == null)
        {
            PSLog.LogError("Symbol Prefab is null and won't be able to instantiate.  [ParentSubView: " + parentSubView + " ParentSubviewName: " + parentSubView.GameID, true, false);
        }

        this.parentSubView = parentSubView;

        this.symbolHeight = symbolHeight;
        // Reel parent's resting Y. For a symbolHeight of 100 this is -253.
        this.lowerWrapTrigger = -(this.symbolHeight * 2f) - 53f; // just above our visible lower bound
        // One hidden row above and one below the visible rows. For example 3 visible rows at
        // height 100 give 500, the distance a symbol jumps when it wraps from bottom to top.
        this.reelHeight = symbolHeight * (totalVisibleSymbols + 2); // total area that must wrap
        this.AvailableSpinningSymbols = AvailableSpinningSymbols;
        this.totalVisibleSymbols = totalVisibleSymbols;
        this.reelIndex = reelIndex;
        this.reelStrip = reelstrip;
        this.IndexedSymbols = indexedSymbols;
        this.YOffset = yOffset; // Is only set here

        // Prepopulate this queue to be used if a symbol is missing
        Queue<int> symbolQueue = new Queue<int>();

        // Given indices are queued bottom-first (reversed) because controller 0 sits at the lowest
        // Y. The -1 entries mark the hidden rows, which get fake symbols.
        if(visibleSymbolIndices != null)
        {
            symbolQueue.Enqueue(-1); // fake symbol above the visible area
            foreach(int element in visibleSymbolIndices.AsEnumerable().Reverse())
            {
                symbolQueue.Enqueue(element);
            }
            symbolQueue.Enqueue(-1); // fake symbol below the visible area
        }
        else
        {
            // With a strip, the first totalVisibleSymbols + 2 real strip entries are used. The -1
            // entries queued after them are never dequeued. Without a strip only -1s are queued,
            // so every row is fake.
            if(reelstrip != null)
            {
                reelStrip.SetPointerRandom();
                for(int i = 0; i < totalVisibleSymbols + 2; ++i)
                {
                    symbolQueue.Enqueue(reelStrip.FetchNext());
                }
            }

            for(int i = 0; i < totalVisibleSymbols + 2; ++i)
            {
                symbolQueue.Enqueue(-1);
            }
        }

        // Controller i sits at local Y = i * symbolHeight, so array order runs bottom to top at
        // creation. That order does not survive spinning, because symbols wrap.
        symbolControllers = new SlotSymbolController[2 + totalVisibleSymbols];

        for (int i = 0; i < totalVisibleSymbols + 2; i++)
        {		// Iterate through all symbols, including top and bottom hidden symbols
            GameObject symbol = parentSubView.InstantiateAndAnchorPrefab(symbolPrefab, NinePointAnchor.Location.MiddleCenter, Vector3.zero);
            if (symbol != null)
            {
                symbol.transform.parent = transform;
                symbol.transform.localPosition = new Vector3(0, i * symbolHeight, 0);
                symbol.transform.localScale = Vector3.one;
                symbol.name = "symbol-" + (totalVisibleSymbols + 2 - i);
                symbolControllers[i] = symbol.GetComponent<SlotSymbolController>();
                // The dequeue happens only here. A controller missing its component consumes no
                // queue entry, which shifts every later row down by one.
                if (symbolControllers[i] != null)   // Should be unnecessary
                {	
                    symbolControllers[i].Initialize(indexedSymbols, totalVisibleSymbols, progressiveSymbolWidth, progressiveSymbolHeight);
                    int symbolIndex = symbolQueue.Dequeue();

                    if(symbolIndex > -1)
                    {
                        // The second argument is the row count still queued above this one. The
                        // topmost entry therefore gets totalVisibleSymbols or more, and it is
                        // folded to -1 just below, marking it hidden.
                        symbolControllers[i].SetSymbol(symbolIndex, symbolQueue.Count - 1, this.reelIndex, false, 0f);

                        if(symbolControllers[i].yPosition >= totalVisibleSymbols)
                        {
                            symbolControllers[i].yPosition = -1;
                        }
                    }
                    else
                    {
                        symbolControllers[i].SetFakeSymbol(ref AvailableSpinningSymbols, false, 0);
                    }
                }
                else
                {	// Log a warning if a symbol didn't have a SlotSymbolController attached
                    PSLog.LogWarning("Symbol gameobject didn't have the component SlotSymbolController. Check the prefab!", false, false);
                }
            }
        }
        CameraUtils.SetLayerRecursively(this.gameObject, 9);
        // An even visible count is shifted down by half a symbol so the visible rows centre on the
        // same point as an odd count. For example 4 rows at height 100 lower the reel by 50.
        transform.localPosition = new Vector3(transform.localPosition.x, lowerWrapTrigger - ((totalVisibleSymbols + 1) % (2) * symbolHeight / 2) + YOffset, transform.localPosition.z);
        OriginalZPos = gameObject.transform.localPosition.z;
    }

    /// <summary>
    /// When shifting the top symbols off the reel before changing reel stops based on a change in the visible symbol count; must be greater than (-)1
    /// </summary>
    /// <param name="val">
    /// A <see cref="System.Int32"/>
    /// </param>
    public void SetReelStripReadIndexStart(int val)
    {
        this.OffsetReelResultIndex = val;
    }

    /// <summary>
    /// Determines how much time it'll take a symbol to cover the distance given the speed
    /// </summary>
    protected float determineTimeTilSymbolStop(float distance, float speed)
    {
        return distance / speed;
    }

    /// <summary>
    /// Skips the intro animation and puts the matching symbols in front of the reel
    /// </summary>
    public virtual void SkipIntro(float yOffset = 0)
    {
        PutSymbolsInFront();
    }

    /// <summary>
    /// Set a list of symbols that should be put in front of the reel.
    /// </summary>
    public void SetSymbolsThatFinishInFrontOfReels(List<string> target)
    {
        SymbolsThatFinishInFrontOfReels = target;
    }

    public int GetVisibleReelSymbolCount()
    {
        return totalVisibleSymbols;
    }

    /// <summary>
    /// Z ordering: a listed symbol in a visible row (yPosition other than -1) moves to z = -50, in
    /// front of the reels. The other branches only restore OriginalZPos for listed names. A hidden
    /// row has yPosition -1, so it falls to the last branch.
    /// </summary>
    public virtual void PutSymbolsInFront()
    {
        foreach (SlotSymbolController symbol in symbolControllers)
        {
            if (symbol.yPosition != -1)
            {
                foreach (string Symbol in SymbolsThatFinishInFrontOfReels)
                {
                    if (symbol.GetActiveSymbol() != null && symbol.GetActiveSymbol().name == Symbol)
                    {
                        symbol.transform.localPosition = new Vector3(symbol.transform.localPosition.x, symbol.transform.localPosition.y, -50f);
                    }
                }
            }
            else if (symbol.yPosition > (totalVisibleSymbols - 1))
            {
                foreach (string Symbol in SymbolsThatFinishInFrontOfReels)
                {
                    if (symbol.GetActiveSymbol() != null && symbol.GetActiveSymbol().name == Symbol)
                    {
                        symbol.transform.localPosition = new Vector3(symbol.transform.localPosition.x, symbol.transform.localPosition.y, OriginalZPos);
                    }
                }
            }
            else
            {
                foreach (string Symbol in SymbolsThatFinishInFrontOfReels)
                {
                    if (symbol.GetActiveSymbol() != null && symbol.GetActiveSymbol().name == Symbol)
                    {
                        symbol.transform.localPosition = new Vector3(symbol.transform.localPosition.x, symbol.transform.localPosition.y, OriginalZPos);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Play an animation sequence that brings the entire slot reel from its initial off-screen height to its position
    /// </summary>
    public IEnumerator IntroAnimation(float yOffset = 0)
    {
        yield return null;

        // Tweens to the same resting Y that CreateReel computes, plus the extra yOffset given
        // here.
        this.transform.localPositionTo(.65f, new Vector3(transform.localPosition.x, lowerWrapTrigger - ((totalVisibleSymbols + 1) % (2) * symbolHeight / 2) + yOffset + YOffset, transform.localPosition.z), false);

        PutSymbolsInFront();
    }

    /// <summary>
    /// Set the symbols to random values
    /// </summary>
    private void randomizeSymbols()
    {

        foreach (SlotSymbolController symbol in symbolControllers)
        {
            symbol.SetFakeSymbol(ref AvailableSpinningSymbols, false, 0);
        }
    }

    /// <summary>
    /// Return the symbol gameobject in the yth position
    /// </summary>
    public GameObject getSymbolByLocation(int yVal)
    {
        GameObject ret = null;
        foreach (SlotSymbolController symbol in symbolControllers)
        {
            if (symbol.yPosition == yVal)
            {
                ret = symbol.gameObject;
            }
        }
        return ret;
    }

    // Return the symbol showing the given symbol index
    public GameObject getSymbolByIndex(int index)
    {
        GameObject ret = null;
        foreach (SlotSymbolController symbol in symbolControllers)
        {
            if (symbol.currentSymbolIndex == index && symbol.usingRealIndex == true)
            {
                ret = symbol.gameObject;
            }
        }
        return ret;
    }

    // The SlotSymbol component on this reel's symbol object at the given controller position.
    public SlotSymbol GetSym(int symIdx)
    {
        return symbolControllers[symIdx].GetComponent<SlotSymbol>();
    }

    public List<GameObject> getVisibleSymbols()
    {
        List<GameObject> ret = new List<GameObject>();
        foreach (SlotSymbolController symbol in symbolControllers)
        {
            if (symbol.yPosition != -1)
            {
                ret.Add(symbol.gameObject);
            }
        }
        return ret;
    }

    /// <summary>
    /// Nudges the reel 85 pixels up
    /// </summary>
    public void PrimeReel()
    {
        StartCoroutine(animateToDelta(85, .25f));
    }

    /// <summary>
    /// Start the reel spinning
    /// </summary>
    public virtual void Spin()
    {
        // Clears row and reel assignment (-1, -1) on every controller so no symbol still counts as
        // a visible result while spinning.
        isSpinning = true;

        foreach (SlotSymbolController SC in symbolControllers)
        {
            SC.SetSymbol(SC.currentSymbolIndex, -1, -1, false, 0);
        }

        StartCoroutine(SpinReel(ReelSpeed));
    }
    /// <summary>
    /// Stop the reel, and aim to stop at the given symbol
    /// </summary>
    public virtual IEnumerator StopSpin(int[] visibleSymbolIndices, Action<int, List<int>, float> ReelStop)
    {
        // StopSpin may be called before the Spin coroutine has begun. Waiting here keeps the stop
        // loop from running before SpinReel sets normalSpinning, which would otherwise keep
        // spinning after the stop.
        while (!isSpinning) // This makes sure that the reel spin operation starts before the stop spin operation
        {
            yield return null;
        }
        normalSpinning = false;

        yield return StartCoroutine(FinishSpinToVisibleIndices(visibleSymbolIndices, ReelStop));
    }

    /// <summary>
    /// This will just finish spinning a reel as far as it goes by wrapping around twice afterall is complete
    /// </summary>
    /// <param name="visibleSymbolIndices">Visible symbol indices.</param>
    public virtual IEnumerator FinishSpinToVisibleIndices(int[] visibleSymbolIndices, Action<int, List<int>, float> ReelStop)
    {
        // Results are reversed because symbols enter at the top and move down. The last row queued
        // ends up lowest.
        Queue<int> symbolQueue = new Queue<int>(visibleSymbolIndices.AsEnumerable().Reverse());
        SlotSymbolController markerSymbol = null;
        bool fixTearingFlag = false;
        int fixTearing = 0;
        float fudgeDelta = 0;

        while (true)
        {
            foreach (SlotSymbolController sc in symbolControllers)
            {
                float newY = sc.transform.localPosition.y - (slotReelClampedDeltaTime * ReelSpeed);

                if (newY < (-symbolHeight)) // When the reel reaches the bottom set the symbol to a value frm our queue and move it to the top
                {
                    newY += reelHeight;

                    int index = 0;
                    // Without a strip result symbols are placed at once; otherwise only while the
                    // strip's next entry has a name ending in something other than a digit. Names
                    // ending in a digit are treated as pieces of a multi-part symbol, and the strip
                    // keeps feeding them.
                    if (symbolQueue.Count > 0 && (null == reelStrip || !int.TryParse(IndexedSymbols[reelStrip.PeekNext()].Substring(IndexedSymbols[reelStrip.PeekNext()].Length - 1, 1), out index)))
                    {
                        int peekVal = 0;

                        // If the first queued result's name ends in digit N, the N preceding
                        // indices are placed first. This keeps the pieces of a multi-part symbol
                        // adjacent instead of torn apart.
                        if (fixTearingFlag == false && int.TryParse(IndexedSymbols[symbolQueue.Peek()].Substring(IndexedSymbols[symbolQueue.Peek()].Length - 1, 1), out peekVal) == true && peekVal != 0)
                        {
                            fixTearing = peekVal;
                            fixTearingFlag = true;
                        }
                        if (fixTearing > 0)
                        {
                            sc.SetSymbol(symbolQueue.Peek() - fixTearing, -1, -1, true, 0);
                            --fixTearing;
                        }
                        else
                        {
                            int symbolIndex = symbolQueue.Dequeue();
                            sc.SetSymbol(symbolIndex, symbolQueue.Count, reelIndex, false, 0);

                            // The first real result placed becomes the marker used to align the
                            // stop. ReelStop is told the time left until the marker reaches one
                            // symbol height, computed as distance / speed.
                            if (null == markerSymbol)
                            {
                                fixTearingFlag = true;
                                markerSymbol = sc;
                                ReelStop.Invoke(this.reelIndex, visibleSymbolIndices.ToList(), determineTimeTilSymbolStop(Mathf.Abs(newY - symbolHeight), ReelSpeed));
                            }
                        }
                    }
                    else
                    {
                        // Support amalgam stuffs
                        if (null != reelStrip)
                        {
                            int symbol = reelStrip.FetchNext();
                            sc.SetSymbol(symbol, -1, -1, true, 0);
                        }
                        else
                        {
                            sc.SetFakeSymbol(ref AvailableSpinningSymbols, false, 0);
                        }
                    }
                }
                sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, newY, sc.transform.localPosition.z);
            }

            // Leaves the loop only after every result has been placed and the marker lies within
            // the lowest visible symbol band (0 to symbolHeight). fudgeDelta is the remaining
            // distance to a full symbolHeight.
            if (null != markerSymbol && markerSymbol.transform.localPosition.y < symbolHeight && markerSymbol.transform.localPosition.y > 0 && symbolQueue.Count <= 0)
            {
                fudgeDelta = symbolHeight - markerSymbol.transform.localPosition.y;
                break;
            }

            yield return null;
        }

        normalSpinning = false;
        float gotoPos = (symbolHeight / 2) - markerSymbol.transform.localPosition.y; // If the symbol is off aligned, go to where it is when it is not shifted
        // ReelSpeed / magicNumber always equals 0.1, so the settle takes 0.1s followed by 0.2s
        // whatever the speed.
        float magicNumber = ReelSpeed / 0.1f;

        // The two tweens move the marker first to symbolHeight/2, then on to symbolHeight. This
        // gives the overshoot-and-return settle; the net move equals fudgeDelta.
        yield return StartCoroutine(animateToDelta(gotoPos, (ReelSpeed / magicNumber)));
        yield return StartCoroutine(animateToDelta(fudgeDelta - gotoPos, 2f * (ReelSpeed / magicNumber)));

        foreach (SlotSymbolController symbol in symbolControllers)
        {
            if (symbol.yPosition != -1)
            {
                foreach (string Symbol in SymbolsThatFinishInFrontOfReels)
                {
                    // GetActiveSymbol is not null-checked here, unlike in PutSymbolsInFront.
                    if (symbol.GetActiveSymbol().name == Symbol)
                        symbol.transform.localPosition = new Vector3(symbol.transform.localPosition.x, symbol.transform.localPosition.y, -50f);
                }
            }
        }

        isSpinning = false;
        anticipationState = AnticipationState.NONE;
        PutSymbolsInFront();

        yield break;
    }

    protected virtual IEnumerator bounceToStop(float targetDelta, float overshoot, float bounceOutDuration, float bounceBackDuration)
    {
        // set the symbols to their positions, and wind up the bounce
        float overshootDelta = targetDelta * overshoot;
        float returnDelta = targetDelta - overshootDelta;

        // do the bounce tweens to the symbols
        yield return StartCoroutine(animateToDelta(overshootDelta, bounceOutDuration * (1 / Time.timeScale)));
        yield return StartCoroutine(animateToDelta(returnDelta, bounceBackDuration * (1 / Time.timeScale)));
    }

    /// <summary>
    /// Each controller eases by SmoothStep from its own start Y to start + targetDelta, then snaps
    /// exactly to the end. A zero or negative duration skips straight to the snap.
    /// </summary>
    protected IEnumerator animateToDelta(float targetDelta, float duration)
    {
        setStartY();
        float timeElapsed = 0;
        // The final partial step stops short of percent 1. The snap after the loop absorbs the
        // remainder.
        while (timeElapsed < duration)
        {
            float dTime = slotReelClampedDeltaTime;
            float percent = ((timeElapsed / duration) < 1) ? timeElapsed / duration : 1; // Ratio of elapsed time, clamped to 1
            foreach (SlotSymbolController symLoc in symbolControllers)
            {
                symLoc.transform.localPosition = new Vector3(symLoc.transform.localPosition.x, Mathf.SmoothStep(symLoc.startY, symLoc.startY + targetDelta, percent), symLoc.transform.localPosition.z);
            }
            timeElapsed += dTime;

            yield return null;
        }

        foreach (SlotSymbolController symLoc in symbolControllers)
        {
            symLoc.transform.localPosition = new Vector3(symLoc.transform.localPosition.x, symLoc.startY + targetDelta, symLoc.transform.localPosition.z);
        }
    }

    private void setStartY()
    {
        foreach (SlotSymbolController rs in symbolControllers)
        {
            rs.startY = rs.transform.localPosition.y;
        }
    }

    /// <summary>
    /// Continuously spins all symbols on the reel
    /// </summary>
    public virtual IEnumerator SpinReel(float spinSpeed)
    {
        normalSpinning = true;

        foreach (SlotSymbolController sc in symbolControllers)
        {
            sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, sc.transform.localPosition.y, this.OriginalZPos);
        }

        // Each spin starts from a new random strip position, so the symbols shown while spinning
        // differ from spin to spin.
        if (null != reelStrip)
        {
            reelStrip.Reset();
            reelStrip.SetPointerRandom();
        }

        while (normalSpinning)
        {
            foreach (SlotSymbolController sc in symbolControllers)
            {
                float newY = sc.transform.localPosition.y - (slotReelClampedDeltaTime * spinSpeed);
                if (newY < (-symbolHeight))
                {
                    newY += reelHeight;

                    if (null != reelStrip)
                    {
                        int symbol = reelStrip.FetchNext();
                        sc.SetSymbol(symbol, -1, -1, true, 0);
                    }
                    else
                    {
                        sc.SetFakeSymbol(ref AvailableSpinningSymbols, false, 0);
                    }
                }
                sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, newY, sc.transform.localPosition.z);
            }
            yield return null;
        }
    }

    /// <summary>
    /// Prepare the animation installed for when the reel stops spinning.
    /// </summary>
    public virtual IEnumerator GetFullReelAnimation(string GameID, string Location, float yOffset = 0.0f, float zOffset = 0.0f)
    {
        yield return AssetBundleManager.GetAssetFromBundle<GameObject>(GameID, Location, delegate(GameObject go)
        {
            FullReelAnimationGO = (GameObject)Instantiate(go);
            FullReelAnimationGO.transform.parent = transform;
            // Centred vertically on the wrap area and drawn at z = -50 plus zOffset, the same
            // front depth used for front-row symbols.
            FullReelAnimationGO.transform.localPosition = new Vector3(0, reelHeight / 2 + (yOffset), -50f + (zOffset));
            FullReelAnimationGO.transform.localScale = Vector3.one;
        }, false, false, false, true);
    }

    // Allows for the user to add a symbolstack after the reels have already initialized; will assume that SetFullReelAnimationActive has already been called once
    public void MoveSymbolStack(float yOffset)
    {
        // Requires GetFullReelAnimation to have finished and the prefab to have a child named
        // "SymbolStack".
        FullReelAnimationGO.transform.Find("SymbolStack").position += new Vector3(0, yOffset, 0);
    }
    /// <summary>
    /// Turns the FullReelAnimationGO on or off.
    /// If the animation is to be played, set the animationName to the appropriate animation.
    /// Will turn the reel on if it is disabled.  Will not disable the reel if the reel is enabled.
    /// </summary>
    /// <param name="isActive">
    /// A <see cref="System.Boolean"/>
    /// </param>
    /// <param name="AnimationName">
    /// A <see cref="System.String"/>
    /// </param>
    public virtual void SetFullReelAnimationActive(bool isActive, string AnimationName = "")
    {
        // An empty name toggles visibility; any other name plays that Animator state without
        // changing visibility.
        if (AnimationName == string.Empty)
        {
            FullReelAnimationGO.SetActive(isActive);
        }
        else
        {
            FullReelAnimationGO.GetComponent<Animator>().Play(AnimationName);
        }
    }

    public virtual IEnumerator NudgeUpToVisibleIndices(int[] nudgeIndicies)
    {
        isSpinning = true;

        for (int i = 0; i < nudgeIndicies.Length; ++i)
        {
            foreach (SlotSymbolController SC in symbolControllers)
            {
                // Each step shifts logical rows down by one. The controller reaching -2 had been
                // row -1's neighbour below the visible area, and it receives the new index in the
                // top row (totalVisibleSymbols - 1).
                SC.yPosition -= 1;
                if (SC.yPosition == -2)
                {
                    SC.SetSymbol(nudgeIndicies[i], totalVisibleSymbols - 1, reelIndex, false, 0);
                }
            }

            // Waits one frame so the newly set symbol is laid out before it starts moving.
            yield return new WaitForEndOfFrame();

            foreach (SlotSymbolController SC in symbolControllers)
            {
                StartCoroutine(MoveUpOne(SC));
            }

            // Waits until every MoveUpOne coroutine started above has cleared isMoving before the
            // next nudge step.
            while (true)
            {
                bool continueFlag = false;
                foreach (SlotSymbolController SC in symbolControllers)
                {
                    if (SC.isMoving)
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
            foreach (SlotSymbolController SC in symbolControllers)
            {
                if (SC.yPosition <= -2)
                {
                    SC.yPosition = -1;
                }
            }
        }
        yield return null;
        isSpinning = false;
    }

    protected virtual IEnumerator MoveUpOne(SlotSymbolController SC)
    {
        SC.isMoving = true;
        float target = SC.transform.localPosition.y + symbolHeight;

        while (true)
        {
            // A fixed 2000 units per second. A final overshoot is dropped, and the move snaps to
            // the target afterwards.
            float newY = SC.transform.localPosition.y + ((slotReelClampedDeltaTime) * 2000f);
            if (newY > target)
            {
                break;
            }
            SC.transform.localPosition = new Vector3(SC.transform.localPosition.x, newY, SC.transform.localPosition.z);
            yield return null;
        }
        SC.transform.localPosition = new Vector3(SC.transform.localPosition.x, target, SC.transform.localPosition.z);

        // A symbol pushed past the top of the wrap area returns to Y 0 as hidden row -1. The
        // 10-unit margin absorbs float error.
        if (SC.transform.localPosition.y > reelHeight - 10)
        {
            SC.yPosition = -1;
            SC.transform.localPosition = new Vector3(SC.transform.localPosition.x, 0, SC.transform.localPosition.z);
        }
        PutSymbolsInFront();

        SC.isMoving = false;
    }

    public virtual IEnumerator NudgeDownToVisibleIndices(int[] nudgeIndicies)
    {
        isSpinning = true;

        for (int i = 0; i < nudgeIndicies.Length; ++i)
        {
            foreach (SlotSymbolController SC in symbolControllers)
            {
                // The mirror of the upward nudge: the controller that becomes row 0 receives the
                // new bottom index.
                SC.yPosition += 1;
                if (SC.yPosition == 0)
                {
                    SC.SetSymbol(nudgeIndicies[i], 0, reelIndex, false, 0);
                }
            }

            // waiting then moving so that the symbol generated by the setSymbols above has time to be placed properly
            yield return new WaitForEndOfFrame();

            foreach (SlotSymbolController SC in symbolControllers)
            {
                StartCoroutine(MoveDownOne(SC));
            }

            while (true)
            {
                bool continueFlag = false;
                foreach (SlotSymbolController SC in symbolControllers)
                {
                    if (SC.isMoving)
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

            foreach (SlotSymbolController SC in symbolControllers)
            {
                // Rows pushed past the top visible row become hidden.
                if (SC.yPosition >= totalVisibleSymbols)
                {
                    SC.yPosition = -1;
                }
            }
        }
        yield return null;
        isSpinning = false;
    }

    protected virtual IEnumerator MoveDownOne(SlotSymbolController SC)
    {
        SC.isMoving = true;
        float target = SC.transform.localPosition.y - symbolHeight;

        while (true)
        {
            float newY = SC.transform.localPosition.y - ((slotReelClampedDeltaTime) * 2000f);
            if (newY < target)
            {
                break;
            }
            SC.transform.localPosition = new Vector3(SC.transform.localPosition.x, newY, SC.transform.localPosition.z);
            yield return null;
        }
        SC.transform.localPosition = new Vector3(SC.transform.localPosition.x, target, SC.transform.localPosition.z);

        // A symbol moved below the origin wraps up by reelHeight and becomes hidden.
        if (SC.transform.localPosition.y < -10)
        {
            SC.yPosition = -1;
            SC.transform.localPosition = new Vector3(SC.transform.localPosition.x, SC.transform.localPosition.y + reelHeight, SC.transform.localPosition.z);
        }

        PutSymbolsInFront();

        SC.isMoving = false;
    }
}
