/*
 * A slot reel that scrolls its symbol controllers down and wraps each one to the top after it
 * drops below the reel. On each wrap the controller is refilled from the reel strip, from fake
 * symbols, or from the queued result symbols. SpinReel loops until FinishSpinToVisibleIndices
 * clears normalSpinning. That method then eases the reel onto its result in two tweens and moves
 * chosen symbols forward in depth. An optional frame loaded by CreateFrame has idle and copy-paste
 * effects in normal and free-spin styles. ShowFrame, HideFrame and ToggleFreeFrame set shared
 * state, and UpdateFrame turns on the one effect that matches it, or none.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WildAztecSlotReel : SlotReel
{
    /// <summary>
    /// Selects which frame effect shows. Any value but None also turns on depth sorting of symbols
    /// while spinning.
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
    private GameObject freeIdle;
    private GameObject freeCopyPaste;

    /// <summary>
    /// Together with useFreeFrame, this picks the effect that UpdateFrame activates.
    /// </summary>
    private Frame currentFrame;
    private bool useFreeFrame;

    public override void PutSymbolsInFront()
    {
        foreach (var controller in this.symbolControllers)
        {
            // Controllers at yPosition -1 keep their depth.
            if (controller.yPosition == -1)
                continue;

            foreach (var sym in this.SymbolsThatFinishInFrontOfReels)
            {
                if (controller.GetActiveSymbol().name == sym)
                {
                    // z becomes -60 minus yPosition; for example, yPosition 2 gives -62, so higher
                    // yPosition means more negative z.
                    controller.transform.localPosition = new Vector3(controller.transform.localPosition.x, 
                                                                     controller.transform.localPosition.y,
                                                                     -60 + controller.yPosition * -1);
                }
            }
        }
   }

    public override IEnumerator SpinReel(float spinSpeed)
    {
        this.normalSpinning = true;

        foreach (var sc in this.symbolControllers)
        {
            // Resets depth to OriginalZPos, undoing any PutSymbolsInFront or frame sorting left
            // from the previous spin.
            sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, sc.transform.localPosition.y, OriginalZPos);
        }

        if (this.reelStrip != null)
        {
            this.reelStrip.Reset();
            this.reelStrip.SetPointerRandom();
        }

        while (normalSpinning)
        {
            foreach (var sc in this.symbolControllers)
            {
                float newY = sc.transform.localPosition.y - this.slotReelClampedDeltaTime * spinSpeed;

                // A symbol fully below -symbolHeight jumps up by reelHeight and receives a new
                // symbol.
                if (newY < -this.symbolHeight)
                {
                    newY += this.reelHeight;

                    if (this.reelStrip != null)
                    {
                        int symbol = this.reelStrip.FetchNext();
                        sc.SetSymbol(symbol, -1, -1, true);
                    }
                    else
                    {
                        sc.SetFakeSymbol(ref this.AvailableSpinningSymbols);
                    }
                }

                float newZ = sc.transform.localPosition.z;
                sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, newY, newZ);
            }

            if (currentFrame != Frame.None)
            {
                // Sorting uses y truncated to int. The topmost symbol gets z -20, the next -21,
                // and so on downward.
                var ySortedSymbols = this.symbolControllers.OrderByDescending(e => (int)e.transform.localPosition.y);
                var pos = 0;

                foreach (var symbol in ySortedSymbols)
                {
                    symbol.transform.localPosition = new Vector3(symbol.transform.localPosition.x, 
                                                                 symbol.transform.localPosition.y,
                                                                 -20 + -pos);
                    pos++;
                }
            }

            yield return null;
        }
    }

    public override IEnumerator FinishSpinToVisibleIndices(int[] visibleSymbolIndices, Action<int, System.Collections.Generic.List<int>, float> ReelStop)
    {
        // The first controller to wrap ends up lowest, so reversing places the last entry at the
        // bottom and the first at the top.
        var symbolQueue = new Queue<int>(visibleSymbolIndices.Reverse());
        SlotSymbolController markerSymbol = null;
        var fudgeDelta = 0f;
        // Since magicNumber is ReelSpeed / 0.1, fudgeDuration1 works out to 0.1 and fudgeDuration2
        // to 0.2 for any nonzero ReelSpeed.
        var magicNumber = this.ReelSpeed / 0.1f;
        var fudgeDuration1 = this.ReelSpeed / magicNumber;
        var fudgeDuration2 = 2f * (this.ReelSpeed / magicNumber);
        // Result symbols are placed only after at least one wrap, so the first wrapping controller
        // still takes a strip or fake symbol.
        int symbolsPassedThreshold = 0;

        while (true)
        {
            foreach (var sc in this.symbolControllers)
            {
                float newY = sc.transform.localPosition.y - this.slotReelClampedDeltaTime * this.ReelSpeed;

                if (newY < -this.symbolHeight)
                {
                    newY += this.reelHeight;

                    if (symbolQueue.Count > 0 && symbolsPassedThreshold > 0)
                    {
                        int symbolIndex = symbolQueue.Dequeue();

                        // The second argument is the count left after dequeuing; with 3 visible
                        // symbols, they receive 2, 1, then 0.
                        sc.SetSymbol(symbolIndex, symbolQueue.Count, this.reelIndex, false);

                        // The first result symbol becomes the marker, and ReelStop is called just
                        // once, with a time estimated from the marker's distance at ReelSpeed.
                        if (null == markerSymbol)
                        {
                            markerSymbol = sc;
                            ReelStop(this.reelIndex, visibleSymbolIndices.ToList(), determineTimeTilSymbolStop(Mathf.Abs(newY - this.symbolHeight), this.ReelSpeed));
                        }
                    }
                    else if (this.reelStrip != null)
                    {
                        int symbol = this.reelStrip.FetchNext();
                        sc.SetSymbol(symbol, -1, -1, true);
                    }
                    else
                    {
                        sc.SetFakeSymbol(ref this.AvailableSpinningSymbols);
                    }

                    symbolsPassedThreshold++;
                }

                sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, newY, sc.transform.localPosition.z);
            }
            
            // Scrolling stops once the marker reaches symbolHeight. fudgeDelta is how far it has
            // gone past that point.
            if (null != markerSymbol && markerSymbol.transform.localPosition.y <= this.symbolHeight)
            {
                fudgeDelta = (this.symbolHeight - markerSymbol.transform.localPosition.y);
                break;
            }

            yield return null;
        }

        // Clearing this ends the SpinReel loop at its next check.
        this.normalSpinning = false;

        // The two tween deltas sum to fudgeDelta. For example, a marker at 90 with symbolHeight
        // 100 gives fudgeDelta 10, then gotoPos -40, then 50.
        float gotoPos = this.symbolHeight / 2 - markerSymbol.transform.localPosition.y;
        yield return StartCoroutine(animateToDelta(gotoPos, fudgeDuration1));

        if (currentFrame != Frame.None)
        {
            foreach (var sc in this.symbolControllers)
            {
                // While a frame shows, filler symbols at yPosition -1 are set to z -20 between the
                // two tweens.
                if (sc.yPosition == -1)
                    sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, sc.transform.localPosition.y, -20);
            }
        }

        yield return StartCoroutine(animateToDelta(fudgeDelta - gotoPos, fudgeDuration2));

        this.PutSymbolsInFront();
        this.isSpinning = false;
        this.anticipationState = AnticipationState.NONE;
    }

    public IEnumerator CreateFrame(string bundle, string path, Vector3 offset)
    {
        // Frame fields stay null until this callback runs, so ShowFrame, HideFrame and
        // ToggleFreeFrame need CreateFrame to have finished. The trailing HideFrame starts the
        // frame hidden.
        yield return AssetBundleManager.GetAssetFromBundle<GameObject>(bundle, path, (prefab) =>
        {
            this.frame = GameObject.Instantiate(prefab) as GameObject;
            this.frame.transform.parent = transform;
            this.frame.transform.localPosition = offset;
            this.frame.transform.localScale = Vector3.one;

            this.normalIdle = frame.transform.Find("FrameEffects/NormalModeIdle").gameObject;
            this.normalCopyPaste = frame.transform.Find("FrameEffects/NormalModeCopyPaste").gameObject;
            this.freeIdle = frame.transform.Find("FrameEffects/FreeSpinModeIdle").gameObject;
            this.freeCopyPaste = frame.transform.Find("FrameEffects/FreeSpinModeCopyPaste").gameObject;

            CameraUtils.SetLayerRecursively(this.frame, this.gameObject.layer);

            HideFrame();
        });
    }

    public void SetAvailableSpinningSymbols(string[] AvailableSpinningSymbols)
    {
        this.AvailableSpinningSymbols = AvailableSpinningSymbols;
    }

    public void ShowFrame(Frame f)
    {
        this.frame.SetActive(true);

        this.currentFrame = f;
        UpdateFrame();
    }

    public void HideFrame()
    {
        this.frame.SetActive(false);

        this.currentFrame = Frame.None;
        UpdateFrame();
    }

    // Note: Have to do this because free + copy/paste are not mutually exclusive anymore
    public void ToggleFreeFrame(bool useFreeFrame)
    {
        this.useFreeFrame = useFreeFrame;
        UpdateFrame();
    }

    private void UpdateFrame()
    {
        // When currentFrame is None, all four effects are off; otherwise exactly one is on.
        this.normalIdle.SetActive(currentFrame == Frame.Idle && !useFreeFrame);
        this.normalCopyPaste.SetActive(currentFrame == Frame.CopyPaste && !useFreeFrame);
        this.freeIdle.SetActive(currentFrame == Frame.Idle && useFreeFrame);
        this.freeCopyPaste.SetActive(currentFrame == Frame.CopyPaste && useFreeFrame);
    }
}
