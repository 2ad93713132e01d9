/*
 * Builds and drives one vertical slot reel, made of a column of symbol objects two longer than the
 * visible window. Once CreateReel has stacked and filled the column, Spin scrolls it downward each
 * frame. Any symbol that drops below the bottom wraps to the top and gets a new face, either from
 * the reel strip or a random filler. StopSpin waits until spinning has begun, then lands the
 * requested symbols, snaps and jiggles the column, and brings chosen symbols forward. Every
 * movement helper moves all controllers together, using startY values saved by setStartY.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


public class MegaLuckySlotReel : MonoBehaviour
{

    /// <summary>
    /// Only reset here, to NONE, at the end of FinishSpinToVisibleIndices.
    /// </summary>
    public enum AnticipationState
    {
        NONE = 0,
        ANTICIPATION_FAIL = 1,
        ANTICIPATION_HIT  = 2
    }
    /// <summary>
    /// Caps each frame's scroll step. At the default ReelSpeed of 5000, a slow frame moves symbols
    /// at most 5000/30, about 167 units.
    /// </summary>
    protected const float minimumTimestep = 1f / 30f;

    public MegaLuckySlotSubView parentSubView;

    protected float symbolHeight;
    protected float reelHeight;
    /// <summary>
    /// Derived from symbolHeight in CreateReel and used only for the reel's own resting y, not for
    /// symbol wrapping.
    /// </summary>
    protected float lowerWrapTrigger;
    protected int totalVisibleSymbols;
    /// <summary>
    /// Replaced in CreateReel by a new array of totalVisibleSymbols+2 controllers, with index 0
    /// created lowest.
    /// </summary>
    public MegaLuckySlotSymbolController[] symbolControllers; //This is set within the prefab

    public int reelIndex;
    /// <summary>
    /// Saved after CreateReel positions the reel. SpinReel restores every symbol to this z after
    /// symbols were pulled to -50.
    /// </summary>
    protected float OriginalZPos;
    public AnticipationState anticipationState = AnticipationState.NONE;
    public bool isExpandedWild = false;
    public bool isSpinning { get; protected set; }
    protected bool normalSpinning = false;
    public float ReelSpeed = 5000;
    protected string[] AvailableSpinningSymbols;
    protected List<string> SymbolsThatFinishInFrontOfReels = new List<string>();
    protected ReelStrip reelStrip;
    /// <summary>
    /// Passed to SetPointerLast in CreateReel, so SetReelStripReadIndexStart has to be called
    /// before CreateReel to take effect.
    /// </summary>
    protected int OffsetReelResultIndex = 1;
    protected float YOffset = 0;
    public void SetReelStrip(ReelStrip newStrip) 
    {
        reelStrip = newStrip;
    }

    public virtual void CreateReel(MegaLuckySlotSubView parentSubView,
                                    GameObject symbolPrefab, 
                                    List<string> indexedSymbols, 
                                    int totalVisibleSymbols, 
                                    int reelIndex, 
                                    float symbolHeight,
                                    string[] AvailableSpinningSymbols, 
                                    int[] visibleSymbolIndices = null, 
                                    ReelStrip reelstrip = null, 
                                    float yOffset = 0)
    {
        if(symbolPrefab == null)
        {
            PSLog.LogError("Symbol Prefab is null and won't be able to instantiate.  [ParentSubView: " + parentSubView +" ParentSubviewName: " + parentSubView.GameID);
        }
        this.parentSubView      = parentSubView;
        this.symbolHeight       = symbolHeight;
        this.lowerWrapTrigger   = -symbolHeight*2-53;
        // One extra symbol above and one below the window, so a wrapped symbol can be swapped off
        // screen. Adding reelHeight to a y moves a symbol from the bottom to the top of the
        // column.
        this.reelHeight         = symbolHeight * (totalVisibleSymbols + 2);
        this.AvailableSpinningSymbols = AvailableSpinningSymbols;
        this.totalVisibleSymbols = totalVisibleSymbols;
        this.reelIndex          = reelIndex;
        this.reelStrip          = reelstrip;
        this.YOffset            = yOffset;

        var symboltofetch = new Queue<int>();

        if(visibleSymbolIndices != null)
        {
            if(reelStrip != null)
            {
                // The strip path enqueues exactly totalVisibleSymbols+2 fetched entries, whatever
                // the length of visibleSymbolIndices.
                reelStrip.InsertSymbols(visibleSymbolIndices.AsEnumerable());
                reelStrip.SetPointerLast(OffsetReelResultIndex);
                for (int i=0; i<(totalVisibleSymbols+2); i++)
                {
                    symboltofetch.Enqueue( reelStrip.FetchNext() );
                }
            } 
            else 
            {
                // Without a strip, the queue is a filler, the indices in reverse, then another
                // filler. It fills all controllers only when visibleSymbolIndices holds exactly
                // totalVisibleSymbols entries. -1 marks a filler.
                symboltofetch.Enqueue(-1);
                foreach(var index in visibleSymbolIndices.AsEnumerable().Reverse())
                {
                    symboltofetch.Enqueue(index);
                }
                symboltofetch.Enqueue(-1);
            }
        } else 
        {
            for (int i=0; i<(totalVisibleSymbols+2); i++)
            {
                symboltofetch.Enqueue(-1);
            }
        }
        
        this.symbolControllers = new MegaLuckySlotSymbolController[totalVisibleSymbols+2];

        for (int i=0; i<(totalVisibleSymbols+2); i++) 
        {
            GameObject symbolObject = parentSubView.InstantiateAndAnchorPrefab(symbolPrefab, NinePointAnchor.Location.MiddleCenter, Vector3.zero);
            if(symbolObject != null)
            {
                symbolObject.transform.parent       = this.transform;
                // Controllers are stacked upward from y 0 in steps of symbolHeight. The name
                // counts down, so with 3 visible symbols i=0 becomes "symbol-5".
                symbolObject.transform.localPosition= new Vector3(0, symbolHeight*i, 0 );
                symbolObject.transform.localScale  = Vector3.one;
                symbolObject.name                   = "symbol-"+System.Convert.ToString(totalVisibleSymbols-i+2);
                symbolControllers[i]                = symbolObject.GetComponent<MegaLuckySlotSymbolController>();

                if (symbolControllers[i] != null)
                {
                    symbolControllers[i].Initialize(indexedSymbols, totalVisibleSymbols, 256, 300);
                    var nextIndex = symboltofetch.Dequeue();
                    if(nextIndex > -1)
                    {
                        // The second argument is the queue count left after this dequeue, minus
                        // one. With 3 visible indices, controllers 1, 2 and 3 get 2, 1 and 0, and
                        // controller 1 holds the last entry of visibleSymbolIndices.
                        symbolControllers[i].SetSymbol( nextIndex, symboltofetch.Count - 1, reelIndex );
                    }else
                    {
                        symbolControllers[i].SetFakeSymbol(ref AvailableSpinningSymbols);
                    }
                }else{
                    PSLog.LogWarning("Symbol gameobject didn't have the component SlotSymboldController. Check the prefab!");
                }

            }
        }
        CameraUtils.SetLayerRecursively(this.gameObject, 9);
        // Odd-sized columns need no shift. With 4 visible symbols, (4+1)%2 is 1, so the reel sits
        // half a symbol lower.
        this.transform.localPosition = new Vector3( this.transform.localPosition.x, lowerWrapTrigger - ((totalVisibleSymbols + 1) % 2) * (symbolHeight / 2) + YOffset, this.transform.localPosition.z);
        OriginalZPos = this.transform.localPosition.z;
    }


    public void SetReelStripReadIndexStart(int val)
    {   
        OffsetReelResultIndex = val;
    }

    public virtual void SkipIntro(float yOffset = 0)
    {
        PutSymbolsInFront();
    }

    public void SetSymbolsThatFinishInFrontOfReels( List<string> target )
    {
        SymbolsThatFinishInFrontOfReels = target;
    }
    public IEnumerator IntroAnimation(float yOffset = 0)
    {
        yield return null;
        // Moves to the same resting y as CreateReel, plus this call's yOffset on top of the stored
        // YOffset.
        this.transform.localPositionTo(0.65f, new Vector3(this.transform.localPosition.x, lowerWrapTrigger - (totalVisibleSymbols + 1) % 2 * (symbolHeight / 2) + yOffset + YOffset, this.transform.localPosition.z));
        PutSymbolsInFront();
    }


    public GameObject getSymbolByLocation(int yVal)
    {
        GameObject retVal = null;
        foreach (MegaLuckySlotSymbolController symbol in symbolControllers)
        {
            // Any match overwrites the previous one, so the last controller with that yPosition
            // wins. Returns null when none match.
            if (symbol.yPosition == yVal)
            {
                retVal = symbol.gameObject;
            }
        }
        return retVal;
    }

    // finds first symbol regardless of it's location
    public GameObject getSymbolByIndex(int index)
    {
        GameObject retVal = null;
        foreach (MegaLuckySlotSymbolController symbol in symbolControllers)
        {
            if (symbol.currentSymbolIndex == index && symbol.usingRealIndex)
            {
                retVal = symbol.gameObject;
            }
        }
        return retVal;
    }

    public List<GameObject> getVisibleSymbols()
    {
        List<GameObject> retVal = new List<GameObject>();

        foreach (MegaLuckySlotSymbolController symbol in symbolControllers)
        {
            // A yPosition of -1 is treated as off screen here and in the front-placement loops.
            if (symbol.yPosition != -1)
            {
                retVal.Add(symbol.gameObject);
            }
        }

        return retVal;
    }

    public void PrimeReel() 
    {
        // Nudges the whole column up by 85 units over a quarter second, using the same relative
        // movement as the stop animation.
        StartCoroutine(animateToDelta(85, 0.25f));
    }

    public void Spin() 
    {
        // Set before the coroutine starts, which is what releases a waiting StopSpin.
        this.isSpinning = true;
        StartCoroutine(SpinReel(ReelSpeed));
    }

    public IEnumerator StopSpin(int[] visibleSymbolIndices)
    {
        // this causes reel to wait until it's actually spun
        // sometimes we call stop before reel has spun yet, so
        // wait to launch stopping coroutine (which resets spinning
        // back to false) until it's spun
        while(this.isSpinning == false)
        {
            yield return null;
        }
        // Cleared after the wait, as SpinReel sets it again when it starts.
        normalSpinning = false;
        // Clearing normalSpinning ends the SpinReel loop at its next check, after its current
        // yield, so the finishing coroutine takes over the scrolling.
        yield return StartCoroutine(FinishSpinToVisibleIndices(visibleSymbolIndices));
    }

    public virtual IEnumerator FinishSpinToVisibleIndices( int[] visibleSymbolIndices )
    {
        // Reversed, so the first symbol dequeued is the last entry of visibleSymbolIndices,
        // matching the order CreateReel uses.
        Queue<int> symbolQueue = new Queue<int>(visibleSymbolIndices.Reverse());
        float dTime = Time.deltaTime;
        SlotSymbolController markerSymbol = null;
        float fudgeDelta = 0;
        int symbolsPassedThreshold = 0;
        while(true)
        {
            dTime = Time.deltaTime;
            dTime = dTime > minimumTimestep ? minimumTimestep : dTime;
            foreach (MegaLuckySlotSymbolController sc in symbolControllers)
            {

                float newY = sc.transform.localPosition.y - (dTime * ReelSpeed);

                if (newY < -symbolHeight) 
                {
                    newY += reelHeight;

                    // The first symbol to wrap after stopping always gets a filler, because
                    // symbolsPassedThreshold is still 0. Later wraps take real symbols until the
                    // queue empties, then fillers again.
                    if (symbolQueue.Count > 0 && symbolsPassedThreshold > 0)
                    {
                        int symbolIndex = symbolQueue.Dequeue();
                        sc.SetSymbol( symbolIndex, symbolQueue.Count, reelIndex);
                        if(null == markerSymbol)
                        {
                            // The first real symbol placed acts as the marker, and its height
                            // decides when scrolling stops.
                            markerSymbol = sc;
                        }
                    }
                    else 
                    {
                        sc.SetFakeSymbol(ref AvailableSpinningSymbols);
                    }
                    symbolsPassedThreshold++;

                }
                sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, newY, sc.transform.localPosition.z);
            }

            if(null != markerSymbol)
            {
                if(markerSymbol.transform.localPosition.y <= symbolHeight)
                {
                    // Non-negative because the check above needs y <= symbolHeight. With
                    // symbolHeight 100 and a marker at 40, the column is lifted 60 so the marker
                    // lands exactly at 100.
                    fudgeDelta = symbolHeight - markerSymbol.transform.localPosition.y;
                    break;
                }
            }

            yield return null; //required
        }

        normalSpinning = false;
        yield return StartCoroutine(animateToDelta(fudgeDelta, 0.02f));
        // The jiggle starts at 15 units. Random.Range with ints excludes its upper bound, so it
        // makes 5 to 9 damped swings.
        yield return StartCoroutine(Jiggle(15, Random.Range(5, 10), 0.02f));

        foreach (MegaLuckySlotSymbolController sc in symbolControllers)
        {
            if (sc.yPosition != -1)
            {
                foreach (string Symbol in SymbolsThatFinishInFrontOfReels)
                {
                    // Visible symbols whose active symbol name is in the list get z -50. SpinReel
                    // puts them back at OriginalZPos.
                    if(sc.GetActiveSymbol().name == Symbol)
                        sc.transform.localPosition = new Vector3( sc.transform.localPosition.x, sc.transform.localPosition.y, -50);
                }
            }
        }

        this.isSpinning = false;
        anticipationState = AnticipationState.NONE;
    }

    protected IEnumerator Jiggle(float delta, int amount, float speed) 
    {
        // Controller 0 is the reference. Every move shifts all controllers by the same delta, so
        // one symbol shows the column's drift.
        float jiggleStartY = symbolControllers[0].transform.localPosition.y;
        yield return StartCoroutine(animateToDelta(delta, speed));
        float negative = -1;
        for (float i = amount; i > 0; i--) 
        {
            // Each swing is relative to where the last one ended. With delta 15 and amount 5, the
            // moves are +15, then -7.5, +6, -4.5, +3, -1.5.
            yield return StartCoroutine(animateToDelta(negative * delta * (i * 0.1f), speed));
            negative *= -1;
        }
        // The last step returns the reel to the height it had before the jiggle.
        yield return StartCoroutine(animateToDelta(jiggleStartY - symbolControllers[0].transform.localPosition.y, speed));
    }

    /// <summary>
    /// Same z rule as the end of FinishSpinToVisibleIndices, applied without spinning.
    /// </summary>
    public virtual void PutSymbolsInFront()
    {
        foreach (MegaLuckySlotSymbolController sc in symbolControllers)
        {
            if (sc.yPosition != -1)
            {
                foreach (string Symbol in SymbolsThatFinishInFrontOfReels)
                {
                    if(sc.GetActiveSymbol().name == Symbol)
                        sc.transform.localPosition = new Vector3( sc.transform.localPosition.x, sc.transform.localPosition.y, -50);
                }
            }
        }
    }

    protected virtual IEnumerator bounceToStop(float targetDelta, float overshoot, float bounceOutDuration, float bounceBackDuration) 
    {
        // With targetDelta 100 and overshoot 1.2, the column moves 120 and then -20, ending 100
        // from the start. Dividing by Time.timeScale keeps the real-time length when the game is
        // slowed or sped up.
        float overshootDelta = targetDelta * overshoot;
        float returnDelta = targetDelta - overshootDelta;

        yield return StartCoroutine(animateToDelta(overshootDelta, bounceOutDuration * (1.0f/Time.timeScale)));
        
        yield return StartCoroutine(animateToDelta(returnDelta, bounceBackDuration * (1.0f/Time.timeScale)));
    }

    protected IEnumerator animateToDelta(float targetDelta, float duration) 
    {
        // Snapshots each controller's y first, so targetDelta is relative to the positions at call
        // time, not absolute.
        setStartY();

        float timeElapsed = 0;
        float dTime = Time.deltaTime;

        while (timeElapsed < duration) 
        {
            dTime = Time.deltaTime;

            // SmoothStep eases in and out between startY and startY+targetDelta. deltaTime is not
            // capped here, unlike in the spin loops.
            float percent = ((timeElapsed / duration) < 1) ? (timeElapsed / duration) : 1;

            foreach (MegaLuckySlotSymbolController sc in symbolControllers) 
            {
                sc.transform.localPosition = new Vector3( sc.transform.localPosition.x,
                                                Mathf.SmoothStep(sc.startY, sc.startY + targetDelta, percent),
                                                 sc.transform.localPosition.z);
            }
            timeElapsed += dTime;

            yield return null;
        }

        // Final snap to the exact target, since the last eased frame can stop short. With duration
        // 0 the loop is skipped and only this snap runs.
        foreach (MegaLuckySlotSymbolController sc in symbolControllers) 
        {
            sc.transform.localPosition = new Vector3( sc.transform.localPosition.x, sc.startY + targetDelta, sc.transform.localPosition.z);
        }
    }

    /// <summary>
    /// Stores into each controller's startY, which animateToDelta reads. Each movement therefore
    /// overwrites the values of any earlier one.
    /// </summary>
    private void setStartY() 
    {
        foreach (MegaLuckySlotSymbolController sc in symbolControllers) 
        {
            sc.startY = sc.transform.localPosition.y;
        }
    }

    public virtual IEnumerator SpinReel(float spinSpeed) 
    {
        // StopSpin clears this flag to end the loop below.
        normalSpinning = true;
        float dTime = Time.deltaTime;

        foreach (MegaLuckySlotSymbolController sc in symbolControllers) 
        {
            sc.transform.localPosition = new Vector3( sc.transform.localPosition.x, sc.transform.localPosition.y, OriginalZPos);
        }
        if(reelStrip != null)
        {
            reelStrip.Reset();
            // The strip is reset and started at a random point each spin, so spinning faces do not
            // depend on the last result.
            reelStrip.SetPointerRandom();
        }
        while (normalSpinning) 
        {
            dTime = Time.deltaTime;
            dTime = dTime > minimumTimestep ? minimumTimestep : dTime;
            foreach (MegaLuckySlotSymbolController sc in symbolControllers)
            {
                float newY = sc.transform.localPosition.y - (dTime * spinSpeed);
                if (newY < -symbolHeight) 
                {
                    newY += reelHeight;
                    if(reelStrip != null)
                    {
                        var symbol = reelStrip.FetchNext();
                        // Strip symbols shown while spinning get -1 for both position and reel.
                        // This is unlike the landing symbols, which get their queue count and
                        // reelIndex.
                        sc.SetSymbol(symbol, -1, -1);
                    } else {
                        sc.SetFakeSymbol(ref AvailableSpinningSymbols);
                    }
                }
                sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, newY, sc.transform.localPosition.z);
            }

            yield return null;
        }
    }
}
