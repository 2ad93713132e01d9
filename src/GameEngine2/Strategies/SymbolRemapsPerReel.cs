/*
 * Remaps symbol names per reel on top of SymbolRemaps. Init turns the flat SymbolsToRemap list
 * into from-to pairs and then runs the base Init. RemapTransformSymbolName applies a direct pair
 * first. Otherwise, for names in the inherited transformSymbolNames, it resolves through the
 * per-column table in the TransformSymbolPerReelModelStrategy model, using this symbol's reel.
 * Names in neither set come back unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GameEngine2;
using GameEngine2.ModelStrategies;

namespace GameEngine2.Strategies
{
	public class SymbolRemapsPerReel : SymbolRemaps 
	{
		#region public members

		/// <summary>
		/// Even positions are source names and the following odd positions are their targets. For
		/// example, {"a","b","c","d"} gives a→b and c→d.
		/// </summary>
		public List<string> symbolsToRemap;

		#endregion

		#region protected members

		protected Dictionary<string, string> dictionaryOfRemaps = new Dictionary<string, string>();
	

		#endregion

		#region public methods
		public List<string> SymbolsToRemap
		{
			get
			{
				return this.symbolsToRemap;
			}
			
			set
			{
				this.symbolsToRemap = value;
			}
		}


		public override void Init(ASlotSymbolStrategy slotSymbolStrategy)
		{
			if (this.symbolsToRemap != null)
			{
				// must be in pairs e.g. "wild1",wild1a","wild2","wild2a "
				if (this.symbolsToRemap.Count % 2 != 0)
				{
					// With an odd count, no pair at all is registered. Remapping then falls back
					// to the transform table only.
					PSLog.LogError("Missing symbol remap for SymbolsToChange", true, false);
				}
				else
				{
					for (int i = 0; i < this.symbolsToRemap.Count; i += 2)
					{
						// A repeated source keeps its first target, and a second Init call adds
						// nothing new.
						if (this.dictionaryOfRemaps.ContainsKey(this.symbolsToRemap[i]))
						{
							continue;
						}
						else
						{
							this.dictionaryOfRemaps.Add(this.symbolsToRemap[i], this.symbolsToRemap[i + 1]);
						}
					}
				}
			}

			// The base Init runs whether or not the pairs were valid.
			base.Init(slotSymbolStrategy);
		}

		/// <summary>
		/// checks to see if the symbol name is in the list for this reel and returns the remapped name
		/// otherwise it returns the original name
		/// </summary>
		public override string RemapTransformSymbolName(string symbolName)
		{	
			if (!this.transformSymbolNames.Contains(symbolName) && !this.dictionaryOfRemaps.ContainsKey(symbolName))
			{
				return symbolName;
			}

			// Direct pairs take precedence over the transform table, even for names also listed in
			// transformSymbolNames.
			if (this.dictionaryOfRemaps.ContainsKey(symbolName))
			{
				return this.dictionaryOfRemaps[symbolName];
			}

			return this.GetSlotSymbolNameFromOutcome(symbolName);
		}
		#endregion

		#region protected methods

		/// <summary>
		/// Slot symbol names from outcome
		/// </summary>
		protected string GetSlotSymbolNameFromOutcome(string symbolName)
		{	
			// Names reaching the table lookup must hold an integer after the first underscore, for
			// example "sym_5", or int.Parse throws.
			string[] array = symbolName.Split(new char[]{'_'});

			if (!(this.SlotSymbol.GetParentStrategy is ASlotReelStrategy))
			{
				return symbolName;
			}

			TransformSymbolPerReelModelStrategy perColumnStrategy = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<TransformSymbolPerReelModelStrategy>(string.Empty, string.Empty, true);
			
			if (perColumnStrategy != null && perColumnStrategy.PerColumnTransform != null)
			{
				int[][] perColumn = perColumnStrategy.PerColumnTransform;
				
				int reelIndex = (this.SlotSymbol.GetParentStrategy as ASlotReelStrategy).ReelIndex;
								
				if (reelIndex > -1)
				{
					int symbolIndex = int.Parse(array[1]);
					int[] row = perColumn[reelIndex];					
					// The table value is an index into SymbolNames, picked by wrapping the symbol
					// index over the row. Row {3,-1,0} with index 4 gives 4 % 3 = 1, which holds
					// -1, so the name is unchanged. Index 5 gives 2, which holds 0, so the result
					// is SymbolNames[0].
					int multiplier = row[symbolIndex % row.Length]; 
					
					// -1 indicates symbol can't
					if (multiplier != -1)
					{
						return this.SlotSymbol.SymbolNames[multiplier];
					}
				}
			}
			
			return symbolName;
		}
		
		#endregion
	}
}
