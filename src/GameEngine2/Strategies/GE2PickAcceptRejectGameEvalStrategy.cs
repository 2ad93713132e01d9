/*
 * A pick-game evaluator whose InitFromGameModel just calls the base, so it behaves exactly like
 * GE2PickGameEvalStrategy.
 */
using UnityEngine;
using GameEngine2;
using GameEngine2.ModelStrategies;

namespace GameEngine2.Strategies
{
	public class GE2PickAcceptRejectGameEvalStrategy : GE2PickGameEvalStrategy
	{
		public GE2PickAcceptRejectGameEvalStrategy()
		{
		}
	
		public override void InitFromGameModel()
		{
			base.InitFromGameModel();
		}
	}
}
