/*
 * A ScriptableObject asset that holds one serialized tk2dFontData reference.
 */
using UnityEngine;

[System.Serializable]
public class FontDataReference : ScriptableObject
{
	[SerializeField] public tk2dFontData FontData;		
}
