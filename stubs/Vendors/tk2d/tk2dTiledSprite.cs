// Stand-in for 2D Toolkit (tk2d): tk2dTiledSprite, a sprite repeated over 'dimensions' (pixels); keeps the
// dimensions and anchor and reports bounds from them.
using UnityEngine;

public class tk2dTiledSprite : tk2dBaseSprite
{
    [SerializeField] private Vector2 _dimensions = new Vector2(50.0f, 50.0f);
    [SerializeField] private Anchor _anchor = Anchor.LowerLeft;

    public Vector2 dimensions
    {
        get { return _dimensions; }
        set
        {
            if (value != _dimensions)
            {
                _dimensions = value;
                UpdateVertices();
            }
        }
    }

    public override Bounds GetBounds()
    {
        tk2dSpriteDefinition def = CurrentSprite;
        return Scaled(tk2dGeometry.AnchoredBounds(_dimensions, _anchor, def != null ? def.texelSize : Vector2.one));
    }

    public override void Build() { }
    protected override void UpdateColors() { }
    protected override void UpdateVertices() { }
    protected override void UpdateGeometry() { }
    protected override void UpdateMaterial() { }
    protected override int GetCurrentVertexCount() { return 4; }
}
