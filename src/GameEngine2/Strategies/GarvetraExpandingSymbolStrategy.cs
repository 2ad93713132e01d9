/*
 * Shows expansion graphics over reels that are fully covered by one symbol and take part in a win.
 * Expand keeps the ReelIndices entries whose visible window shows only the configured symbol, then
 * keeps those that a payline or ways win touches. For each one it activates the matching
 * ExpandingSymbols entry and can hide the reel's own symbols after a delay, then plays the
 * configured sounds. Hidden symbol objects are recorded in symbolsHidden so Reset can restore them
 * and switch the expansion objects off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static GameEngine2.GameEvents;
using GameEngine2.ModelStrategies;

namespace GameEngine2.Strategies
{
	public class GarvetraExpandingSymbolStrategy : AViewStrategy
	{
		public AReelSetStrategy ReelSet { get; set; }
		
		protected string symbolName = string.Empty;
		public string SymbolName { get { return symbolName; } set { symbolName = value; } }

		protected List<int> reelIndices = new List<int>();
		public List<int> ReelIndices { get { return reelIndices; } set { reelIndices = value; } }
		
		/// <summary>
		/// ReelIndices and ExpandingSymbols are parallel: a reel's expansion object sits at the
		/// same position as that reel's index in ReelIndices.
		/// </summary>
		protected List<GameObject> expandingSymbols = new List<GameObject>();
		public List<GameObject> ExpandingSymbols { get { return expandingSymbols; } set { expandingSymbols = value; } }

		protected bool hideSymbols = false;
		public bool HideSymbols { get { return hideSymbols; } set { hideSymbols = value; } }

		protected float hideSymbolsDelay = 0.0f;
		public float HideSymbolsDelay { get { return hideSymbolsDelay; } set { hideSymbolsDelay = value; } }

		protected float delayAfterExpand = 0.0f;
		public float DelayAfterExpand { get { return delayAfterExpand; } set { delayAfterExpand = value; } }

		protected List<GameObject> symbolsHidden = new List<GameObject>();

		protected List<string> soundEffects = new List<string>();
		public List<string> SoundEffects { get { return soundEffects; } set { soundEffects = value; } }

        protected string paylineModelName = "GarvetraPaylineModelStrategy";
        public string PaylineModelName { get { return paylineModelName; } set { paylineModelName = value; } }

        protected string waysModelName = "GarvetraWaysModelStrategy";
        public string WaysModelName { get { return waysModelName; } set { waysModelName = value; } }

		public GarvetraExpandingSymbolStrategy()
		{
			
		}

		/// <summary>
		/// Counts only the visible window, starting after the BeforeOutcomeSymbolsCount entries.
		/// Matching is a substring test against SymbolName, so any symbol name that contains it
		/// counts.
		/// </summary>
		protected int GetVisibleSymbolCount(ASlotReelStrategy slotReel, string symbolName)
		{
			int count = 0;
			for (int i = slotReel.BeforeOutcomeSymbolsCount; i < slotReel.BeforeOutcomeSymbolsCount + slotReel.OutcomeSymbolsCount; i++)
			{
				if (slotReel.SlotSymbolStrategies[i].CurrentSymbolName.Contains(SymbolName))
					count++;
			}

			return count;
		}

        /// <summary>
        /// A reel counts as winning if any payline win's reel mask has its bit set, or if any
        /// processed way has a position on that reel.
        /// </summary>
        protected bool IsWinningReel(int reelIndex)
        {
            List<int[]> reelRowsContributing = new List<int[]>();
            PaylineModelStrategy paylineModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<PaylineModelStrategy>(PaylineModelName, string.Empty, true);
            if (paylineModel != null && paylineModel.PLW != null && GE2GameManager.GetInstance().getCurrentStage().MetaData.Paylines != null)
            {
                long[] plw = paylineModel.PLW;
                int reelMask = 1 << (reelIndex);
                List<List<int>> metadataPaylines = GE2GameManager.GetInstance().getCurrentStage().MetaData.Paylines.PaylineList;
                // PLW is read in triples whose third value is a bit mask of contributing reels.
                // For reel 2 the test mask is 4, so a payline mask of 7 (reels 0 to 2) matches.
                for (int index = 0; index < plw.Length; index += 3)
                {
                    int paylineMask = (int)plw[index + 2];

                    if ((paylineMask & reelMask) == reelMask)
                    {
                        return true;
                    }
                }
            }

            // Ways are checked only when no payline matched, using each way's reel/row pairs,
            // whose first value is the reel index.
            WaysModelStrategy waysModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<WaysModelStrategy>(WaysModelName, string.Empty, true);
            if (waysModel != null && waysModel.ProcessedWays != null && waysModel.ProcessedWays.Any())
            {
                foreach (var singleWay in waysModel.ProcessedWays)
                {
                    foreach (var reelRow in singleWay.ReelRowsContributing)
                    {
                        if (reelRow.Length >= 2 && reelRow[0] == reelIndex)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

		/// <summary>
		/// Expand starts this as its own coroutine, so the delay here does not hold up Expand.
		/// </summary>
		protected IEnumerator HideReelSymbols( ASlotReelStrategy slotReel, float delay )
		{
			if (delay > 0.0f )
				yield return new WaitForSeconds( delay );

			// Every symbol object on the reel is hidden, including positions outside the visible
			// window, and each is recorded for Reset.
			foreach (ASlotSymbolStrategy symbolStrategy in slotReel.SlotSymbolStrategies)
			{
				// The dictionary indexer throws if the current symbol name has no entry in
				// SymbolDictionary.
				GameObject currentSymbolgameObject = symbolStrategy.SymbolDictionary[symbolStrategy.CurrentSymbolName];
				if (currentSymbolgameObject != null)
				{
					currentSymbolgameObject.SetActive(false);
					symbolsHidden.Add(currentSymbolgameObject);
				}
			}
		}

        /// <summary>
        /// Each entry is either a name or a name and volume split by a comma; a missing or
        /// unparsable volume falls back to 0.5, so win,0.8 gives 0.8.
        /// </summary>
        protected void PlaySoundEffects(List<string> soundEffects)
        {
            foreach (string soundEffect in soundEffects)
            {
                string[] soundParts = soundEffect.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
                string soundName = soundParts.Length > 0 ? soundParts[0] : string.Empty;
                float volume = 0.5f;

                if (soundParts.Length > 1)
                {
                    float tempValue = 0.0f;
                    if (float.TryParse(soundParts[1], out tempValue))
                    {
                        volume = tempValue;
                    }
                }

                this.PlaySoundEffect(soundName, volume);
            }
        }

		/// <summary>
		/// Empty names are skipped; otherwise the sound goes out as a SOUND_EVENT through the game
		/// manager's event dispatcher.
		/// </summary>
		protected void PlaySoundEffect(string soundName, float volume)
		{
			if (soundName != string.Empty)
			{
				SoundEventData soundEvent = new SoundEventData();
				soundEvent.Handler = SoundEventData.SoundEventHandler.PlaySoundEffect;
				soundEvent.SoundName = soundName;

				GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.SOUND_EVENT, soundEvent);
			}
		}

		public IEnumerator Expand()
		{
			// A reel is stacked when its visible count reaches OutcomeSymbolsCount, for example
			// three of three rows showing the symbol.
			var stackedReels = reelIndices.Where(x => GetVisibleSymbolCount(ReelSet.SlotReelStrategies[x], SymbolName) >= ReelSet.SlotReelStrategies[x].OutcomeSymbolsCount).ToList();
            var winningStackedReels = stackedReels.Where(x => IsWinningReel(x)).ToList();

            foreach (int reelIndex in winningStackedReels)
			{
				// IndexOf maps the reel index back to its expansion object through the parallel
				// lists.
				GameObject currentSymbol = ExpandingSymbols[ReelIndices.IndexOf(reelIndex)];
				if (currentSymbol != null)
				{
					currentSymbol.SetActive(true);
				}

				if (HideSymbols)
					StartCoroutine(HideReelSymbols(ReelSet.SlotReelStrategies[reelIndex], HideSymbolsDelay));
			}

			// Sounds and the post-expand delay happen only when at least one reel expanded, so
			// otherwise Expand finishes at once.
			if (winningStackedReels.Any())
			{
				PlaySoundEffects(SoundEffects);
				if (DelayAfterExpand > 0.0f)
				{
					yield return new WaitForSeconds(DelayAfterExpand);
				}
			}
		}

		/// <summary>
		/// Restores the hidden symbols first and clears the record so a later Reset does not touch
		/// them again, then turns off every expansion object.
		/// </summary>
		public void Reset()
		{
			foreach (GameObject hiddenSymbol in symbolsHidden)
			{
				hiddenSymbol.SetActive(true);
			}
			symbolsHidden.Clear();

			foreach (GameObject symbol in ExpandingSymbols)
			{
				if (symbol != null)
					symbol.SetActive(false);
			}
		}

	}
}
