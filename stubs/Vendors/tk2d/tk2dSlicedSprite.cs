// Stand-in for 2D Toolkit (tk2d): tk2dSlicedSprite, a nine-sliced sprite stretched to 'dimensions' (pixels);
// keeps dimensions, borders, anchor and flags, and reports bounds from them.
using UnityEngine;

/// <summary>
/// Keeps size, borders, anchor and flags and reports bounds from them; Build and the Update methods
/// are empty, so no nine-sliced mesh is built, unlike tk2d, which builds it there.
/// </summary>
public class tk2dSlicedSprite : tk2dBaseSprite
{
    [SerializeField] private Vector2 _dimensions = new Vector2(50.0f, 50.0f);
    [SerializeField] private Anchor _anchor = Anchor.LowerLeft;
    [SerializeField] private bool _borderOnly;
    [SerializeField] private bool _createBoxCollider;

    public float borderTop = 0.2f;
    public float borderBottom = 0.2f;
    public float borderLeft = 0.2f;
    public float borderRight = 0.2f;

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

    public Anchor anchor
    {
        get { return _anchor; }
        set
        {
            if (value != _anchor)
            {
                _anchor = value;
                UpdateVertices();
            }
        }
    }

    public bool BorderOnly
    {
        get { return _borderOnly; }
        set { _borderOnly = value; }
    }

    public bool CreateBoxCollider
    {
        get { return _createBoxCollider; }
        set { _createBoxCollider = value; }
    }

    public override Bounds GetBounds()
    {
        return Scaled(tk2dGeometry.AnchoredBounds(_dimensions, _anchor, TexelSize()));
    }

    public override Bounds GetUntrimmedBounds()
    {
        return GetBounds();
    }

    private Vector2 TexelSize()
    {
        tk2dSpriteDefinition def = CurrentSprite;
        return def != null ? def.texelSize : Vector2.one;
    }

    public override void Build() { }
    protected override void UpdateColors() { }
    protected override void UpdateVertices() { }
    protected override void UpdateGeometry() { }
    protected override void UpdateMaterial() { }
    protected override int GetCurrentVertexCount() { return _borderOnly ? 32 : 16; }
}
