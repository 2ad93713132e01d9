/*
 * A ScriptableObject asset that holds one tk2dSpriteCollectionData reference.
 */
using UnityEngine;

[System.Serializable]
public class SpriteCollectionReference : ScriptableObject
{
	[SerializeField] public tk2dSpriteCollectionData SpriteCollection;	
}
