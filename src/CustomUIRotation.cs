/*
 * Serializable Euler-angle rotation in degrees, zero by default, which CustomUIRotationController
 * applies as localEulerAngles.
 */
using UnityEngine;
using System;

[Serializable]
public class CustomUIRotation : CustomUIBase
{
    public Vector3 Rotation = Vector3.zero;

    public CustomUIRotation()
    {
        Rotation = Vector3.zero;
    }

    public CustomUIRotation(CustomUIRotation rotation)
    {
        Rotation = new Vector3(rotation.Rotation.x, rotation.Rotation.y, rotation.Rotation.z);
    }
}
