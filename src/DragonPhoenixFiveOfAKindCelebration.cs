/*
 * Plays a five-of-a-kind celebration over the stopped reels. Play first finds the symbols that
 * appear on every reel, where a wild also counts. It then shows a centered effect with a random
 * sound, highlights the matching reel symbols with a second sound, turns them off and calls the
 * callback. CleanUp removes the effect objects and stops whichever sound was started last.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;

public class DragonPhoenixFiveOfAKindCelebration : IManagedFx
{
	public string Group { get; set; }
	public FxCoroutainer Coroutainer { get; set; }


	protected int[][] m_reelsBySymbolIndex;
	protected List<GameObject> m_ObjectsToClear = new List<GameObject>();
	protected IList<string> m_validSymbols;
	protected IList<string> m_symbolsAtIndexPosition;
	protected SlotReel[] m_slotReels;
	protected GameObject m_fxPrefab;
	protected List<string> m_wildSymbol; 
	protected List<GameObject> symbolsInFiveOfAKind = new List<GameObject>();
	/// <summary>
	/// Name of the sound started last, so CleanUp can stop it.
	/// </summary>
	protected string m_soundToStop;

	public DragonPhoenixFiveOfAKindCelebration(int[][] reelsBySymbolIndex, GameObject fxPrefab, IList<string> validSymbols, IList<string> symbolsAtIndexPosition, SlotReel[] slotReels, List<string> wildSymbol = null)
	{
		m_reelsBySymbolIndex = reelsBySymbolIndex;
		m_fxPrefab = fxPrefab;
		m_validSymbols = validSymbols;
		m_symbolsAtIndexPosition = symbolsAtIndexPosition;
		m_slotReels = slotReels;
		m_wildSymbol = wildSymbol;
	}

	public IEnumerator CleanUp()
	{
		yield return null;
		
		foreach(GameObject sym in symbolsInFiveOfAKind)
		{
			sym.transform.Find("SymbolHighlightEffectCM").gameObject.SetActive(false);
		}
		
		foreach(GameObject obj in m_ObjectsToClear)
		{
			UnityEngine.Object.Destroy(obj);
		}
		SoundManager.GetInstance().StopLoopingSoundEffect(m_soundToStop);

	}

	protected virtual void CheckSymbolsFiveOfKind()
	{	
		symbolsInFiveOfAKind.Clear();
		List<GameObject> symbolsInFiveOfAKindResult = new List<GameObject>();
		// A null wild list becomes empty, so no symbol counts as wild.
		if(m_wildSymbol == null)
		{
			m_wildSymbol = new List<string>();
		}

		Func<int, bool> isSymbolWild = i => m_wildSymbol.Contains(m_symbolsAtIndexPosition[i]);
		Func<int, int, bool> IsSameSymbolOrWildSymbol = (previous, target) => previous == target || isSymbolWild(target);

		// Example: symbols [A, B, W], wild [W], reels [[0,1],[2,1],[0,0]]. A (0) sits on reel 0, a
		// wild stands in on reel 1 and A is on reel 2, so A qualifies. B (1) is missing from reel
		// 2, so it does not. A name absent from the list maps to -1 and matches only wilds. If
		// every reel shows a wild, every valid symbol qualifies.
		var common = m_validSymbols.Select(x => m_symbolsAtIndexPosition.IndexOf(x))
									.Where(x => m_reelsBySymbolIndex.All( col => col.Any(sym => IsSameSymbolOrWildSymbol(x, sym))))
									.ToList();


		if(common.Count != 0)
		{
			for(int ii = 0; ii < m_reelsBySymbolIndex.Length; ii++)
			{
				for(int jj = 0; jj < m_reelsBySymbolIndex[ii].Length; jj++)
				{
					// Marks every cell that holds a winning index or a wild. In the example these
					// are (0,0), (1,0), (2,0) and (2,1).
					if(common.Contains(m_reelsBySymbolIndex[ii][jj]) || isSymbolWild(m_reelsBySymbolIndex[ii][jj]))
					{
						symbolsInFiveOfAKindResult.Add(m_slotReels[ii].getSymbolByLocation(jj));
					}
				}
			}
		}
		
		if(symbolsInFiveOfAKindResult.Count > 0)		
		{
			symbolsInFiveOfAKind.AddRange(symbolsInFiveOfAKindResult);
		}
	}
	
	
	public IEnumerator Play(fxCompleteCallback completeCallback)
	{
		CheckSymbolsFiveOfKind();
		yield return new WaitForEndOfFrame();
		
		if(symbolsInFiveOfAKind.Count > 0)
		{
			GameObject FiveOfAKindFX = ViewManager.GetInstance().GetViewController().GetSubview().InstantiateAndAnchorPrefab(m_fxPrefab, NinePointAnchor.Location.MiddleCenter);
			m_ObjectsToClear.Add(FiveOfAKindFX);	

			// Random.Range with int bounds excludes the maximum, so one of three numbered sounds
			// is picked.
			m_soundToStop = "garvetra_FiveKindAnimation" + UnityEngine.Random.Range(1, 4);
			SoundManager.GetInstance().PlaySoundEffect("main", "audio/" + m_soundToStop, 0.65f, 0f, false, true, null, null);
			
			yield return new WaitForSeconds(4.7f);

			SoundManager.GetInstance().StopLoopingSoundEffect(m_soundToStop);

			foreach(GameObject sym in symbolsInFiveOfAKind)
			{
				sym.transform.Find("SymbolHighlightEffectCM").gameObject.SetActive(true);
			}

			m_soundToStop = "garvetra_FiveKind";
			SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_FiveKind, 0.5f, 0f, false, true, null, null );

			yield return new WaitForSeconds(2.34f);

			SoundManager.GetInstance().StopLoopingSoundEffect(m_soundToStop);
			
			foreach(GameObject sym in symbolsInFiveOfAKind)
			{
				sym.transform.Find("SymbolHighlightEffectCM").gameObject.SetActive(false);
			}

		}
		// Clears the list and calls back whether or not a celebration played.
		symbolsInFiveOfAKind.Clear();
		completeCallback(this);
	}
}
