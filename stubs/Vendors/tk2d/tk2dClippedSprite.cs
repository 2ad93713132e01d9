// Stand-in for 2D Toolkit (tk2d): tk2dClippedSprite, a sprite showing only the part inside a clip rectangle
// (0..1 of the sprite); keeps the rectangle and reports the clipped bounds.
using UnityEngine;

/// <summary>
/// Keeps the clip rectangle and reports clipped bounds; Build and the Update methods do nothing
/// here, while tk2d builds the sprite's mesh in them.
/// </summary>
public class tk2dClippedSprite : tk2dBaseSprite
{
    public Vector2 clipBottomLeft = new Vector2(0, 0);
    public Vector2 clipTopRight = new Vector2(1, 1);

    public Rect ClipRect
    {
        get { return new Rect(clipBottomLeft.x, clipBottomLeft.y, clipTopRight.x - clipBottomLeft.x, clipTopRight.y - clipBottomLeft.y); }
        set
        {
            clipBottomLeft = new Vector2(value.x, value.y);
            clipTopRight = new Vector2(value.x + value.width, value.y + value.height);
            UpdateVertices();
        }
    }

    public override Bounds GetBounds()
    {
        tk2dSpriteDefinition def = CurrentSprite;
        if (def == null)
            return new Bounds(Vector3.zero, Vector3.zero);
        Bounds b = def.GetUntrimmedBounds();
        Vector3 min = b.center - b.size * 0.5f;
        Vector3 lo = new Vector3(min.x + b.size.x * clipBottomLeft.x, min.y + b.size.y * clipBottomLeft.y, 0);
        Vector3 hi = new Vector3(min.x + b.size.x * clipTopRight.x, min.y + b.size.y * clipTopRight.y, 0);
        return Scaled(new Bounds((lo + hi) * 0.5f, hi - lo));
    }

    public override void Build() { }
    protected override void UpdateColors() { }
    protected override void UpdateVertices() { }
    protected override void UpdateGeometry() { }
    protected override void UpdateMaterial() { }
    protected override int GetCurrentVertexCount() { return 4; }
}
