/*
 * Holds a Common model object as a model strategy, with no processing of its own.
 */
using DorveRo.Network.Models;

namespace GameEngine2.ModelStrategies
{
	public class CommonModelStrategy : AModelStrategy
	{
		#region AModelStrategy implementation
		
		public Common Common { get; set; }

		#endregion
	}
}
