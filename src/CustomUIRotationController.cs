/*
 * Sets this object's localEulerAngles from a CustomUIRotation; any other obj type makes the cast
 * null and the read throws.
 */
using System;
using UnityEngine;

public class CustomUIRotationController : CustomUIBaseController
{
    public override void SetupController(CustomUIBase obj, string bundleName = "main", string defaultResourcePath = null, Action<GameObject> completionCallback = null)
    {
        CustomUIRotation rot = obj as CustomUIRotation;
        gameObject.transform.localEulerAngles = rot.Rotation;
    }
}
