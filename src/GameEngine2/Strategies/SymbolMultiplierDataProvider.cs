/*
 * Gives a symbol's spin outcome name by finding a multiplier for its grid position in the
 * SymbolMultiplierModelStrategy model and appending it to the name. For example, "wild" at reel 2,
 * row 1 with a stored multiplier of 3 becomes "wild3". With no model, no matching entry or a
 * multiplier of 1 or less, the name comes back unchanged. An IGetSymbolSpinOutcome consumer such
 * as SymbolSpinStrategy can treat a changed name as a cue to spin.
 */
using System.Collections.Generic;
using UnityEngine;
using GameEngine2.ModelStrategies;

namespace GameEngine2.Strategies
{
	internal class SymbolMultiplierDataProvider : ASlotSymbolSubStrategy, IGetSymbolSpinOutcome
	{
		#region public members
		protected string symbolMultipliersComponentName = "SymbolMultipliersComponent";
        #endregion

		#region public methods
		public string SymbolMultipliersComponentName
		{
			get
			{
				return this.symbolMultipliersComponentName;
			}
			
			set
			{
				this.symbolMultipliersComponentName = value;
			}
		}

        public string GetSymbolSpinOutcome(string symbolName, int reelIndex, int rowIndex)
        {
			// default to 1
			int multiplier = 1;
			
            // An index of -1 means the symbol has no grid position, so there is nothing to look
            // up.
            if (reelIndex == -1 || rowIndex == -1)
            {
				// no change
				return symbolName;
            }
			
			SymbolMultiplierModelStrategy SymbolMultiplierModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<SymbolMultiplierModelStrategy>(string.Empty, string.Empty, true);
            
			if (SymbolMultiplierModel != null && SymbolMultiplierModel.processedMultipliers != null)
			{
				 List<SingleMultiplierModelStrategy> m = SymbolMultiplierModel.processedMultipliers;
				 
		         // Only the first entry matching both indices counts, so duplicate positions after
		         // it are ignored.
		         foreach (SingleMultiplierModelStrategy s in m)
		         {
		             if (reelIndex == s.ReelIndex && rowIndex == s.RowIndex)
					 {
						multiplier = s.PossibleMultipliers;
						break;
					 }
		         }
			}
			
			if (multiplier > 1)
			{
            	return symbolName + multiplier.ToString();
			}
			else
			{
				// no change
				return symbolName;
			}
        }
	}
		#endregion
}
