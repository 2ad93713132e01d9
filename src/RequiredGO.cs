/*
 * Serializable game object setting with position, rotation and scale but no visibility part.
 */
using UnityEngine;
using System;

[Serializable]
public class RequiredGO : CustomUIBase
{
    public CustomUIGameObject GO;
    public CustomUIPosition Position;
    public CustomUIRotation Rotation;
    public CustomUIScale Scale;
}
