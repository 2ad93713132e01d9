/*
 * Copies a tk2d sprite's collection name, sprite name, colour and scale into plain serialized
 * fields through Init.
 */
using UnityEngine;

public class tk2dSpritePlaceholder : MonoBehaviour
{
	public string SpriteCollectionName;
	public string SpriteName;
	public Color color;
	public Vector3 scale;

	public void Init(tk2dSprite spr)
	{
		SpriteCollectionName = spr.Collection.spriteCollectionName;
		SpriteName = spr.CurrentSprite.name;
		color = spr.color;
		scale = spr.scale;
	}
}
