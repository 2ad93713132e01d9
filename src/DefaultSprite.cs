/*
 * Serializable sprite settings like ColorlessSprite plus a CustomColor part, with the image held
 * as SpriteOverride. The default constructor creates every part. The copy constructor rebuilds
 * each part through its own copy constructor, so edits to a copy's parts leave the source alone,
 * apart from the shared Sprite.
 */
using UnityEngine;
using System;

[Serializable]
public class DefaultSprite : CustomUIBase
{
    public CustomUI Visibility;
    public CustomUISprite SpriteOverride;
    public CustomUIPosition Position;
    public CustomUIRotation Rotation;
    public CustomUIScale Scale;
    public CustomUIColor CustomColor;

    public DefaultSprite()
    {
        Visibility = new CustomUI();
        SpriteOverride = new CustomUISprite();
        Position = new CustomUIPosition();
        Rotation = new CustomUIRotation();
        Scale = new CustomUIScale();
        CustomColor = new CustomUIColor();
    }

    public DefaultSprite(DefaultSprite sprite)
    {
        Visibility = new CustomUI(sprite.Visibility);
        SpriteOverride = new CustomUISprite(sprite.SpriteOverride);
        Position = new CustomUIPosition(sprite.Position);
        Rotation = new CustomUIRotation(sprite.Rotation);
        Scale = new CustomUIScale(sprite.Scale);
        CustomColor = new CustomUIColor(sprite.CustomColor);
    }
}
