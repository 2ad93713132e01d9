/*
 * Adds only a protected constructor, as a base for pick-game evaluation strategies.
 */
using UnityEngine;
using GameEngine2;
using GameEngine2.ModelStrategies;

namespace GameEngine2.Strategies
{
	public abstract class AGE2PickGameEvalStrategy : AViewStrategy
	{
		protected AGE2PickGameEvalStrategy() : base()
		{
		}
	}
}
