/*
 * A ScriptableObject asset that holds one serialized Texture reference.
 */
using UnityEngine;

[System.Serializable]
public class SpriteFromTextureReference : ScriptableObject
{
	[SerializeField] public Texture SpriteTexture;	
}
