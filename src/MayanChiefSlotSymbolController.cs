using UnityEngine;
using System.Collections.Generic;


// subclass for individual effects that require extra clean up

public class MayanChiefSlotSymbolController : SlotSymbolController
{
	public bool AnimateDoor;
	
	public void ResetSymbols()
	{
		foreach(KeyValuePair<string, GameObject> kvp in symbolSprites)
		{
			kvp.Value.SetActive(false);
		}
	}
}
