/*
 * Serializable visibility, position, rotation and scale settings with no content part of their
 * own.
 */
using UnityEngine;
using System;

[Serializable]
public class RequiredObject : CustomUIBase
{
    public CustomUI Visibility;
    public CustomUIPosition Position;
    public CustomUIRotation Rotation;
    public CustomUIScale Scale;
}
