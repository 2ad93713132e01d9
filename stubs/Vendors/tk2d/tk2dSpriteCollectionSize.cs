// Stand-in for 2D Toolkit (tk2d): tk2dSpriteCollectionSize, how texture pixels map to world units when a
// sprite is made from a texture. ForTk2dCamera: one pixel per unit (the tk2dCamera's pixel-perfect setup).
using UnityEngine;

/// <summary>
/// Holds only pixelsPerMeter, which DefinitionFor never reads, so sprites made from textures always
/// get one unit per pixel, while tk2d scales such a sprite by its collection size.
/// </summary>
public class tk2dSpriteCollectionSize
{
    public float pixelsPerMeter = 1f;

    public static tk2dSpriteCollectionSize ForTk2dCamera()
    {
        return new tk2dSpriteCollectionSize { pixelsPerMeter = 1f };
    }

    internal static tk2dSpriteDefinition DefinitionFor(Texture texture, Rect region, Vector2 anchor)
    {
        float tw = texture != null && texture.width > 0 ? texture.width : Mathf.Max(1f, region.width);
        float th = texture != null && texture.height > 0 ? texture.height : Mathf.Max(1f, region.height);
        var def = new tk2dSpriteDefinition();
        def.name = texture != null ? texture.name : "texture";
        def.uvs = new Vector2[]
        {
            new Vector2(region.x / tw, region.y / th),
            new Vector2((region.x + region.width) / tw, region.y / th),
            new Vector2(region.x / tw, (region.y + region.height) / th),
            new Vector2((region.x + region.width) / tw, (region.y + region.height) / th),
        };
        Vector3 size = new Vector3(region.width, region.height, 0);
        Vector3 center = new Vector3(region.width / 2 - anchor.x, region.height / 2 - anchor.y, 0);
        def.boundsData = new Vector3[] { center, size };
        def.untrimmedBoundsData = new Vector3[] { center, size };
        return def;
    }

    internal static Vector2 AnchorPixels(tk2dBaseSprite.Anchor anchor, float w, float h)
    {
        float x = 0, y = 0;
        switch (anchor)
        {
            case tk2dBaseSprite.Anchor.LowerCenter: x = w / 2; break;
            case tk2dBaseSprite.Anchor.LowerRight: x = w; break;
            case tk2dBaseSprite.Anchor.MiddleLeft: y = h / 2; break;
            case tk2dBaseSprite.Anchor.MiddleCenter: x = w / 2; y = h / 2; break;
            case tk2dBaseSprite.Anchor.MiddleRight: x = w; y = h / 2; break;
            case tk2dBaseSprite.Anchor.UpperLeft: y = h; break;
            case tk2dBaseSprite.Anchor.UpperCenter: x = w / 2; y = h; break;
            case tk2dBaseSprite.Anchor.UpperRight: x = w; y = h; break;
        }
        return new Vector2(x, y);
    }
}
