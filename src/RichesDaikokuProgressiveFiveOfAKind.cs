/*
 * Plays a five-of-a-kind celebration as a coroutine. The base class's CheckSymbolsFiveOfKind fills
 * symbolsInFiveOfAKind. When that list is not empty, an effect prefab is anchored at the middle
 * center and a randomly chosen sound plays for 4.7 seconds. Then the highlight effects on the
 * matching symbols are turned on, a second sound plays for 2.34 seconds, and those highlights are
 * turned off again. On every path the list is cleared and the completion callback is invoked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RichesDaikokuProgressiveFiveOfAKind : GarvetraFiveOfAKindCelebration
{
    /// <summary>
    /// Hands every argument to the base constructor and also copies them into the m_ fields; Play
    /// reads m_fxPrefab from these fields.
    /// </summary>
    public RichesDaikokuProgressiveFiveOfAKind(long[] PLW, int[][] ReelsBySymbolIndex, GameObject fxPrefab, IList<string> validSymbols, IList<string> symbolsAtIndexPosition, SlotReel[] slotReels,
       string WILDCARD) : base(PLW, ReelsBySymbolIndex, fxPrefab, validSymbols, symbolsAtIndexPosition, slotReels, WILDCARD)
    {
        m_PLW = PLW;
        m_ReelsBySymbolIndex = ReelsBySymbolIndex;
        m_fxPrefab = fxPrefab;
        m_validSymbols = validSymbols;
        m_symbolsAtIndexPosition = symbolsAtIndexPosition;
        m_slotReels = slotReels;
        m_wildSymbol = WILDCARD;
    }

    public override IEnumerator Play(fxCompleteCallback completeCallback)
    {
        CheckSymbolsFiveOfKind();
        if (symbolsInFiveOfAKind.Count > 0)
        {
            GameObject FiveOfAKindFX = ViewManager.GetInstance().GetViewController().GetSubview().InstantiateAndAnchorPrefab( m_fxPrefab, NinePointAnchor.Location.MiddleCenter);
            m_ObjectsToClear.Add(FiveOfAKindFX);
            // UnityEngine.Random.Range with int arguments excludes the upper bound, so the suffix
            // is 1, 2 or 3.
            m_soundToStop = "garvetra_FiveKindAnimation" + UnityEngine.Random.Range(1, 4);
            SoundManager.GetInstance().PlaySoundEffect( "main", "audio/" + m_soundToStop, 0.5f, 0f, false, true, null, null);

            yield return new WaitForSeconds(4.7f);

            SoundManager.GetInstance().StopLoopingSoundEffect(m_soundToStop);

            //Check to see if this is quickfire and turn on highlights.
            foreach (GameObject sym in symbolsInFiveOfAKind)
            {
                // The full-reel version of the highlight is used only when a sibling
                // FullReelSymbol(Clone) exists, has a SymbolHighlightEffectCM child, and both it
                // and its MAN child are active; otherwise the symbol's own highlight child is
                // switched on.
                if (sym.transform.parent.Find("FullReelSymbol(Clone)") && sym.transform.parent.Find("FullReelSymbol(Clone)/SymbolHighlightEffectCM") && sym.transform.parent.Find("FullReelSymbol(Clone)").gameObject.activeSelf && sym.transform.parent.Find("FullReelSymbol(Clone)/MAN").gameObject.activeSelf)
                {
                    sym.transform.parent.Find("FullReelSymbol(Clone)/SymbolHighlightEffectCM").gameObject.SetActive(true);
                }
                else
                {
                    sym.transform.Find("SymbolHighlightEffectCM").gameObject.SetActive(true);
                }
            }

            m_soundToStop = "garvetra_FiveKind";
            SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_FiveKind, 0.5f, 0f, false, true, null, null);
            yield return new WaitForSeconds(2.34f);

            SoundManager.GetInstance().StopLoopingSoundEffect(m_soundToStop);

            foreach (GameObject sym in symbolsInFiveOfAKind)
            {
                // Only the symbol's own highlight is switched off here; a full-reel highlight
                // turned on above stays on until the spin controller's Spin switches it off.
                sym.transform.Find("SymbolHighlightEffectCM").gameObject.SetActive(false);
            }
        }

        // Clearing the list means the next Play starts from a fresh check, and the callback runs
        // even when no match was found.
        symbolsInFiveOfAKind.Clear();
        completeCallback.Invoke(this);

    }
}
