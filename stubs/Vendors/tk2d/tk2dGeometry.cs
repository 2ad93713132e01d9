// Stand-in for 2D Toolkit (tk2d): shared bounds arithmetic of the stand-in sprites (not a tk2d class).
using UnityEngine;

internal static class tk2dGeometry
{
    /// <summary>Bounds of a w x h pixel box (times texel size) placed by anchor around the origin.</summary>
    public static Bounds AnchoredBounds(Vector2 dimensions, tk2dBaseSprite.Anchor anchor, Vector2 texelSize)
    {
        float w = dimensions.x * texelSize.x, h = dimensions.y * texelSize.y;
        float x = 0, y = 0;
        switch (anchor)
        {
            case tk2dBaseSprite.Anchor.LowerLeft: x = 0; y = 0; break;
            case tk2dBaseSprite.Anchor.LowerCenter: x = -w / 2; y = 0; break;
            case tk2dBaseSprite.Anchor.LowerRight: x = -w; y = 0; break;
            case tk2dBaseSprite.Anchor.MiddleLeft: x = 0; y = -h / 2; break;
            case tk2dBaseSprite.Anchor.MiddleCenter: x = -w / 2; y = -h / 2; break;
            case tk2dBaseSprite.Anchor.MiddleRight: x = -w; y = -h / 2; break;
            case tk2dBaseSprite.Anchor.UpperLeft: x = 0; y = -h; break;
            case tk2dBaseSprite.Anchor.UpperCenter: x = -w / 2; y = -h; break;
            case tk2dBaseSprite.Anchor.UpperRight: x = -w; y = -h; break;
        }
        return new Bounds(new Vector3(x + w / 2, y + h / 2, 0), new Vector3(w, h, 0));
    }
}
