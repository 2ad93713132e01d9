using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GameEngine2;

namespace GameEngine2.Strategies
{
	/// <summary>
	/// Re-orders 2 tall symbols into sub-symbols, and also adds a bottom border attachment (e.g. dragon for dragon/ship-dragon)
	/// </summary>
	public class TallSymbolReorderStrategy :  AReelLandingStrategy
	{
		#region protected members
		
		protected List<string> symbolNames = new List<string>(); 
		protected string effectPathName = string.Empty;
		protected string bundleName = string.Empty;
		protected int bottomBorderXOffset = 0;
		protected int bottomBorderYOffset = 0;
		
		#endregion
		
		#region services

		/// <summary>
        /// In order to not lose instances use a list.
        /// </summary>
		private List<GameObject> BottomBorders = new List<GameObject>();
		#endregion

		#region constructors

		public TallSymbolReorderStrategy()
		{
		}
		#endregion
		
		#region public methods
		
		public override List<string> SymbolNames { 
			get
			{
				return this.symbolNames;
			}
			set
			{
				this.symbolNames = value;
			}
		}

		public string EffectPathName {
			get
			{
				return this.effectPathName;
			}
			set
			{
				this.effectPathName = value;
			}
		}

		public string BundleName {
			get
			{
				return this.bundleName;
			}
			set
			{
				this.bundleName = value;
			}
		}

		public int BottomBorderXOffset {
			get
			{
				return this.bottomBorderXOffset;
			}
			set
			{
				this.bottomBorderXOffset = value;
			}
		}
		
		public int BottomBorderYOffset {
			get
			{
				return this.bottomBorderYOffset;
			}
			set
			{
				this.bottomBorderYOffset = value;
			}
		}
		
		#region public overrides
		
		public override void OnLand( ASlotReelStrategy slotReel)
		{
			int i = 0;
			GameObject BottomBorder = null;

			// Both bundle and path must be set or no border is built.
			if (this.bundleName != string.Empty && this.effectPathName != string.Empty)
            {           
				// build the bottom border
				GameObjectUtilities.BuildGameObject(this.bundleName, this.EffectPathName, delegate(GameObject returnValue) {
					// The border is only set here if the build calls back before this method goes
					// on; otherwise BottomBorder stays null for this landing.
					BottomBorder = returnValue;
					
					BottomBorder.transform.position = slotReel.CenterPosition;
					BottomBorder.name = "BottomBorder";
					BottomBorder.SetActive(false);
					
					// not ideal, but can't be bothered finding a way to compare Vector if two border vectors the same we don't want to re-add it.
					BottomBorders.Add(BottomBorder);
				
				}, slotReel.gameObject, Vector3.zero);
			}

			// for each symbol in the symbol list..
			foreach (var symbol in slotReel.VisibleSymbols())
			{
				foreach (string symbolName in this.symbolNames)
				{
					// Matches by substring; when several listed names are contained, the longest
					// one is used.
					if (symbol.CurrentSymbolName.Contains(symbolName) && !this.symbolNames.Any(n => n.Length > symbolName.Length && symbol.CurrentSymbolName.Contains(n)))
					{
						// i counts matches across the whole reel, giving "name_0", "name_1" from
						// top to bottom in visible order.
						symbol.DisplaySymbol(symbolName + "_" + i, -1, -1, true);
						i++;

						if (BottomBorder != null)
						{
							// The single border is moved again on each match, so it ends on the
							// last matched symbol.
							BottomBorder.transform.parent = symbol.SlotSymbolObject.transform;
							BottomBorder.transform.localPosition = new Vector3(this.BottomBorderXOffset, this.bottomBorderYOffset, - 1.0f);
							BottomBorder.SetActive(true);
						}
						break;
					}
				}
			}
		}
		
		/// <summary>
		/// Destroys all borders from earlier landings and empties the list.
		/// </summary>
		public override void Reset()
		{						
			foreach (GameObject o in this.BottomBorders)
			{
				GameObject.Destroy(o);
			}
			
			this.BottomBorders.Clear();
		}

        #endregion (override)
		#endregion
	}
}
