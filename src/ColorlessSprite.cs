/*
 * Serializable settings for a sprite: visibility, image, position, rotation and scale, with no
 * color part. The default constructor fills every part with fresh defaults. The copy constructor
 * builds new parts through each part's copy constructor, though the Sprite asset itself is shared.
 */
using UnityEngine;
using System;

[Serializable]
public class ColorlessSprite : CustomUIBase
{
    public CustomUI Visibility;
    public CustomUISprite Image;
    public CustomUIPosition Position;
    public CustomUIRotation Rotation;
    public CustomUIScale Scale;

    public ColorlessSprite()
    {
        Visibility = new CustomUI();
        Image = new CustomUISprite();
        Position = new CustomUIPosition();
        Rotation = new CustomUIRotation();
        Scale = new CustomUIScale();
    }

    public ColorlessSprite(ColorlessSprite sprite)
    {
        Visibility = new CustomUI(sprite.Visibility);
        Image = new CustomUISprite(sprite.Image);
        Position = new CustomUIPosition(sprite.Position);
        Rotation = new CustomUIRotation(sprite.Rotation);
        Scale = new CustomUIScale(sprite.Scale);
    }
}
