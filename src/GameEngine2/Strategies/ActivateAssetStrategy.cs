/*
 * Turns a list of GameObjects on or off as a coroutine. The abstract base fixes the contract, and
 * the concrete class keeps the list in a field. Its Activate and Deactivate loop over that field,
 * set each object active or inactive, then yield one frame, so ActivateAssets must be assigned
 * before either runs.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameEngine2.Strategies
{
	public abstract class AActivateAssetStrategy: AViewStrategy
	{
		public abstract List<GameObject> ActivateAssets
		{
			get; 
			set;
		}
		
		public abstract System.Collections.IEnumerator Activate( );
		public abstract System.Collections.IEnumerator Deactivate( );

		protected AActivateAssetStrategy()
		{
		}
	}
	
	public class ActivateAssetStrategy : AActivateAssetStrategy
	{
		protected List<GameObject> activateAssets;
		
		public ActivateAssetStrategy()
		{
		}
		
		public override List<GameObject> ActivateAssets
		{
			get
			{
				return activateAssets;
			}
			
			set
			{
				activateAssets = value;
			}
		}

		public override System.Collections.IEnumerator Activate()
		{
			foreach(GameObject pObj in activateAssets)
			{
				pObj.SetActive(true);
			}
			yield return null;
		}

		public override System.Collections.IEnumerator Deactivate()
		{
			foreach(GameObject pObj in activateAssets)
			{
				pObj.SetActive(false);
			}
			yield return null;
		}
	}
}
