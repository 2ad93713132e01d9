/*
 * Base cue point filter that accepts every cue point; subclasses narrow it.
 */
using System;
	
namespace GameEngine2.Strategies
{
	public class AAnimationCuePointCondition : AViewStrategy
	{
		public virtual bool ShouldHandleCuePoint(String cuepoint)
		{
			return true;	
		}
	}
}
