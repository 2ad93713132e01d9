/*
 * Builds and animates one vertical slot reel in Unity. CreateReel lays out totalVisibleSymbols + 2
 * symbol objects one symbolHeight apart, with a padding row below and above the visible ones. Spin
 * starts SpinReel, which scrolls every symbol down each frame and wraps any symbol that falls
 * below -symbolHeight back to the top with a new face. StopSpin ends that loop and runs
 * FinishSpinToVisibleIndices, which feeds the result indices into wrapping symbols, settles and
 * jiggles the reel, then pushes listed symbols forward in z. animateToDelta is the shared relative
 * tween behind priming, settling and jiggling, and isSpinning lets callers wait for the reel to
 * come to rest.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class MegaLuckySlot2Reel : MonoBehaviour  
{
    
    #region VARIABLES AND STATUSS
    

    public enum AnticipationState
    {
        NONE,
        ANTICIPATION_FAIL,
        ANTICIPATION_HIT
    };

    /// <summary>
    /// Caps the per-frame time step so a long frame cannot throw the reel far ahead; at the default
    /// ReelSpeed of 5000 a symbol moves at most about 166.7 units in one frame.
    /// </summary>
    protected const float minimumTimestep = 1/30f;
    
    public MegaLuckySlot2SubView parentSubView;
    public bool isSpinning{get; protected set;}
    protected float symbolHeight;
    protected float reelHeight;
    /// <summary>
    /// Used only to place the reel's own local y. Wrapping compares each symbol against
    /// -symbolHeight instead.
    /// </summary>
    protected float lowerWrapTrigger;
    protected int totalVisibleSymbols;
    public MegaLuckySlotSymbolController[] symbolControllers;
    public int reelIndex;
    protected float OriginalZPos = 0f;

    public AnticipationState anticipationState = AnticipationState.NONE;
    public bool isExpandedWild = false;
    /// <summary>
    /// Keeps SpinReel's loop running. StopSpin clears it so the free spin ends before the result
    /// spin takes over.
    /// </summary>
    protected bool normalSpinning = false;

    protected string[] AvailableSpinningSymbols ;

    /// <summary>
    /// Names of active symbols that are moved to z = -50 once the reel stops or the intro finishes.
    /// </summary>
    protected List<string> SymbolsThatFinishInFrontOfReels = new List<string>();

    #endregion



    #region UserConfigSection

    /// <summary>
    /// Reel speed is in pixels/sec
    /// </summary>
    public float ReelSpeed = 5000;

    protected ReelStrip reelStrip;

    /// <summary>
    /// Passed to SetPointerLast in CreateReel, so SetReelStripReadIndexStart only has an effect if
    /// it is called before CreateReel.
    /// </summary>
    protected int OffsetReelResultIndex = 1;

    protected float YOffset = 0;
    public void SetReelStrip(ReelStrip newStrip)
    {
        reelStrip = newStrip;
    }

    #endregion

    public virtual void CreateReel(MegaLuckySlot2SubView parentSubView, GameObject symbolPrefab, List<string> indexedSymbols, 
		int totalVisibleSymbols, int reelIndex, float symbolHeight ,string[] AvailableSpinningSymbols, int[] visibleSymbolIndices = null
        , ReelStrip reelstrip = null, float yOffset =0 )
    {
        if (symbolPrefab == null)
            PSLog.LogError("Symbol Prefab is null and won't be able to instantiate.  [ParentSubView: "
                                     + parentSubView + " ParentSubviewName: " + parentSubView.GameID, true, false);

        this.parentSubView = parentSubView;
        this.symbolHeight = symbolHeight;
        // Example: symbolHeight 200 gives lowerWrapTrigger -453, and 3 visible symbols give
        // reelHeight 200 * 5 = 1000, which is the distance a wrapped symbol jumps.
        this.lowerWrapTrigger = -(this.symbolHeight * 2) - 53f;
        this.reelHeight = (this.symbolHeight) * (totalVisibleSymbols + 2); //Account for Additional rows
        this.AvailableSpinningSymbols = AvailableSpinningSymbols;

        this.totalVisibleSymbols = totalVisibleSymbols;
        this.reelIndex = reelIndex;
        this.reelStrip = reelstrip;
        this.YOffset = yOffset;
        Queue<int> symbolQueue = new Queue<int>();

        if (visibleSymbolIndices != null)
        {
            if (reelStrip != null)
            {
                // The result indices are inserted into the strip and the pointer is set from
                // OffsetReelResultIndex, so the fetched rows show the result surrounded by strip
                // symbols.
                reelStrip.InsertSymbols(visibleSymbolIndices.AsEnumerable());
                reelStrip.SetPointerLast(OffsetReelResultIndex);

                for (int i = 0; i < totalVisibleSymbols + 2; ++i)
                    symbolQueue.Enqueue(reelStrip.FetchNext());
            }
            else
            {
                // Without a strip, -1 marks a padding row that gets a fake symbol. Reversing the
                // indices puts the first index on the top visible row, because controller 0 sits
                // at y = 0, the bottom.
                symbolQueue.Enqueue(-1);
                foreach (int i in visibleSymbolIndices.AsEnumerable().Reverse())
                    symbolQueue.Enqueue(i);
                symbolQueue.Enqueue(-1);
            }
        }
        else
        {
            for (int i = 0; i < totalVisibleSymbols + 2; ++i)
                symbolQueue.Enqueue(-1);
        }

        this.symbolControllers = new MegaLuckySlotSymbolController[this.totalVisibleSymbols + 2]; //Account for additional rows
        for (int i = 0; i < totalVisibleSymbols + 2; ++i) //Account for additional rows
        {
            // Create Symbol
            GameObject symbolIcon = this.parentSubView.InstantiateAndAnchorPrefab(symbolPrefab, NinePointAnchor.Location.MiddleCenter);
            if (symbolIcon != null)
            {
                // Position
                symbolIcon.transform.parent = this.transform;
                symbolIcon.transform.localPosition = new Vector3(0, i * this.symbolHeight, 0);
                symbolIcon.transform.localScale = Vector3.one;
                symbolIcon.name = "symbol-" + (totalVisibleSymbols + 2 - i);
                // Store Controller
                this.symbolControllers[i] = symbolIcon.GetComponent<MegaLuckySlotSymbolController>();
                if (this.symbolControllers[i] != null)
                {
                    // Initialize          
                    this.symbolControllers[i].Initialize(indexedSymbols, this.totalVisibleSymbols, 256, 300);
                    // For 3 visible symbols the queue holds 5 entries. The second argument after
                    // each dequeue is then 2, 1 and 0 for the visible rows from bottom to top,
                    // while rows 0 and 4 get fake symbols.
                    int symbolIndex = symbolQueue.Dequeue();
                    if (symbolIndex > -1)
                        this.symbolControllers[i].SetSymbol(symbolIndex, symbolQueue.Count - 1 , this.reelIndex);
                    else
                        this.symbolControllers[i].SetFakeSymbol(ref AvailableSpinningSymbols);
                }
                else
                {
                    PSLog.LogWarning("Symbol gameobject didn't have the component SlotSymboldController. Check the prefab!");
                }
            }
        }

        // Next, the reel's y is set to lowerWrapTrigger, lowered by half a symbol when
        // totalVisibleSymbols is even ((n + 1) % 2 is 1), plus YOffset. For example, 4 rows at
        // height 200 give -453 - 100 + YOffset.
        CameraUtils.SetLayerRecursively(this.gameObject, 9);

        // Offset Position Depending on Row Count so the center of the reel is aligned with the center of the area
        this.transform.localPosition = new Vector3(this.transform.localPosition.x, this.lowerWrapTrigger - ((this.totalVisibleSymbols + 1) % 2 * (this.symbolHeight / 2 )) + YOffset
            , this.transform.localPosition.z);
        // SpinReel resets each symbol's local z to this value, which undoes the -50 set for front
        // symbols.
        this.OriginalZPos = this.transform.localPosition.z ;
    }

    public void SetReelStripReadIndexStart(int val)
    {
        this.OffsetReelResultIndex = val;
    }

    /// <summary>
    /// The yOffset argument is not used, so the reel keeps the position set in CreateReel.
    /// </summary>
    public virtual void SkipIntro(float yOffset=0)
    {
        PutSymbolsInFront();
    }

    public void SetSymbolsThatFinishInFrontOfReels(List<string> target)
    {
        this.SymbolsThatFinishInFrontOfReels =target;
    }

    /// <summary>
    /// Waits one frame and then starts a 0.65 s move to the base position plus the extra yOffset.
    /// The move is not awaited, so PutSymbolsInFront runs in the same frame.
    /// </summary>
    public IEnumerator IntroAnimation(float yOffset=0)
    {
        yield return null;
        this.transform.localPositionTo(0.65f,new Vector3(this.transform.localPosition.x, this.lowerWrapTrigger - ((this.totalVisibleSymbols + 1) % 2 * (this.symbolHeight / 2 )) + yOffset + YOffset
            , this.transform.localPosition.z));
        PutSymbolsInFront();
    }

    /// <summary>
    /// Returns the last controller whose yPosition matches, or null if none does.
    /// </summary>
    public GameObject getSymbolByLocation( int yVal )
    {
        GameObject symbol = null;
        foreach( MegaLuckySlotSymbolController sc in this.symbolControllers )
        {
            if( sc.yPosition == yVal )
            {
                symbol = sc.gameObject;
            }
        }
        return symbol;
    }
    /// <summary>
    /// Matches only controllers using a real index, so a fake symbol with the same number is
    /// ignored. The last match wins.
    /// </summary>
    public GameObject getSymbolByIndex(int index)
    {
        GameObject symbol = null;
        foreach (MegaLuckySlotSymbolController sc in this.symbolControllers)
        {
            if (sc.currentSymbolIndex == index && sc.usingRealIndex)
            {
                symbol = sc.gameObject;
            }
        }
        return symbol;
    }
    /// <summary>
    /// A yPosition of -1 is treated as off-screen here, in FinishSpinToVisibleIndices and in
    /// PutSymbolsInFront.
    /// </summary>
    public List<GameObject> getVisibleSymbols()
    {
        List<GameObject> result = new List<GameObject>();
        foreach (MegaLuckySlotSymbolController sc in this.symbolControllers)
        {
            if( sc.yPosition != -1 )
            {
                result.Add( sc.gameObject );
            }
        }
        return result;
    }
    public void PrimeReel()
    {
        // Moves the whole reel up by 85 units over 0.25 s. Nothing here moves it back, and the
        // next spin carries on from the shifted position.
        StartCoroutine(this.animateToDelta(85f, 0.25f)); //Subtle reel reverse jiggle like the real machines for anticipation
    }

    public void Spin()
    {
        this.isSpinning = true;
        StartCoroutine(this.SpinReel(ReelSpeed));
    }

    /// <summary>
    /// If this is called before Spin, it waits until isSpinning turns true. Clearing normalSpinning
    /// lets SpinReel exit at its next loop check, so it no longer moves symbols once the result
    /// spin has started.
    /// </summary>
    public IEnumerator StopSpin(int[] visibleSymbolIndices)
    {
        while (!this.isSpinning)
        {
            yield return null;
        }
        this.normalSpinning = false;
        yield return StartCoroutine(this.FinishSpinToVisibleIndices(visibleSymbolIndices));
    }

    /// <summary>
    /// Reversing the queue makes the last index wrap in first and land lowest. With 3 results the
    /// second argument goes 2, 1, 0, matching the rows CreateReel assigns.
    /// </summary>
    public virtual IEnumerator FinishSpinToVisibleIndices(int[] visibleSymbolIndices)
    {
        // Initialize Spin to Stop
        Queue<int> symbolQueue = new Queue<int>(visibleSymbolIndices.Reverse());
        float dTime = Time.deltaTime;
        SlotSymbolController markerSymbol = null;
        float fudgeDelta = 0;
        // Because of the > 0 test, the first symbol to wrap after the stop gets a fake face. That
        // symbol becomes the padding row below the results.
        int symbolsPassedThreshold = 0;

        // Loop
        while(true)
        {
            dTime = Time.deltaTime;
            dTime = ( dTime > minimumTimestep ) ? minimumTimestep : dTime;

            foreach (MegaLuckySlotSymbolController sc in this.symbolControllers)
            {
                // Continue Spinning
                float newY = sc.transform.localPosition.y - dTime * ReelSpeed;           
                // Example: with reelHeight 1000 and symbolHeight 200, a symbol at -210 jumps to
                // 790.
                if (newY < -symbolHeight)
                {   
                    newY += reelHeight;
                    if (symbolQueue.Count > 0 && symbolsPassedThreshold > 0)
                    {   
                        int symbolIndex = symbolQueue.Dequeue();
                        sc.SetSymbol (symbolIndex, symbolQueue.Count, this.reelIndex);

                        if ( null == markerSymbol )
                        {
                            // The first real result symbol becomes the marker, which sits on the
                            // bottom visible row once the reel stops.
                            markerSymbol = sc;
                        }
                    }
                    else
                    {
                        sc.SetFakeSymbol(ref this.AvailableSpinningSymbols);
                    }    
                    symbolsPassedThreshold++;
                }

                sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, newY, sc.transform.localPosition.z);
            }   

            // quit loop
            if ( null != markerSymbol )
            {
                // Row 0 is padding, so the reel stops when the marker reaches symbolHeight or
                // below. fudgeDelta then moves every symbol up so the marker lands exactly there;
                // a marker at 180 with height 200 moves up 20.
                if (markerSymbol.transform.localPosition.y <= symbolHeight)
                {
                    fudgeDelta = symbolHeight - markerSymbol.transform.localPosition.y;
                    break;
                }
            }

            yield return null;                
        }

        normalSpinning = false;
        yield return StartCoroutine(this.animateToDelta(fudgeDelta, 0.02f));
        // Random.Range with ints excludes the upper bound, so the reel makes 5 to 9 shrinking
        // swings after the first one.
        yield return StartCoroutine(this.Jiggle(15f, UnityEngine.Random.Range(5,10), 0.02f));
        // Uses the same front-symbol test as PutSymbolsInFront.
        foreach (MegaLuckySlotSymbolController sc in this.symbolControllers)
        {
            if( sc.yPosition != -1 )
            {
                foreach (var Symbol in SymbolsThatFinishInFrontOfReels)
                {
                    if (sc.GetActiveSymbol().name == Symbol)
                    {
                        sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, sc.transform.localPosition.y, -50);
                    }
                }
            }
        }
     

        // Cleared only after settling, so anyone polling isSpinning sees the reel already at rest.
        this.isSpinning = false;
        this.anticipationState = AnticipationState.NONE;
    }
	
    /// <summary>
    /// Swings start at delta and then alternate with size delta * amount * 0.1. With delta 15 and
    /// amount 5 the swings are +15, -7.5, +6, -4.5, +3 and -1.5.
    /// </summary>
    protected IEnumerator Jiggle(float delta, int amount, float speed)
    {
        float jiggleStartY = this.symbolControllers[0].transform.localPosition.y;
        yield return StartCoroutine(this.animateToDelta(delta, speed));
        float negative = -1;

        while(amount > 0)
        {
            yield return StartCoroutine(this.animateToDelta(negative * delta * (amount*0.1f), speed));
            negative = -negative;
            amount--;
        }
        // The last swing returns the reel to the height it had before the jiggle.
        yield return StartCoroutine(this.animateToDelta(jiggleStartY - this.symbolControllers[0].transform.localPosition.y, speed));
    }

    /// <summary>
    /// Names must match exactly. Matching visible symbols move to z = -50, and only SpinReel moves
    /// them back.
    /// </summary>
    public virtual void PutSymbolsInFront()
    {
        foreach (MegaLuckySlotSymbolController sc in this.symbolControllers)
        {
            if( sc.yPosition != -1 )
            {
                foreach (var Symbol in SymbolsThatFinishInFrontOfReels)
                {
                    if (sc.GetActiveSymbol().name == Symbol)
                    {
                        sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, sc.transform.localPosition.y, -50);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Example: targetDelta 100 with overshoot 1.2 moves 120 and then -20. Dividing by timeScale
    /// stretches the durations to offset the scaled deltaTime that animateToDelta uses.
    /// </summary>
    protected virtual IEnumerator bounceToStop(float targetDelta, float overshoot, float bounceOutDuration, float bounceBackDuration)
    {
        float overshootDelta = targetDelta * overshoot;
        float returnDelta = targetDelta - overshootDelta;

        yield return StartCoroutine(this.animateToDelta(overshootDelta, bounceOutDuration * (1/Time.timeScale)));
        yield return StartCoroutine(this.animateToDelta(returnDelta, bounceBackDuration * (1/Time.timeScale)));
    }

    //Animates all symbols by targetDelta units over the course of duration seconds
    protected IEnumerator animateToDelta(float targetDelta, float duration)
    {
        // Each symbol stores its own start y, so the move is relative to where each symbol
        // currently is.
        this.setStartY();
        float timeElapsed = 0;
        float dTime = Time.deltaTime;
        // When duration is 0 or less the loop is skipped and the symbols jump straight to the end.
        while(timeElapsed < duration)
        {
            dTime = Time.deltaTime;
            // SmoothStep eases the move in and out. The percent is capped at 1 because timeElapsed
            // can pass duration before the check.
            float percent = (timeElapsed / duration) < 1 ? (timeElapsed / duration) : 1;
            foreach (MegaLuckySlotSymbolController sc in this.symbolControllers)
            {
                sc.transform.localPosition = new Vector3(
                    sc.transform.localPosition.x, 
                    Mathf.SmoothStep(sc.startY, sc.startY + (targetDelta), percent),
                    sc.transform.localPosition.z);
            }
            timeElapsed += dTime;
            yield return null;
        }
        // The last frame in the loop stops short of 100 percent, so this pass places every symbol
        // exactly at startY + targetDelta.
        foreach (MegaLuckySlotSymbolController sc in this.symbolControllers)
        {
            sc.transform.localPosition = new Vector3(
                sc.transform.localPosition.x, 
                sc.startY + (targetDelta),
                sc.transform.localPosition.z);
        }
    }
    private void setStartY()
    {
        foreach (MegaLuckySlotSymbolController sc in this.symbolControllers)
        {
            sc.startY = sc.transform.localPosition.y;
        }
    }

    /// <summary>
    /// isSpinning stays true when this loop ends; FinishSpinToVisibleIndices clears it later.
    /// </summary>
    public virtual IEnumerator SpinReel(float spinSpeed)
    {
        this.normalSpinning = true;
        float dTime = Time.deltaTime;

        foreach (MegaLuckySlotSymbolController sc in this.symbolControllers)
        {
            sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, sc.transform.localPosition.y , this.OriginalZPos);
        }

        if (reelStrip != null)
        {
            // Starting at a random strip position makes each free spin show a different run of
            // strip symbols.
            reelStrip.Reset();
            reelStrip.SetPointerRandom();
        }

        while (this.normalSpinning)
        {
            dTime = Time.deltaTime;
            dTime = ( dTime > minimumTimestep ) ? minimumTimestep : dTime;
            
            foreach (MegaLuckySlotSymbolController sc in this.symbolControllers)
            {
                float newY = sc.transform.localPosition.y - dTime * spinSpeed;           
                if (newY < -symbolHeight)
                {   
                    newY += reelHeight;
                    if (reelStrip != null)
                    {
                        int symbol = reelStrip.FetchNext();
                        // While spinning, symbols come from the strip in order instead of as fake
                        // faces.
                        sc.SetSymbol(symbol, -1, -1, true);
                    }
                    else
                        sc.SetFakeSymbol(ref AvailableSpinningSymbols);
                }
                sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, newY, sc.transform.localPosition.z);
            }   
            yield return null;
        }
    }
}
