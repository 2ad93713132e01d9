/*
 * Springs a tk2d sprite's alpha, kept in the x component of a cached vector; y and z are ignored.
 */
using UnityEngine;

public class SpringToAlpha : SpringTo
{
    private Vector3 alphaVector = new Vector3(0, 0, 0);

    public tk2dSprite sprite;

    protected override Vector3 GetCurrentValue()
    {
        return alphaVector;
    }

    protected override void SetCurrentValue(Vector3 v)
    {
        alphaVector.x = v.x;
        sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, v.x);
    }    
}
