/*
 * Reel variant that shows or hides its full-reel animation object. On every call, whether showing
 * or hiding, it plays "SunCombine" on the Animator found under MAN/SymbolTransition.
 */
using UnityEngine;

public class RichesDaikokuProgressiveSlotReel : SlotReel
{
    public virtual void SetSecondarySunReelAnimationActive(bool isActive)
    {
        FullReelAnimationGO.SetActive(isActive);
		FullReelAnimationGO.transform.Find("MAN").Find("SymbolTransition").GetComponent<Animator>().Play("SunCombine");
    }
}
