/*
 * Abstract view strategy whose subclasses turn a starting symbol and a reveal outcome into a list
 * of reel and symbol index pairs, stored as Vector2.
 */
using System.Collections.Generic;
using GameEngine2.ModelStrategies;
using UnityEngine;

namespace GameEngine2.Strategies
{
	public abstract class AReelAndSymbolIndicesGetter : AViewStrategy
	{
		protected AReelAndSymbolIndicesGetter() : base()
		{
		}

		public abstract List<Vector2> GetReelAndSymbolIndices( ASlotSymbolStrategy startingSymbol, 
		                                                       RevealOutcomesModelStrategy result );
	}
}
