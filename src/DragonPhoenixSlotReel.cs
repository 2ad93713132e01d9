/*
 * Drives a reel's spinning and landing presentation. SpinReel is a coroutine that moves each
 * symbol down every frame and wraps it back to the top with a new symbol. PutSymbolsInFront plays
 * the Landing animation on symbols named in SymbolsThatFinishInFrontOfReels.
 */
using System.Collections;
using UnityEngine;

public class DragonPhoenixSlotReel : SlotReel {
    public DragonPhoenixSlotReel() { }

    public override IEnumerator SpinReel(float spinSpeed) {
        normalSpinning = true;
        foreach (SlotSymbolController sc in symbolControllers) {
            sc.GetActiveSymbol().layer = 9;
            foreach (Transform child in sc.GetActiveSymbol().GetComponentsInChildren<Transform>(true)) {
                child.gameObject.layer = 9;
            }
            // At the start of each spin, every active symbol and its children, including inactive
            // ones, go back to layer 9 and to OriginalZPos, which undoes what PutSymbolsInFront
            // set.
            sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, sc.transform.localPosition.y, OriginalZPos);
        }
        // Restarting the strip at a random pointer gives FetchNext a new sequence; without a
        // strip, SetFakeSymbol with AvailableSpinningSymbols is used.
        if (reelStrip != null) {
            reelStrip.Reset();
            reelStrip.SetPointerRandom();
        }
        // The loop yields once per frame and ends only when normalSpinning reads false.
        while (normalSpinning) {
            foreach (SlotSymbolController sc in symbolControllers) {
                float newY = sc.transform.localPosition.y - (slotReelClampedDeltaTime * spinSpeed);
                // With symbolHeight 100, reelHeight 500 and a step of 20, y -90 becomes -110,
                // which wraps to 390 and gets the next symbol.
                if (newY < -symbolHeight) {
                    newY += reelHeight;
                    if (reelStrip != null) {
                        int symbol = reelStrip.FetchNext();
                        sc.SetSymbol(symbol, -1, -1, true, 0f);
                    } else {
                        sc.SetFakeSymbol(ref AvailableSpinningSymbols, false, 0f);
                    }
                }
                sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, newY, sc.transform.localPosition.z);
            }

            yield return null;
        }
    }

    public override void PutSymbolsInFront() {
        foreach (SlotSymbolController sc in symbolControllers) {
            // A symbol whose yPosition is not -1 and whose active symbol name is listed moves with
            // all its children to layer 15, plays Landing and moves to z -50.
            if (sc.yPosition != -1) {
                foreach (string SYMBOL_NAME in SymbolsThatFinishInFrontOfReels) {
                    if (sc.GetActiveSymbol().name == SYMBOL_NAME) {
                        sc.GetActiveSymbol().layer = 15;
                        sc.GetActiveSymbol().GetComponent<Animator>().Play("Landing");
                        foreach (Transform child in sc.GetActiveSymbol().GetComponentsInChildren<Transform>(true)) {
                            child.gameObject.layer = 15;
                        }
                        sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, sc.transform.localPosition.y, -50);
                    }
                }
            } else {
                // For yPosition -1, both branches act the same way: they play Landing and restore
                // OriginalZPos without changing the layer.
                if (sc.yPosition > totalVisibleSymbols - 1) {
                    foreach (string SYMBOL_NAME in SymbolsThatFinishInFrontOfReels) {
                        if (sc.GetActiveSymbol().name == SYMBOL_NAME) {
                            sc.GetActiveSymbol().GetComponent<Animator>().Play("Landing");
                            sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, sc.transform.localPosition.y, OriginalZPos);
                        }
                    }
                } else {
                    foreach (string SYMBOL_NAME in SymbolsThatFinishInFrontOfReels) {
                        if (sc.GetActiveSymbol().name == SYMBOL_NAME) {
                            sc.GetActiveSymbol().GetComponent<Animator>().Play("Landing");
                            sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, sc.transform.localPosition.y, OriginalZPos);
                        }
                    }
                }
            }
        }
    }
}
