// Stand-in for 2D Toolkit (tk2d): tk2dSprite, a plain sprite; CreateFromTexture makes a GameObject whose
// sprite shows a region of a texture (a one-sprite collection is made for it).
using UnityEngine;

public class tk2dSprite : tk2dBaseSprite
{
    private int vertexCount = 4;

    public override void Build()
    {
        UpdateMaterial();
        UpdateGeometry();
        UpdateColors();
    }

    protected override void UpdateColors() { }
    protected override void UpdateVertices() { }
    protected override void UpdateGeometry() { }
    protected override void UpdateMaterial() { }
    protected override int GetCurrentVertexCount() { return vertexCount; }

    /// <summary>A new GameObject with a tk2dSprite showing 'region' (pixels) of 'texture', anchored at 'anchor' (pixels from the region's lower left).</summary>
    public static GameObject CreateFromTexture(Texture texture, tk2dSpriteCollectionSize size, Rect region, Vector2 anchor)
    {
        tk2dSpriteCollectionData coll = tk2dSpriteCollectionData.Create(texture != null ? texture.name : "texture");
        int id = coll.AddDefinition(tk2dSpriteCollectionSize.DefinitionFor(texture, region, anchor));
        var go = new GameObject(texture != null ? texture.name : "Sprite");
        var sprite = go.AddComponent<tk2dSprite>();
        sprite.SetSprite(coll, id);
        return go;
    }
}
