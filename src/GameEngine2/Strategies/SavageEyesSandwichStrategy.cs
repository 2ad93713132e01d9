/*
 * Plays the sandwich feature's presentation and highlights its wins. Sandwich reads the shared
 * sandwich model and turns each sandwich's inner cells into GOLD_OVERLAY at once. It also starts
 * the overlay animation on each origin symbol, then after 0.66 s turns the two end cells gold,
 * while sound effects and a music dip run alongside. CyclePaylineOutcome turns a payline win into
 * reel/row pairs for HighlightSymbols, which lights only GOLD_OVERLAY cells and hides the ones lit
 * before, and CleanUp hides whatever is still lit. Init must run first, as every grid lookup goes
 * through SlotReelStrategies.
 */
using static GameEngine2.GameEvents;
using GameEngine2.ModelStrategies;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GameEngine2.Strategies
{
	internal class SavageEyesSandwichStrategy : AWinCyclerSubStrategy
	{
		#region Variables

		/// <summary>
		/// Symbols sent SHOW_HIGHLIGHT by the last HighlightSymbols call; null before any call and
		/// after CleanUp.
		/// </summary>
		protected List<ASlotSymbolStrategy> previouslyHighlightedSymbols;

		#endregion

		#region Get / Set
		
		public AReelSetStrategy ReelSet { get; set; }
		
		#endregion

		#region Public Methods
		
		/// <summary>
		/// Stores the reels used by all later grid lookups; resolve speed and wait time are not
		/// kept.
		/// </summary>
		public override IEnumerator Init(List<ASlotReelStrategy> slotReelStrategies, float resolveSpeed, float waitTime)
		{
			this.SlotReelStrategies = slotReelStrategies;
			yield return null;
		}

		/// <summary>
		/// Sends a sound request over the game event bus; by default it plays at half volume with
		/// no delay.
		/// </summary>
		private void PlaySoundEffect(string soundName, float volume = .5f, float delay = .0f)
		{
			SoundEventData soundEventData = new SoundEventData();
			soundEventData.Handler = SoundEventData.SoundEventHandler.PlaySoundEffect;
			soundEventData.Volume = volume;
			soundEventData.SoundName = soundName;
			soundEventData.AfterDelay = delay;
			GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.SOUND_EVENT, soundEventData);
		}

		private void StopSoundEffect(string soundName)
		{
			SoundEventData soundEventData = new SoundEventData();
			soundEventData.Handler = SoundEventData.SoundEventHandler.StopSoundEffect;
			soundEventData.SoundName = soundName;
			GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.SOUND_EVENT, soundEventData);
		}

		/// <summary>
		/// Each animal has its own volume and delay; a symbol not listed plays no animal sound, but
		/// the music still dips.
		/// </summary>
		protected IEnumerator PlaySandwichSymbolSoundEffect(string symbol)
		{
			switch (symbol)
			{
				case "LEOPARD":
					PlaySoundEffect("Panther", .635f, .433f);
					break;

				case "CROCODILE":
					PlaySoundEffect("Gator", .615f, .722f);
					break;
				
				case "HIPPO":
					PlaySoundEffect("Hippo", .625f, .616f);
					break;

				case "MANDRILL":
					PlaySoundEffect("Monkey", .5f, .81f);
					break;

				case "EAGLE":
					PlaySoundEffect("Hawk", .5f, .755f);
					break;
			}

			// Started as a separate coroutine so the music-restore wait does not hold up this
			// method, which ends at once.
			this.StartCoroutine(FadeOutInMusic());
			yield break;
		}

		protected IEnumerator FadeOutInMusic()
		{
			// Music volume before the dip, or 0 when the setting is absent; restored later from
			// this value.
			float savedMusicVolume = GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<float>("MusicVolume", 0.0f);
			SoundEventData soundEventData = new SoundEventData();
			soundEventData.Handler = SoundEventData.SoundEventHandler.FadeMusic;
			soundEventData.Volume = .4f;
			soundEventData.FadeOutDuration = .2f;
			GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.SOUND_EVENT, soundEventData);

			GarvetraWinThresholdModelStrategy winThresholdModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<GarvetraWinThresholdModelStrategy>("RespinWinThresholdModel");

			if (winThresholdModel != null && !string.IsNullOrEmpty(winThresholdModel.WinThreshold))
			{
				// Reads the two characters at offset 4 of the threshold string as a 1-based level,
				// so "05" there gives index 4. This throws if the string is shorter than six
				// characters or those characters are not a number.
				int levelIndex = int.Parse(winThresholdModel.WinThreshold.Substring(4, 2)) - 1;

				// Music is brought back only for indices up to 9; above that it stays at the
				// dipped volume of 0.4.
				if (levelIndex <= 9)
				{
					yield return new WaitForSeconds(1.2f);

					soundEventData.Volume = savedMusicVolume;
					soundEventData.FadeOutDuration = .2f;
					GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.SOUND_EVENT, soundEventData);

					yield return soundEventData.FadeOutDuration;
				}
			}
		}

		public override IEnumerator ShowOutcomes()
		{
			yield return null;
		}
		
		public override IEnumerator HideOutcomes()
		{
			yield return null;
		}
		 
		public override IEnumerator EndCycleOutcomes()
		{
			yield return null;
		}
		
		public override IEnumerator ShowBonusHighlight()
		{
			yield return null;
		}
		
		public override IEnumerator HideBonusHighlight()
		{
			yield return null;
		}

		public override IEnumerator CleanUp()
		{
			if (this.previouslyHighlightedSymbols != null)
			{
				foreach (ASlotSymbolStrategy slotSymbol in this.previouslyHighlightedSymbols)
				{
					GE2GameManager.GetInstance().Events.DispatchEvent("HIDE_HIGHLIGHT", slotSymbol);
				}
			}

			this.previouslyHighlightedSymbols = null;
			yield return null;
		}

		public override IEnumerator CyclePaylineOutcome(long[] winParameters)
		{
			// winParameters[0] is the payline number and winParameters[2] a bit mask of the reels
			// that take part in the win.
			int paylineIndex = (int)winParameters[0];
			int paylineMask = (int)winParameters[2];

			List<List<int>> parsedPaylines = GE2GameManager.GetInstance().getCurrentStage().MetaData.Paylines.PaylineList;
			List<int> symbolIndecies = parsedPaylines[paylineIndex];

			List<List<int>> cachedPaylineList = new List<List<int>>();

			for (int reelIndex = 0; reelIndex < symbolIndecies.Count; reelIndex ++)
			{
				// Tests bit reelIndex of the mask: a mask of 5 (binary 101) selects reels 0 and 2.
				if ((paylineMask & (1 << reelIndex)) >> reelIndex == 1)
				{
					// The payline entry for a reel is the row passed to GetSlotSymbol; the pair
					// stored is the symbol's own reel and row.
					ASlotSymbolStrategy slotSymbol = this.SlotReelStrategies[reelIndex].GetSlotSymbol(symbolIndecies[reelIndex]);
					cachedPaylineList.Add(new List<int>() { slotSymbol.ReelIndex, slotSymbol.RowIndex } );
				}
			}

			yield return this.StartCoroutine(this.HighlightSymbols(cachedPaylineList.Select(x => x.ToArray()).ToArray()));
		}

		public override IEnumerator HighlightSymbols(int[][] reelRowsContributing)
		{
			// Each pair is [reel, row]; cells not currently showing GOLD_OVERLAY are dropped, so
			// only sandwich cells are lit.
			List<ASlotSymbolStrategy> highlightSymbols = reelRowsContributing.Select(x => this.SlotReelStrategies[x[0]].GetSlotSymbol(x[1])).Where(y => y.CurrentSymbolName == "GOLD_OVERLAY").ToList();
			
			if (this.previouslyHighlightedSymbols != null)
			{
				foreach (ASlotSymbolStrategy slotSymbol in this.previouslyHighlightedSymbols)
				{
					// Only symbols leaving the set are hidden; those in both sets are not hidden
					// and shown again.
					if (!highlightSymbols.Contains(slotSymbol))
						GE2GameManager.GetInstance().Events.DispatchEvent("HIDE_HIGHLIGHT", slotSymbol);
				}
			}

			foreach (ASlotSymbolStrategy slotSymbol in highlightSymbols)
			{
				GE2GameManager.GetInstance().Events.DispatchEvent("SHOW_HIGHLIGHT", slotSymbol);
			}

			// Kept so the next call or CleanUp can hide these symbols.
			this.previouslyHighlightedSymbols = highlightSymbols;

			yield return null;
		}

		public IEnumerator Sandwich()
		{
			SavageEyesSandwichModelStrategy sandwichModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<SavageEyesSandwichModelStrategy>();
			SavageEyesSandwich[] sandwiches = sandwichModel.Sandwiches;

			// With no sandwich this spin, no sound or animation plays.
			if (sandwiches == null || !sandwiches.Any())
				yield break;

			// Every sandwich uses the first one's symbol, both for the animal sound and for the
			// overlay child's name.
			string symbol = sandwiches.First().Symbol;

			PlaySoundEffect("WildSweepEFXPitch", .55f, .0f);
			PlaySoundEffect("WildSweepMusicAdd", .55f, .0f);
			Coroutine sandwichSymbolSoundEffect = this.StartCoroutine(this.PlaySandwichSymbolSoundEffect(symbol));

			foreach (SavageEyesSandwich sandwich in sandwiches)
			{
				int reel = sandwich.OriginReel;
				int row = sandwich.OriginRow;
				int width = sandwich.Width;

				// Inner cells only: OriginReel 1 with Width 4 changes reels 2 and 3 now, and Width
				// 2 changes none.
				for (int index = reel + 1; index < reel + width - 1; index++)
				{
					ASlotSymbolStrategy s = this.SlotReelStrategies[index].GetSlotSymbol(row);
					s.DisplaySymbol("GOLD_OVERLAY", s.ReelIndex, s.RowIndex, true);
				}

				ASlotSymbolStrategy slotSymbol = this.SlotReelStrategies[reel].GetSlotSymbol(row);
				// The origin symbol's "Sandwich" child carries the animation, and its child named
				// after the symbol holds that animal's overlay.
				GameObject sandwichObject = slotSymbol.SlotSymbolObject.transform.Find("Sandwich").gameObject;
				sandwichObject.GetComponent<Animator>().Play("BringToFront");

				GameObject sandwichOverlay = sandwichObject.transform.Find(symbol).transform.gameObject;
				sandwichOverlay.SetActive(true);

				Animator animator = sandwichOverlay.GetComponent<Animator>();

				// The state name follows the width, for example "Animation4x" for a four-wide
				// sandwich.
				if (animator != null)
					animator.Play("Animation" + width + "x");
			}

			// Waits for the overlay animation to span the sandwich before the two end cells turn
			// gold.
			yield return new WaitForSeconds(.66f);

			foreach (SavageEyesSandwich sandwich in sandwiches)
			{
				int reel = sandwich.OriginReel;
				int row = sandwich.OriginRow;
				int width = sandwich.Width;

				ASlotSymbolStrategy first = this.SlotReelStrategies[reel].GetSlotSymbol(row);
				// The last cell is OriginReel + Width - 1, for example reel 4 for origin 1 and
				// width 4.
				ASlotSymbolStrategy last = this.SlotReelStrategies[reel + width - 1].GetSlotSymbol(row);

				first.DisplaySymbol("GOLD_OVERLAY", first.ReelIndex, first.RowIndex, true);
				last.DisplaySymbol("GOLD_OVERLAY", last.ReelIndex, last.RowIndex, true);
			}

			// The animal-sound coroutine finishes in the frame it starts, so this does not wait
			// for the music restore.
			yield return sandwichSymbolSoundEffect;
			yield return null;
		}
		
		#endregion
	}
}
