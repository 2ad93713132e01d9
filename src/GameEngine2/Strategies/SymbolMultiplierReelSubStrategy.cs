/*
 * Shows multiplier overlays on listed symbols of one reel around a spin. Init attaches a
 * SymbolMultiplierSubStrategy to each symbol object. OnReelStart deactivates the overlay under
 * MultiplierParentName on matching symbols. OnReelStop reads one multiplier from the
 * RevealOutcomesModelStrategy model and activates it on the same matching symbols. Init must run
 * first, and MultiplierSymbolNames must be set before any spin.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GameEngine2;
using GameEngine2.ModelStrategies;

namespace GameEngine2.Strategies
{
	public class SymbolMultiplierReelSubStrategy : ASlotReelSubStrategy 
	{
		#region public members
		
		#endregion

		#region protected members
		
		protected Dictionary<ASlotSymbolStrategy, SymbolMultiplierSubStrategy> multiplierStrategies;
		/// <summary>
		/// Empty by default, which is passed as-is to Activate and Deactivate when never
		/// configured.
		/// </summary>
		protected string multiplierParentName = string.Empty;

		#endregion

		#region constructors
		
		public SymbolMultiplierReelSubStrategy() 
		{
		}
		
		#endregion

		#region public methods
		
        #region public overrides
		
        public override void Init(ASlotReelStrategy slotReelStrategy)
		{
			this.SlotReelStgy = slotReelStrategy;
			this.multiplierStrategies = new Dictionary<ASlotSymbolStrategy, SymbolMultiplierSubStrategy>();

			foreach (ASlotSymbolStrategy s in slotReelStrategy.SlotSymbolStrategies)
			{
				SymbolMultiplierSubStrategy strategy = s.SlotSymbolObject.AddComponent<SymbolMultiplierSubStrategy>();
				strategy.Init(s);
				this.multiplierStrategies.Add(s, strategy);
			}
		}

        #endregion-
		#endregion

		#region protected methods

		/// <summary>
		/// Returns the model only when it exists and has a PossibleWildFeature array. This lets
		/// OnReelStop test a single null.
		/// </summary>
		protected RevealOutcomesModelStrategy GetRevealOutcomeResult()
		{
			RevealOutcomesModelStrategy RevealOutcomesModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<RevealOutcomesModelStrategy>(string.Empty, string.Empty, true);

			if (RevealOutcomesModel != null && RevealOutcomesModel.PossibleWildFeature != null)
			{				
				return RevealOutcomesModel;
			}
			
			return null;
		}

		#endregion

		#region public members
		
		public List<string> MultiplierSymbolNames { get; set;}
		
		public string MultiplierParentName 
		{ 
			get
			{
				return this.multiplierParentName;
			}
			
			set
			{
				this.multiplierParentName = value;
			}
		}

		#endregion

		
		#region public overrides of ASlotReelSubStrategy

		public override IEnumerator OnReelStart()
		{			
				foreach (ASlotSymbolStrategy symbol in this.SlotReelStgy.SlotSymbolStrategies)
				{
					// Matches the filter used in OnReelStop: the symbol is on a grid row, its name
					// is listed, and its object is active.
					if (symbol.RowIndex > -1 && this.MultiplierSymbolNames.Contains(symbol.CurrentSymbolName) &&
						symbol.SymbolDictionary[symbol.CurrentSymbolName].activeSelf)
					{					
						this.multiplierStrategies[symbol].Deactivate(this.MultiplierParentName);
					}
				}

			
			yield return null;
		}
		
		public override IEnumerator OnReelStop()
		{						
			RevealOutcomesModelStrategy RevealOutcomesModel = this.GetRevealOutcomeResult();

			// With no model, or an empty wild-feature array, the coroutine ends without activating
			// anything. Overlays then stay as OnReelStart left them.
			if (RevealOutcomesModel == null || RevealOutcomesModel.PossibleWildFeature == null || RevealOutcomesModel.PossibleWildFeature.Length == 0)
			{
				yield break;
			}
			
			// Only the first multiplier of the first wild feature is read. For example,
			// PossibleMultiplier {2, 3} applies 2 to every matching symbol on this reel. An empty
			// array leaves the overlays off.
			if (RevealOutcomesModel.PossibleWildFeature[0].PossibleMultiplier.Length > 0)
			{
				// we only support 1x2 multiplier per column for now
				int multiplier = RevealOutcomesModel.PossibleWildFeature[0].PossibleMultiplier[0];
			
			
				foreach (ASlotSymbolStrategy symbol in this.SlotReelStgy.SlotSymbolStrategies)
				{
					if (symbol.RowIndex > -1 && this.MultiplierSymbolNames.Contains(symbol.CurrentSymbolName) &&
						symbol.SymbolDictionary[symbol.CurrentSymbolName].activeSelf)
					{
						this.multiplierStrategies[symbol].Activate(this.MultiplierParentName, multiplier);
					}
				}
			}

			yield return null;
		}
		#endregion
	}
}
