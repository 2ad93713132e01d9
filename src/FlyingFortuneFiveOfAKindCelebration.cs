/*
 * Runs the five-of-a-kind celebration for this slot. Play asks the base class's
 * CheckSymbolsFiveOfKind to fill symbolsInFiveOfAKind. When that list is non-empty, it shows the
 * FX prefab with a random sound for 3.5 s, puts each symbol into its FiveOfAKind animation or
 * highlight, plays a second sound for 3 s, returns the symbols to idle, then clears the list and
 * calls the callback. CleanUp runs the base cleanup, performs the same idle reset on whatever is
 * still listed, and stops all four sounds. The list, m_ObjectsToClear and m_soundToStop are shared
 * with the base class.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FlyingFortuneFiveOfAKindCelebration : GarvetraFiveOfAKindCelebration
{
	/// <summary>
	/// Passes everything to the base constructor; wildSymbol defaults to an empty string.
	/// </summary>
	public FlyingFortuneFiveOfAKindCelebration(long[] PLW, int[][] ReelsBySymbolIndex, GameObject fxPrefab, IList<string> validSymbols, IList<string> symbolsAtIndexPosition, SlotReel[] slotReels, string wildSymbol = "") : base(PLW, ReelsBySymbolIndex, fxPrefab, validSymbols, symbolsAtIndexPosition, slotReels, wildSymbol) { }

	public override IEnumerator CleanUp()
	{
		// Base cleanup runs to completion before the symbols are reset here.
		yield return base.CleanUp();

		foreach (GameObject sym in symbolsInFiveOfAKind)
		{
			GameObject symbol = sym;

			// Check if this is a tall dragon
			Transform tallDragon = symbol.transform.parent.Find ("TallDragon(Clone)");
			// A tall dragon is a sibling object under the symbol's parent and counts only when
			// active. Unlike in Play, resetting it here does not skip the reset of the symbol
			// itself.
			if (tallDragon != null && tallDragon.gameObject.activeSelf)
				tallDragon.gameObject.GetComponent<Animator> ().Play ("Idle");

			GameObject activeSymbol = symbol.GetComponent<SlotSymbolController>().GetActiveSymbol();
			
			// This handles one level of nesting. If the active symbol has its own
			// SlotSymbolController, descend once more and keep the intermediate object as the
			// fallback for the highlight lookup.
			if (activeSymbol.GetComponent<SlotSymbolController>() != null)
			{
				symbol = activeSymbol;
				activeSymbol = activeSymbol.GetComponent<SlotSymbolController>().GetActiveSymbol();
			}
			
			Animator activeSymbolAnimator = activeSymbol.GetComponent<Animator>();
			
			// Animator symbols that have a FiveOfAKind state go back to Idle. Otherwise the
			// highlight child is turned off, first on the active symbol, else on the outer symbol.
			if (activeSymbolAnimator != null && activeSymbolAnimator.HasState(0, Animator.StringToHash("FiveOfAKind")))
			{
				activeSymbol.GetComponent<Animator>().Play("Idle");
			}
			else if (activeSymbol.transform.Find("SymbolHighlightEffectCM") != null)
			{
				activeSymbol.transform.Find("SymbolHighlightEffectCM").gameObject.SetActive(false);
			}
			else
			{
				symbol.transform.Find("SymbolHighlightEffectCM").gameObject.SetActive(false);				
			}		
		}
		
		SoundManager.GetInstance().StopSoundEffect("garvetra_FiveKindAnimation1");
		SoundManager.GetInstance().StopSoundEffect("garvetra_FiveKindAnimation2");
		SoundManager.GetInstance().StopSoundEffect("garvetra_FiveKindAnimation3");
		SoundManager.GetInstance().StopSoundEffect("garvetra_FiveKind");
	}

	/// <summary>
	/// The list is rebuilt on each call, so this reflects the current reels rather than a previous
	/// check.
	/// </summary>
	public bool HasFiveOfAKind()
	{
		CheckSymbolsFiveOfKind();

		return (symbolsInFiveOfAKind.Count > 0);
	}

	public override IEnumerator Play(fxCompleteCallback completeCallback)
	{
		CheckSymbolsFiveOfKind();

		if (symbolsInFiveOfAKind.Count > 0)
		{
			var FiveOfAKindFX = ViewManager.GetInstance().GetViewController().GetSubview().InstantiateAndAnchorPrefab(m_fxPrefab, NinePointAnchor.Location.MiddleCenter);
			// The FX stays tracked in m_ObjectsToClear while it is shown, and is removed from it
			// before this method destroys it.
			m_ObjectsToClear.Add(FiveOfAKindFX);

			// The integer Random.Range excludes its maximum, so this picks one of sounds 1 to 3,
			// the same three that CleanUp stops.
			m_soundToStop = "garvetra_FiveKindAnimation" + UnityEngine.Random.Range(1 , 4);
			SoundManager.GetInstance().PlaySoundEffect("main", "audio/" + m_soundToStop);
			
			yield return new WaitForSeconds(3.5f);

			SoundManager.GetInstance().StopLoopingSoundEffect(m_soundToStop);
			
			foreach (GameObject sym in symbolsInFiveOfAKind)
			{
				GameObject symbol = sym;
				
				// Check if this is a tall dragon
				Transform tallDragon = symbol.transform.parent.Find ("TallDragon(Clone)");
				
				// An active tall dragon plays the animation in place of the symbol and skips the
				// symbol branch below.
				if (tallDragon != null && tallDragon.gameObject.activeSelf) 
				{
						tallDragon.gameObject.GetComponent<Animator> ().Play ("FiveOfAKind");
				} 
				else
				{
					GameObject activeSymbol = symbol.GetComponent<SlotSymbolController>().GetActiveSymbol();
					
					if (activeSymbol.GetComponent<SlotSymbolController>() != null)
					{
						symbol = activeSymbol;
						activeSymbol = activeSymbol.GetComponent<SlotSymbolController>().GetActiveSymbol();
					}
					
					Animator activeSymbolAnimator = activeSymbol.GetComponent<Animator>();
					
					if (activeSymbolAnimator != null && activeSymbolAnimator.HasState(0, Animator.StringToHash("FiveOfAKind")))
					{
						activeSymbol.GetComponent<Animator>().Play("FiveOfAKind");
					}
					else if (activeSymbol.transform.Find("SymbolHighlightEffectCM") != null)
					{
						activeSymbol.transform.Find("SymbolHighlightEffectCM").gameObject.SetActive(true);
					}
					else
					{
						symbol.transform.Find("SymbolHighlightEffectCM").gameObject.SetActive(true);				
					}
				}				
			}

			m_ObjectsToClear.Remove(FiveOfAKindFX);
			Object.Destroy (FiveOfAKindFX);			

			// m_soundToStop is updated so the stop call after the wait targets this second sound.
			m_soundToStop = "garvetra_FiveKind";
			SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_FiveKind);
			yield return new WaitForSeconds(3.0f);

			SoundManager.GetInstance().StopLoopingSoundEffect(m_soundToStop);
			
			foreach (GameObject sym in symbolsInFiveOfAKind)
			{
				GameObject symbol = sym;
				
				// Check if this is a tall dragon
				Transform tallDragon = symbol.transform.parent.Find ("TallDragon(Clone)");
				if (tallDragon != null && tallDragon.gameObject.activeSelf)
					tallDragon.gameObject.GetComponent<Animator> ().Play ("Idle");

				GameObject activeSymbol = symbol.GetComponent<SlotSymbolController>().GetActiveSymbol();
				
				if (activeSymbol.GetComponent<SlotSymbolController>() != null)
				{
					symbol = activeSymbol;
					activeSymbol = activeSymbol.GetComponent<SlotSymbolController>().GetActiveSymbol();
				}
				
				Animator activeSymbolAnimator = activeSymbol.GetComponent<Animator>();
				
				if (activeSymbolAnimator != null && activeSymbolAnimator.HasState(0, Animator.StringToHash("FiveOfAKind")))
				{
					activeSymbol.GetComponent<Animator>().Play("Idle");
				}
				else if (activeSymbol.transform.Find("SymbolHighlightEffectCM") != null)
				{
					activeSymbol.transform.Find("SymbolHighlightEffectCM").gameObject.SetActive(false);
				}
				else
				{
					symbol.transform.Find("SymbolHighlightEffectCM").gameObject.SetActive(false);				
				}
			}
		}
		// Even when no symbols match, one frame is yielded, the list is cleared and the callback
		// still runs.
		yield return null;
		
		symbolsInFiveOfAKind.Clear();

		completeCallback(this);
	}
}
