/*
 * Shows and hides a "Landing" child object on configured symbols. ShowSymbolOverlay turns it on
 * for the symbol being displayed only when that symbol sits on reel 0, or on the origin row of a
 * sandwich whose reel range covers it, as read from the shared sandwich model. HideSymbolOverlay
 * turns it off on every listed symbol object the slot holds.
 */
using GameEngine2.ModelStrategies;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GameEngine2.Strategies
{
	internal class SavageEyesLandingOverlayStrategy : ASlotSymbolSubStrategy
	{
		#region Variables

		/// <summary>
		/// Symbol names that get the overlay, matched exactly and case-sensitively through
		/// List.Contains.
		/// </summary>
		protected List<string> symbolNames = new List<string>();
		protected string landingOverlayName = "Landing";

		#endregion

		#region Get / Set
			
		public override List<string> SymbolNames { get { return this.symbolNames; } set { this.symbolNames = value; } }

		public string LandingOverlayName { get { return this.landingOverlayName; } set { this.landingOverlayName = value; } }

		#endregion
		
		#region Public Methods
		
		public override System.Collections.IEnumerator ShowSymbolOverlay(ASlotSymbolStrategy slotSymbol)
		{
			// Symbols not in the configured list never get a landing overlay.
			if (!this.symbolNames.Contains(slotSymbol.CurrentSymbolName))
				yield break;

			// A reel or row of -1 marks a symbol with no grid placement, so there is no position
			// to test.
			if (slotSymbol.ReelIndex == -1 || slotSymbol.RowIndex == -1)
				yield break;

			if (slotSymbol == null)
				yield break;

			SavageEyesSandwichModelStrategy sandwichModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<SavageEyesSandwichModelStrategy>();

			// Range test example: a sandwich with OriginReel 1 and Width 3 covers reels 1, 2 and
			// 3, but only on its OriginRow.
			if (slotSymbol.ReelIndex == 0 || sandwichModel != null && sandwichModel.Sandwiches != null && sandwichModel.Sandwiches.Where(x => slotSymbol.ReelIndex >= x.OriginReel && slotSymbol.ReelIndex < x.OriginReel + x.Width && x.OriginRow == slotSymbol.RowIndex).Any())
			{
				Transform landing = slotSymbol.SymbolDictionary[slotSymbol.CurrentSymbolName].transform.Find(this.LandingOverlayName);

				if (landing != null)
					landing.gameObject.SetActive(true);
			}

			yield return null;
		}
		
		public override System.Collections.IEnumerator HideSymbolOverlay(ASlotSymbolStrategy slotSymbol)
		{
			// Walks every symbol object the slot holds, not only the current one, so a landing
			// left on by an earlier symbol is cleared too.
			foreach (KeyValuePair<string, GameObject>  pair in slotSymbol.SymbolDictionary)
			{
				if (!this.symbolNames.Contains(pair.Key))
					continue;

				Transform landing = pair.Value.transform.Find(this.LandingOverlayName);

				if (landing != null)
					landing.gameObject.SetActive(false);
			}

			yield return null;
		}

		#endregion
	}
}
