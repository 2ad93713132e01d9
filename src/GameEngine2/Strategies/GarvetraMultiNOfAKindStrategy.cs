using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameEngine2;
using GameEngine2.ModelStrategies;
using GameEngine2.Strategies;

namespace GameEngine2.Strategies
{
	/// <summary>
	/// Multi-screen variant: reel strategies are laid out five per playfield, so reel r on
	/// playfield w is SlotReelStrategies[r + w * 5].
	/// </summary>
	public class GarvetraMultiNOfAKindStrategy : GarvetraNOfAKindStrategy 
	{
		public AMultiSlotsReelSetUtilityStrategy MultiSlotsReelSetUtilityStrategy {get;set;}

		/// <summary>
		/// True when a qualifying symbol sits on a reel that PaylineMaskTemplate counts, or when
		/// every position on the payline is wild.
		/// </summary>
		protected bool MultiPaylineContainsRequiredSymbol(List<int> symbolIndices, int window)
		{
			// An empty payline has no win.
			if (symbolIndices.Any() == false)
			{
				// there is no win on this payline.
				return false;
			}

			// find out if the paylineMask contains all payline positions that have 
			// one of the qualifying symbols. If so, return true.
			// also count the number of symbol indices to find out if this payline has a wild for this N-Of-A-Kind

			int numWilds = 0;
			for (int i = 0; i < symbolIndices.Count; i++)
			{
				ASlotReelStrategy reelStrategy = SlotReelStrategies[i + (window * 5)];
				ASlotSymbolStrategy reelSymbolStrategy = reelStrategy.GetSlotSymbol(symbolIndices[i]);

				string symbolName = reelSymbolStrategy.CurrentSymbolName;
				if (WildSymbolNames.Contains(symbolName))
				{
					numWilds++;
				}
				else if (SymbolNames.Contains(symbolName))
				{
					// the symbol at the according index is one of the qualifying symbols.
					// if the paylineMask also indicates that this payline position is taken into account 
					// for the win evaluation, we found our required symbol.
					if (((PaylineMaskTemplate & (1 << i)) >> i) == 1)
					{
						return true;
					}
				}
			}

			// An all-wild payline counts as containing the required symbol.
			if (numWilds >= symbolIndices.Count) return true;

			return false;
		}

		public override IEnumerator Play()
		{
			GameModel model = GE2GameManager.GetInstance().GameModel;
			PaylineModelStrategy paylineModel = model.ComponentModel.getModel<PaylineModelStrategy>(this.PaylineModelName);
			GarvetraWaysModelStrategy waysModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<GarvetraWaysModelStrategy>(this.WaysModelName);

			if( paylineModel == null && waysModelName == null)
			{
				yield break;
			}
			if (symbolNames.Any() == false)
			{
				yield break;
			}

			GarvetraWinMultipleModelStrategy winMultipleModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<GarvetraWinMultipleModelStrategy>(this.WinMultipleModelName);

			List<string> winningReelRowStrings = new List<string>();

			if( paylineModel != null && GE2GameManager.GetInstance().getCurrentStage().MetaData.Paylines != null )
			{
				long[] payLineWins = paylineModel.PLW;
				List<List<int>> parsedPaylines = GE2GameManager.GetInstance().getCurrentStage().MetaData.Paylines.PaylineList;
				List<List<int>> parsedPaylinesTmp = new List<List<int>>();
				
				// The single-screen payline list is repeated four times so indices mapped across
				// four playfields resolve; with 20 paylines, index 45 maps to the sixth payline
				// again.
				for (int j = 0; j < 4; j++)
				{
					foreach (List<int> parse in parsedPaylines)
						parsedPaylinesTmp.Add(parse);
				}
				for (int i = 0; i < payLineWins.Length; i += 3)
				{
					long[] winParameters = new List<long>(payLineWins).GetRange(i, 3).ToArray();
					int paylineIndex = (int)winParameters[0];
					int paylineMask = (int)winParameters[2];
					List<int> symbolIndecies = parsedPaylinesTmp[MultiSlotsReelSetUtilityStrategy.GetSinglePaylineIndex(paylineIndex)];

					// Only wins whose mask equals the template exactly are celebrated, so a longer
					// or shorter win on the same line does not qualify.
					if (paylineMask == PaylineMaskTemplate && MultiPaylineContainsRequiredSymbol(symbolIndecies, MultiSlotsReelSetUtilityStrategy.ActivePlayfieldIndexFromPaylineIndex(paylineIndex)))
					{
						// since we assume the last event that was published was show win highlight, we do not need
						// to highlight anything again from the paylines here, we merely have to log which reels
						// participated in the win ( according to the payload of the event that the model listens to )
						// to figure out which reels contributed to the win.
						int reelIndex = 0;
						for(reelIndex = 0; reelIndex < symbolIndecies.Count; reelIndex++)
						{
							 if (((paylineMask & (1 << reelIndex)) >> reelIndex) == 1)
							{
								string reelRowString;
								reelRowString = reelIndex.ToString() + "," + symbolIndecies[reelIndex].ToString();
								if (MultiSlotsReelSetUtilityStrategy)
								{
									// Shifts the reel into the playfield's block of five, e.g.
									// reel 2 on playfield 3 becomes reel 17.
									reelRowString = (reelIndex + MultiSlotsReelSetUtilityStrategy.ActivePlayfieldIndexFromPaylineIndex(paylineIndex) * 5).ToString() + "," + symbolIndecies[reelIndex].ToString();
								}
								if (!winningReelRowStrings.Contains(reelRowString)) winningReelRowStrings.Add(reelRowString);	
							}
						}
					}
				}
			}

			if( waysModel != null && waysModel.ProcessedWays != null && waysModel.ProcessedWays.Any() == true)
			{
				foreach(SingleWaysModelStrategy way in waysModel.ProcessedWays)
				{
					// Ways wins need at least five contributing cells and a required symbol to
					// qualify.
					if (way.ReelRowsContributing.Length >= 5 && WaysWinContainsRequiredSymbol(way.ReelRowsContributing))
					{
						foreach (int[] reelRow in way.ReelRowsContributing)
						{
							string reelRowString = reelRow[0].ToString() + "," + reelRow[1].ToString();
							if (!winningReelRowStrings.Contains(reelRowString)) winningReelRowStrings.Add(reelRowString);	
						}
					}
				}
			}

			int[][] reelRowsContributing = winningReelRowStrings.Select(tags => tags.Split(',').Select(s => int.Parse(s)).ToArray()).ToArray();

			effectsList = new List<GameObject>();

			string soundName = string.Empty;

			// The celebration, music fade and sounds only happen when at least one cell qualified.
			if (reelRowsContributing.Length > 0)
			{
				yield return GameObjectUtilities.BuildAndAnchorGameObject(
						CelebrationBundleName, 
						CelebrationPathName, 
						(returnValue) => { if (returnValue != null) { GameObject assetAsGameObject = returnValue; effectsList.Add(assetAsGameObject); } }, 
						NinePointAnchor.Location.MiddleCenter, 
						new Vector3(), 
						GameObjectUtilities.LAYER.ACTIVE
						);

				FadeMusic(MinimumMusicVolume);
				
				// Range with int bounds excludes the upper bound, so any sound in the list can be
				// picked; an empty list plays no celebration sound.
				if (CelebrationSoundNames.Count > 0)
				{
					int index = UnityEngine.Random.Range(0, CelebrationSoundNames.Count);
					soundName = CelebrationSoundNames[index];
					PlaySoundEffect(soundName);
				}
				
				yield return new WaitForSeconds(CelebrationEffectDuration);

				foreach (int[] reelRowContributing in reelRowsContributing)
				{
					if (reelRowContributing.Length >= 2)
					{
						ASlotReelStrategy slotReel = SlotReelStrategies[reelRowContributing[0]];
						ASlotSymbolStrategy slotSymbol = slotReel.GetSlotSymbol(reelRowContributing[1]);
						GameObject slotSymbolObject = slotSymbol.SlotSymbolObject;
						
						// The effect child is looked for both on the symbol object and on the
						// current symbol's own object; either one found is shown and recorded.
						Transform symbolEffectTransform = slotSymbolObject.transform.Find(SymbolEffectName);
						if (symbolEffectTransform != null)
						{
							GameObject symbolEffectObject = symbolEffectTransform.gameObject;
							
							symbolEffectObject.SetActive(true);
							// Every activated effect is kept in effectsList so it can be cleared
							// afterwards.
							effectsList.Add(symbolEffectObject);
						}
						
						Transform currentSlotSymbolEffectTransform = slotSymbol.SymbolDictionary[slotSymbol.CurrentSymbolName].transform.Find(SymbolEffectName);
						if (currentSlotSymbolEffectTransform != null)
						{
							GameObject currentSymbolEffectObject = currentSlotSymbolEffectTransform.gameObject;
							
							currentSymbolEffectObject.SetActive(true);
							effectsList.Add(currentSymbolEffectObject);
						}
					}
				}

				PlaySoundEffect(SymbolSoundName);

				yield return new WaitForSeconds(SymbolEffectDuration);

				this.CleanUp();
			}
		}

		} 
}
