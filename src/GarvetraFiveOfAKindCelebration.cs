/*
 * Finds win lines whose symbols match on every reel, with a wild able to stand in, and celebrates
 * them with a centered effect, two timed sounds and per-symbol highlight effects. Play runs
 * CheckSymbolsFiveOfKind to fill symbolsInFiveOfAKind, then plays the effect and toggles
 * highlights. It ends by clearing the list and invoking the callback, even when nothing matched.
 * CleanUp turns highlights off, destroys the spawned effect and stops whichever sound
 * m_soundToStop names.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GarvetraFiveOfAKindCelebration : IManagedFx {
	/// <summary>
	/// Read in steps of three; only each first element, a payline id, is used here.
	/// </summary>
	protected long[] m_PLW;
	/// <summary>
	/// Indexed [reel][row] to give a symbol index, which m_symbolsAtIndexPosition turns into a
	/// symbol name.
	/// </summary>
	protected int[][] m_ReelsBySymbolIndex;
	protected GameObject m_fxPrefab;
	protected List<GameObject> m_ObjectsToClear = new List<GameObject>();
	protected IList<string> m_validSymbols;
	protected IList<string> m_symbolsAtIndexPosition;
	protected SlotReel[] m_slotReels;
	protected List<GameObject> symbolsInFiveOfAKind = new List<GameObject>();
	protected string m_wildSymbol;
	protected string m_soundToStop;

	public GarvetraFiveOfAKindCelebration(long[] PLW, int[][] ReelsBySymbolIndex, GameObject fxPrefab, IList<string> validSymbols, IList<string> symbolsAtIndexPosition, SlotReel[] slotReels, string wildSymbol=""){ 
		m_PLW = PLW;
		m_ReelsBySymbolIndex = ReelsBySymbolIndex;
		m_fxPrefab = fxPrefab;
		m_validSymbols = validSymbols;
		m_symbolsAtIndexPosition = symbolsAtIndexPosition;
		m_slotReels = slotReels;
		m_wildSymbol = wildSymbol;
	}

	//=====================
	// IManagedFX Interface
	//=====================
	public string Group { get; set; }
	public FxCoroutainer Coroutainer { get; set; }

	public virtual IEnumerator CleanUp()
	{
		yield return null;
		// Play empties this list when it finishes, so this loop only finds symbols when CleanUp
		// runs while Play is still waiting.
		foreach (GameObject sym in symbolsInFiveOfAKind)
		{
			if(sym.transform.parent.Find("FullReelSymbol(Clone)") && sym.transform.parent.Find("FullReelSymbol(Clone)/SymbolHighlightEffectCM")){
				sym.transform.parent.Find("FullReelSymbol(Clone)/SymbolHighlightEffectCM").gameObject.SetActive(false);
			}
			sym.transform.Find("SymbolHighlightEffectCM").gameObject.SetActive(false);
		}
		foreach (GameObject obj in m_ObjectsToClear)
		{
			GameObject.Destroy(obj);
		}
		SoundManager.GetInstance ().StopLoopingSoundEffect (m_soundToStop);
	}
	
	protected virtual void CheckSymbolsFiveOfKind ()
	{
		int i = 0;
		symbolsInFiveOfAKind.Clear ();
		List<GameObject> tempList = new List<GameObject>();
		// A symbol on several matching lines is added once per line; setting its highlight active
		// or inactive twice has no extra effect.
		for (; i < m_PLW.Length; i+=3) {

			long lineID = m_PLW[i];

			var payLines = GameManager.GetInstance().GetMetaData().GetSlotPaylines ();
			List<int> lineIndexes = payLines[(int)lineID];
			int firstReelSymbolIndex = m_ReelsBySymbolIndex[0][lineIndexes[0]];
			//If first symbol is not a high paying symbol there is no possible 5ofaKind in the win line
			if(!m_validSymbols.Contains(m_symbolsAtIndexPosition[firstReelSymbolIndex])){
				continue;
			}

			string baseSymbol = m_symbolsAtIndexPosition[firstReelSymbolIndex];

			// Each line must match on every reel it covers, its symbol there on the stopped reel (a reel
			// spinning again holds none at a row); the first mismatch clears tempList so
			// a partial run is never highlighted.
			for (int j = 0; j < lineIndexes.Count; j++) 
			{
				int symbolIndex = m_ReelsBySymbolIndex[j][lineIndexes[j]];
				if(!CheckNext(baseSymbol, m_symbolsAtIndexPosition[symbolIndex]) || m_slotReels[j].getSymbolByLocation(lineIndexes[j]) == null){
					tempList.Clear();
					break;
				}

				// Only non-wild symbols replace baseSymbol, so a wild bridges equal symbols: A, W,
				// A passes, while A, W, B fails at the third reel because B is compared with A.
				if(m_symbolsAtIndexPosition[symbolIndex] != m_wildSymbol){
					baseSymbol = m_symbolsAtIndexPosition[symbolIndex];
				}
				tempList.Add(m_slotReels[j].getSymbolByLocation(lineIndexes[j]));

			}
			symbolsInFiveOfAKind.AddRange(tempList);
			tempList.Clear();
		}
	}

	/// <summary>
	/// A target outside m_validSymbols fails unless it is the wild; otherwise it matches when
	/// either side is the wild or both names are equal.
	/// </summary>
	protected bool CheckNext(string previous, string target){
		if(!m_validSymbols.Contains(target) && target != m_wildSymbol){
			return false;
		}

		if(previous == m_wildSymbol || target == m_wildSymbol || target == previous){
			return true;
		}

		return false;
	}
	
	public virtual IEnumerator Play (fxCompleteCallback completeCallback)
	{
		CheckSymbolsFiveOfKind();
		if(symbolsInFiveOfAKind.Count > 0){
			GameObject FiveOfAKindFX = ViewManager.GetInstance().GetViewController().GetSubview().InstantiateAndAnchorPrefab(m_fxPrefab, NinePointAnchor.Location.MiddleCenter);
			m_ObjectsToClear.Add(FiveOfAKindFX);

			// play ambient sound effect
			m_soundToStop = "garvetra_FiveKindAnimation" + Random.Range(1,4);
			SoundManager.GetInstance ().PlaySoundEffect("main", "audio/"+m_soundToStop, 0.5f);

			yield return new WaitForSeconds (4.7f);
			SoundManager.GetInstance ().StopLoopingSoundEffect (m_soundToStop);

			// The full-reel clone's highlight is used only when that clone exists and is active;
			// otherwise the symbol's own highlight is shown.
			foreach (GameObject sym in symbolsInFiveOfAKind){
				if(sym.transform.parent.Find("FullReelSymbol(Clone)") && sym.transform.parent.Find("FullReelSymbol(Clone)/SymbolHighlightEffectCM") && sym.transform.parent.Find("FullReelSymbol(Clone)").gameObject.activeSelf)
					sym.transform.parent.Find("FullReelSymbol(Clone)/SymbolHighlightEffectCM").gameObject.SetActive(true);
				else
					sym.transform.Find("SymbolHighlightEffectCM").gameObject.SetActive(true);
			}

			// m_soundToStop is updated before each sound so CleanUp stops the one currently
			// playing.
			m_soundToStop = "garvetra_FiveKind";
			SoundManager.GetInstance ().PlaySoundEffect("main", SoundList.garvetra_FiveKind, 0.5f);
			yield return new WaitForSeconds (2.34f);
			SoundManager.GetInstance().StopLoopingSoundEffect (m_soundToStop);
			
			foreach (GameObject sym in symbolsInFiveOfAKind)
			{
				if(sym.transform.parent.Find("FullReelSymbol(Clone)") && sym.transform.parent.Find("FullReelSymbol(Clone)/SymbolHighlightEffectCM")){
					sym.transform.parent.Find("FullReelSymbol(Clone)/SymbolHighlightEffectCM").gameObject.SetActive(false);
				}
				sym.transform.Find("SymbolHighlightEffectCM").gameObject.SetActive(false);
			}
		}
		symbolsInFiveOfAKind.Clear ();
		completeCallback (this);
	}
}
