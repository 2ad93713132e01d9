/*
 * Abstract contract for a coroutine that fades FadeObject using string-array parameters.
 */
using System;
using GameEngine2;
using System.Collections;
using UnityEngine;

	
namespace GameEngine2.Strategies
{
public abstract class AFadeSpriteRendererStrategy : AViewStrategy
{
	public virtual GameObject FadeObject { get; set; }

	public abstract IEnumerator FadeEvent(String[] parameters);
			
}
}
