using UnityEngine;
using System.Collections.Generic;
using GameEngine2.ModelStrategies;

namespace GameEngine2.Strategies.LotusLand
{
	internal class LotusLandSymbolMultiplierDataProvider : ASlotSymbolSubStrategy, IGetSymbolSpinOutcome
	{
		public string GetSymbolSpinOutcome(string symbolName, int reelIndex, int rowIndex)
		{
			int retMultiplier = 1;

			// A -1 reel or row index means the symbol is not on the reels, so no multiplier suffix
			// is added.
			if (reelIndex == -1 || rowIndex == -1)	// Reel Index of -1 represents icon for meter or meter bar or wthatonce that uses this strategy.
			{
				return symbolName;
			}

			// Get model.
			LotusLandPossiblePerReelMultiplier modelLLMult = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<LotusLandPossiblePerReelMultiplier>();

			// See if there is a model and that there are any elements and it holds 5 items, one for each reel.
			if (modelLLMult != null && modelLLMult.PossiblePerReelMultipliers.Length > 0 && modelLLMult.PossiblePerReelMultipliers[0].Length == 5)
			{
				// Container for the multipliers for each reel to be set below.
				int[] multipliers = modelLLMult.PossiblePerReelMultipliers[0];

				// With several inner arrays the lookup runs on all of them joined in order. For
				// example, two arrays of 5 give 10 entries, and reelIndex still picks from the
				// front, so reel 3 reads entry 3 of the first array.
				if (modelLLMult.PossiblePerReelMultipliers.Length > 1)
				{
					// Check to see if there are multiple model elements, meaning this is a mega win.
					// Mega wins will have two versions of the wild to animate underneath each other.

					List<int> allPossibleMultipliers = new List<int>();

					foreach (int[] innerMultArray in modelLLMult.PossiblePerReelMultipliers)
					{
						foreach (int mult in innerMultArray)
						{
							allPossibleMultipliers.Add(mult);
						}
					}
					multipliers = allPossibleMultipliers.ToArray();
				}
				retMultiplier = multipliers[reelIndex];
			}

			// A multiplier of 1 or less keeps the plain name. A value such as 3 turns "JEWEL" into
			// "JEWEL3", which must match a strip symbol name.
			if (retMultiplier > 1)
			{
				return symbolName + retMultiplier.ToString();
			}
			else
			{
				return symbolName;
			}
		}
	}
}
