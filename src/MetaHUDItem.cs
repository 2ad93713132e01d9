/*
 * Declares a HUDItem subclass that adds no members or behavior.
 */
using UnityEngine;

public class MetaHUDItem : HUDItem
{
	
}
