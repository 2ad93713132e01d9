/*
 * An asset holding the foreground and background textures and their placement; positions default
 * to the origin and scales to one.
 */
using UnityEngine;

public class MenuCardData : ScriptableObject
{
	//	Sprites
	public Texture2D foregroundTexture;
	public Texture2D backgroundTexture;
	
	//	Transforms
	public Vector3 foregroundPosition = Vector3.zero;
	public Vector3 foregroundScale = Vector3.one;
	public Vector3 backgroundPosition = Vector3.zero;
	public Vector3 backgroundScale = Vector3.one;
}
