/*
 * Resolves a type name to a Type by passing it straight to Type.GetType.
 */
using System;

namespace GameEngine2
{
	public class GE2ReflectionHandler : IReflectionHandler
	{
		public GE2ReflectionHandler ()
		{}

		public Type GetType (string name)
		{
			return Type.GetType(name);
		}
	}

}
