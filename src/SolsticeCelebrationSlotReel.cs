/*
 * Adds two reel animation triggers that switch the full-reel animation object on or off and then
 * play a named Animator state on a child found by path.
 */
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SolsticeCelebrationSlotsModels;
using UnityEngine;

public class SolsticeCelebrationSlotReel : SlotReel
{
    public SolsticeCelebrationSlotReel()
        : base()
    {
    }

    public virtual void SetSecondarySunReelAnimationActive(bool isActive)
    {
        FullReelAnimationGO.SetActive(isActive);
        // The clip is played even when isActive is false, and Transform.Find returns null if SUN
        // or SymbolTransition is missing, which throws here.
        FullReelAnimationGO.transform.Find("SUN").Find("SymbolTransition").GetComponent<Animator>().Play("SunCombine");
    }

    public virtual void SetBonusReelAnimationActive(bool isActive)
    {
        FullReelAnimationGO.SetActive(isActive);
        FullReelAnimationGO.transform.Find("WOMAN").Find("SymbolTransition").GetComponent<Animator>().StopPlayback();
        FullReelAnimationGO.transform.Find("WOMAN").Find("SymbolTransition").GetComponent<Animator>().Stop();
        FullReelAnimationGO.transform.Find("WOMAN").Find("SymbolTransition").GetComponent<Animator>().Play("Animation");
    }
}
