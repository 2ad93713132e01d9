/*
 * Serializable game object setting with visibility and position but no rotation or scale.
 */
using UnityEngine;
using System;

[Serializable]
public class EffectGO : CustomUIBase
{
    public CustomUI Visibility;
    public CustomUIGameObject GO;
    public CustomUIPosition Position;
}
