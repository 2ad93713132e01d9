/*
 * Holds an extra list of reel spin sub-strategies in a plain get/set property; the list is null
 * until assigned.
 */
using System.Collections.Generic;

namespace GameEngine2.Strategies
{
	public class AdditionalReelSpinSubStrategiesStrategy : AViewStrategy
	{
		private List<AReelSpinSubStrategy> additionalSubStrategies;

		public AdditionalReelSpinSubStrategiesStrategy ()
		{
		}

		public List<AReelSpinSubStrategy> AdditionalSubStrategies
		{
			get
			{
				return additionalSubStrategies;
			}
			set
			{
				additionalSubStrategies = value;
			}
		}
	}
}
