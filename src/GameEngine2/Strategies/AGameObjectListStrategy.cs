/*
 * Contract for view strategies that apply string-parameterised visual commands (activation, alpha,
 * fade, scale, position) to a range of a GameObject list. Each command is a coroutine, so callers
 * can yield on it.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

namespace GameEngine2.Strategies
{
	public abstract class AGameObjectListStrategy : AViewStrategy
	{
		public virtual List<GameObject> GameObjects { get; set; }

		public virtual int StartingIndex { get; set; }

		public virtual int EndingIndex { get; set; }

		public abstract IEnumerator SetActive( string[] parameters);

		public abstract IEnumerator SetAlpha( string[] parameters);

		public abstract IEnumerator Fade(string[] parameters);

		public abstract IEnumerator SetLocalScale( string[] parameters);

		public abstract IEnumerator TweenLocalScale( string[] parameters);

		public abstract IEnumerator SetLocalPosition( string[] parameters);

		public abstract IEnumerator TweenLocalPosition( string[] parameters);
	}
}
