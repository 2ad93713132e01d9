/*
 * Abstract MonoBehaviour base for strategy components whose methods sequence steps invoke.
 */
using GameEngine2.ModelStrategies;
using UnityEngine;

namespace GameEngine2.Strategies
{
	public abstract class AViewStrategy : MonoBehaviour
	{
		protected AViewStrategy(){}
	}
}
