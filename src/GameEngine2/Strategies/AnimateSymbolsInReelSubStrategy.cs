/*
 * Plays a named animation on chosen symbols of one reel when that reel stops. Init attaches one
 * AnimateSymbolSubStrategy component to each symbol object of the reel and keys it by its symbol
 * strategy. OnReelStop walks the same symbols and calls Animate with AnimationName on those whose
 * current name is in SymbolsToAnimate. Init must run before OnReelStop, because the lookup
 * dictionary is built there.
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
	public class AnimateSymbolsInReelSubStrategy : ASlotReelSubStrategy 
	{
		#region public members
		
		protected Dictionary<ASlotSymbolStrategy, AnimateSymbolSubStrategy>	animationStrategies;  

		#endregion
			
		#region constructors
		
		public AnimateSymbolsInReelSubStrategy() 
		{
        }
		
		#endregion

		#region public methods
		
		public AnimateSymbolSubStrategy AnimateStrategyToUse { get; set; }

		public List<string> SymbolsToAnimate { get; set; }

		public string AnimationName { get; set; }
		
        #region public overrides
		
        public override void Init(ASlotReelStrategy slotReelStrategy)
		{
			this.SlotReelStgy = slotReelStrategy;
			this.animationStrategies = new Dictionary<ASlotSymbolStrategy, AnimateSymbolSubStrategy>();

			foreach (ASlotSymbolStrategy s in slotReelStrategy.SlotSymbolStrategies)
			{
				AnimateSymbolSubStrategy strategy = s.SlotSymbolObject.AddComponent<AnimateSymbolSubStrategy>();
				strategy.Init(s);
				this.animationStrategies.Add(s, strategy);
			}
		}

		public override IEnumerator OnReelStart()
		{	
            yield return null;
		}
		
		public override IEnumerator OnReelStop()
		{	
			foreach (ASlotSymbolStrategy symbol in this.SlotReelStgy.SlotSymbolStrategies)
			{			
				// Row -1 marks a symbol that is off the grid, so it is skipped. The activeSelf
				// test limits animation to the variant actually shown. SymbolsToAnimate must be
				// assigned before the reel stops.
				if (symbol.RowIndex > -1 && this.SymbolsToAnimate.Contains(symbol.CurrentSymbolName) &&
					symbol.SymbolDictionary[symbol.CurrentSymbolName].activeSelf)
				{
					// The lookup needs the reel's symbol list to be the one seen in Init, or the
					// key is missing.
					this.animationStrategies[symbol].Animate(symbol.CurrentSymbolName, this.AnimationName);				
				}
			}

			yield return null;
		}

		#endregion
		#endregion
	}
}
