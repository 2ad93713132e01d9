// Stand-in for 2D Toolkit (tk2d): tk2dSpriteFromTexture, a component that turns a whole texture into the
// sprite of its GameObject (adds a tk2dSprite when there is no sprite yet).
using UnityEngine;

public class tk2dSpriteFromTexture : MonoBehaviour
{
    public Texture texture;
    public tk2dSpriteCollectionSize spriteCollectionSize = tk2dSpriteCollectionSize.ForTk2dCamera();
    public tk2dBaseSprite.Anchor anchor = tk2dBaseSprite.Anchor.MiddleCenter;

    public void Create(tk2dSpriteCollectionSize spriteCollectionSize, Texture texture, tk2dBaseSprite.Anchor anchor)
    {
        this.spriteCollectionSize = spriteCollectionSize;
        this.texture = texture;
        this.anchor = anchor;
        if (texture == null)
            return;
        var region = new Rect(0, 0, texture.width, texture.height);
        tk2dSpriteCollectionData coll = tk2dSpriteCollectionData.Create(texture.name);
        int id = coll.AddDefinition(tk2dSpriteCollectionSize.DefinitionFor(texture, region, tk2dSpriteCollectionSize.AnchorPixels(anchor, region.width, region.height)));
        tk2dBaseSprite sprite = GetComponent<tk2dBaseSprite>();
        if (sprite == null)
            sprite = gameObject.AddComponent<tk2dSprite>();
        sprite.SetSprite(coll, id);
    }
}
