/*
 * Base for view strategies that hand out a single GameObject.
 */
using UnityEngine;

namespace GameEngine2.Strategies
{
	public abstract class AGameObjectGettor : AViewStrategy
	{
		public abstract GameObject GetGameObject();
	}
}
