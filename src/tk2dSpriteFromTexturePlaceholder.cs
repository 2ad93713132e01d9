/*
 * A component that records a tk2dSpriteFromTexture's texture name, collection size and anchor.
 */
using UnityEngine;

public class tk2dSpriteFromTexturePlaceholder : MonoBehaviour
{
    public string SpriteFromTextureName;
	public tk2dSpriteCollectionSize spriteCollectionSize;
	public tk2dBaseSprite.Anchor anchor;
	public Rect region;

	public void Init(tk2dSpriteFromTexture spr)
	{
		SpriteFromTextureName = spr.texture.name;
        spriteCollectionSize = spr.spriteCollectionSize;
		anchor = spr.anchor;
		// The region covers the whole texture in pixels, starting at 0,0.
		region = new Rect(0, 0, spr.texture.width, spr.texture.height);
	}
}
