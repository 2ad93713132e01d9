/*
 * A component that records a tk2dSlicedSprite as plain data: its collection and sprite names plus
 * colour, scale, collider flag, dimensions, anchor and border settings. Init copies these from a
 * live sprite.
 */
using UnityEngine;

public class tk2dSlicedSpritePlaceholder : MonoBehaviour
{
    public string SpriteCollectionName;
    public string SpriteName;

    public Color color;

    public Vector3 scale;

    public bool CreateBoxCollider = false;

    public Vector2 dimensions;
    public tk2dBaseSprite.Anchor anchor;

    public bool BorderOnly = false;
    public float borderLeft = 0.0f;
    public float borderRight = 0.0f;
    public float borderTop = 0.0f;
    public float borderBottom = 0.0f;
    public void Init(tk2dSlicedSprite spr)
    {
        // Needs a sprite with Collection and CurrentSprite set; names are stored, not object
        // references.
        SpriteCollectionName = spr.Collection.spriteCollectionName;
        SpriteName = spr.CurrentSprite.name;
        color = spr.color;
        scale = spr.scale;
        CreateBoxCollider = spr.CreateBoxCollider;
        dimensions = spr.dimensions;
        anchor = spr.anchor;
        BorderOnly = spr.BorderOnly;
        borderLeft = spr.borderLeft;
        borderRight = spr.borderRight;
        borderTop = spr.borderTop;
        borderBottom = spr.borderBottom;
    }
}
