/*
 * Abstract base for highlighting a slot reel: subclasses implement HighlightReel, with symbol
 * names, asset bundle, path, sound name and display delay exposed as overridable properties.
 */
using System.Collections.Generic;
using UnityEngine;
using GameEngine2.Strategies;

namespace GameEngine2.Strategies
{
	public abstract class ASlotReelHighlightStrategy : AViewStrategy
	{
		public abstract void HighlightReel (ASlotReelStrategy slotReel);
		
		public virtual List<string> SymbolNames
		{
			get;
			set;
		}

		public virtual string HighlightBundleName
		{
			get;
			set;
		}
		
		public virtual string HighlightPathName
		{
			get;
			set;
		}
		
		public virtual string HighlightSoundName
		{
			get;
			set;
		}
		
		public virtual float HighlightDisplayDelay
		{
			get;
			set;
		}
	}
}
