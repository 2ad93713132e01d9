/*
 * Serializable sprite choice with optional spinning at RotateSpeed, 15 by default. The copy
 * constructor shares the same Sprite reference rather than duplicating it.
 */
using UnityEngine;
using System;

[Serializable]
public class CustomUISprite : CustomUIBase
{
    public Sprite Image;
    public bool Rotate;
    public int RotateSpeed = 15;

    public CustomUISprite()
    {
        Image = new Sprite();
    }

    public CustomUISprite(CustomUISprite sprite)
    {
        Image = sprite.Image;
        Rotate = sprite.Rotate;
        RotateSpeed = sprite.RotateSpeed;
    }
}
