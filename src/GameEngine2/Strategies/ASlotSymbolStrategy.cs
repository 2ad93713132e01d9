/*
 * Declares what every slot symbol view must provide: setup under a parent strategy, showing a
 * symbol by index or by name, highlight and fade control, and cleanup. Its virtual properties hold
 * per-symbol state that reel and spin strategies read, such as the shown name, the root
 * GameObject, the name-to-object lookup and the reel and row placement.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static GameEngine2.GameEvents;
using GameEngine2;

namespace GameEngine2.Strategies
{
	public abstract class ASlotSymbolStrategy : AViewStrategy
	{

		public abstract void Init(AViewStrategy parent = null);
		public abstract void Clear();
		/// <summary>
		/// Reel and row default to -1. SlotReelStrategy passes -1 for both, with showOverlays false
		/// from Init and true from DisplayOutcome.
		/// </summary>
		public abstract void DisplaySymbol(int symbolIndex, int reelIndex = -1, int rowIndex = -1, bool showOverlays = true);
		public abstract void DisplaySymbol(string symbolName, int reelIndex = -1, int rowIndex = -1, bool showOverlays = true);
		public abstract string GetSymbolName(int symbolIndex);
		public abstract void ShowHighlight();
		public abstract void HideHighlight();
		public abstract void CleanUp();
		public abstract IEnumerator Fade(string[] parameters);

		public virtual SlotSymbolConfiguration ConfigurationData { get; set; }
		public virtual List<ASlotSymbolSubStrategy> SubStrategies { get; set; }
		public virtual GameObject SlotSymbolObject { get; set; }
		public virtual string State { get; set; }
		public virtual string State2 { get; set; }
		/// <summary>
		/// Other strategies compare this against configured names, and use it as the key into
		/// SymbolDictionary.
		/// </summary>
		public virtual string CurrentSymbolName { get; set; }
		public virtual Vector3 LocalPosition { get; set; }
		public virtual Dictionary<string, GameObject> SymbolDictionary { get; set; }
		public virtual int ReelIndex { get; set; }
		/// <summary>
		/// DooberToTargetSymbolStrategy only acts on symbols whose RowIndex is greater than -1.
		/// </summary>
		public virtual int RowIndex { get; set; }
		/// <summary>
		/// There is no backing field, so this returns null unless a subclass overrides it.
		/// </summary>
		public virtual AViewStrategy GetParentStrategy
		{
			get
			{
				return null;
			}
		}
		public virtual IList<string> SymbolNames { get; set; }
		public virtual List <string> AdditionalSymbolNames { get; set; }
	}
}
