/*
 * Serializable visibility, game object, position, rotation and scale settings; with no
 * constructors, each part is null after new.
 */
using UnityEngine;
using System;

[Serializable]
public class DefaultGameObject : CustomUIBase
{
    public CustomUI Visibility;
    public CustomUIGameObject GO;
    public CustomUIPosition Position;
    public CustomUIRotation Rotation;
    public CustomUIScale Scale;
}
