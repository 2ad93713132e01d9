/*
 * Tracks spawned effect objects under the subview so ClearEffects can destroy them together.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectsControllerBase : MonoBehaviour
{
	//*Effects in general
	private List<GameObject> objectClearList = new List<GameObject>();

	public virtual void ClearEffects()
	{
		if(objectClearList != null)
		{
			foreach(GameObject g in objectClearList)
			{
				// Entries already destroyed elsewhere compare equal to null and are skipped.
				if(g != null)
				{
					Destroy(g);
				}
			}
			// A fresh list drops references to the destroyed objects.
			objectClearList = new List<GameObject>();
		}
	}

	public void AddObjToClearList(GameObject objToAdd)
	{
		if(objToAdd != null)
		{
			objectClearList.Add(objToAdd);
			objToAdd.transform.parent = ScreenUtils.GetSubview();
		}
	}
}
