/*
 * Serializable local scale, one on every axis by default, applied by CustomUIScaleController as
 * localScale.
 */
using UnityEngine;
using System;

[Serializable]
public class CustomUIScale : CustomUIBase
{
    public Vector3 Scale = Vector3.one;

    public CustomUIScale()
    {
        Scale = Vector3.one;
    }

    public CustomUIScale(CustomUIScale scale)
    {
        Scale = new Vector3(scale.Scale.x, scale.Scale.y, scale.Scale.z);
    }
}
