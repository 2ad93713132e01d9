/*
 * Reel view for this game that switches its full-reel animation object on or off, then plays
 * "SunCombine" on a nested Animator, even when deactivating.
 */
using UnityEngine;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.RichesWithDaikokuSlotsModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;

public class RichesWithDaikokuSlotReel : SlotReel
{
    public virtual void SetSecondarySunReelAnimationActive(bool isActive)
    {
        FullReelAnimationGO.SetActive(isActive);
        FullReelAnimationGO.transform.Find("MAN")
                            .Find("SymbolTransition").GetComponent<Animator>().Play("SunCombine");
    }
}
