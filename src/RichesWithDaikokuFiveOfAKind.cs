/*
 * Plays the five-of-a-kind celebration once the base class has found the winning symbols. It shows
 * an effect prefab and plays one of three random sounds. It then lights each winning symbol's
 * highlight during a second sound and turns those symbol highlights off afterwards. The
 * found-symbol list is cleared and the completion callback runs on every call, even when no
 * symbols qualify, so the next call starts empty.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RichesWithDaikokuFiveOfAKind : GarvetraFiveOfAKindCelebration
{
	
	
	public RichesWithDaikokuFiveOfAKind(
		long[] PLW, 
		int[][] ReelsBySymbolIndex, 
		GameObject fxPrefab, 
		IList<string> validSymbols, 
		IList<string> symbolsAtIndexPosition, 
		SlotReel[] slotReels, 
		string WILDCARD
	) :	base(PLW, ReelsBySymbolIndex, fxPrefab, validSymbols, symbolsAtIndexPosition, slotReels, WILDCARD) {

		// The constructor stores its arguments in the m_ fields that Play reads, after passing the
		// same values to the base constructor.
		m_PLW = PLW;
		m_ReelsBySymbolIndex = ReelsBySymbolIndex;
		m_fxPrefab = fxPrefab;
		m_validSymbols = validSymbols;
		m_symbolsAtIndexPosition = symbolsAtIndexPosition;
		m_slotReels = slotReels;
		m_wildSymbol = WILDCARD;
	}
	public override IEnumerator Play (fxCompleteCallback completeCallback)
	{
		CheckSymbolsFiveOfKind ();
		if (symbolsInFiveOfAKind.Count > 0) {
			
			GameObject FiveOfAKindFX = ViewManager.GetInstance ().GetViewController ().GetSubview ().InstantiateAndAnchorPrefab (m_fxPrefab, NinePointAnchor.Location.MiddleCenter);
			
			m_ObjectsToClear.Add (FiveOfAKindFX);

			// Random.Range with int arguments excludes the upper bound, so the suffix is 1, 2 or
			// 3.
			m_soundToStop = "garvetra_FiveKindAnimation" + UnityEngine.Random.Range (1, 4);

			SoundManager.GetInstance ().PlaySoundEffect ("main", "audio/" + m_soundToStop, 0.5f);

			
			yield return new WaitForSeconds (4.7f);

			SoundManager.GetInstance().StopLoopingSoundEffect(m_soundToStop);
            
            foreach (GameObject sym in symbolsInFiveOfAKind) {
                // A symbol under an active full-reel symbol whose MAN child is active gets the
                // full-reel highlight instead of its own. That highlight is not switched off
                // below; Spin in the spin controller clears it on the next spin.
                if (sym.transform.parent.Find("FullReelSymbol(Clone)") &&
                    sym.transform.parent.Find("FullReelSymbol(Clone)/SymbolHighlightEffectCM") &&
                    sym.transform.parent.Find("FullReelSymbol(Clone)").gameObject.activeSelf &&
                    sym.transform.parent.Find("FullReelSymbol(Clone)/MAN").gameObject.activeSelf) {
                    sym.transform.parent.Find("FullReelSymbol(Clone)/SymbolHighlightEffectCM").gameObject.SetActive(true);
                } else {
                    sym.transform.Find("SymbolHighlightEffectCM").gameObject.SetActive(true);
                }
            }
            
            m_soundToStop = "garvetra_FiveKind";
            SoundManager.GetInstance ().PlaySoundEffect ("main", SoundList.garvetra_FiveKind, 0.5f);
			
			yield return new WaitForSeconds (2.34f);

			SoundManager.GetInstance().StopLoopingSoundEffect(m_soundToStop);
            
            foreach (GameObject sym in symbolsInFiveOfAKind) {
                sym.transform.Find("SymbolHighlightEffectCM").gameObject.SetActive(false);
            }
		
		}
		symbolsInFiveOfAKind.Clear ();
		completeCallback(this);
	}
}
