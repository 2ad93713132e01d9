/*
 * Abstract strategy exposing a GameObject list and a coroutine Set that takes string parameters,
 * with no behavior of its own.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GameEngine2.Strategies
{
	internal abstract class ASetTextAssetStrategy: AViewStrategy
	{
		public abstract List<GameObject> TextAssets
		{
			get; 
			set;
		}
		
		public abstract IEnumerator Set(string[] stringParams);
		
		protected ASetTextAssetStrategy()
		{
		}
	}
}
