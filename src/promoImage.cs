/*
 * Asset holding a promo texture with offset, scale (1 on each axis by default), frame flag and
 * call to action, defaulting to Store.
 */
using UnityEngine;
using DorveRo.LiteConfig;

public class promoImage : ScriptableObject
{
    public Texture2D Image;
    public Vector3 Offset;
    public Vector3 Scale = new Vector3(1.0f, 1.0f, 1.0f);
    public bool ImageOverFrame;
    public CallToActionId CallToAction = CallToActionId.Store;
    public string CallToActionString = string.Empty;
}
