/*
 * Applies a CustomUIPosition's Offset as this object's localPosition. obj must be a
 * CustomUIPosition, since the as cast yields null for other types and reading Offset then throws.
 */
using System;
using UnityEngine;

public class CustomUIPositionController : CustomUIBaseController
{
    public override void SetupController(CustomUIBase obj, string bundleName = "main", string defaultResourcePath = null, Action<GameObject> completionCallback = null)
    {
        CustomUIPosition pos = obj as CustomUIPosition;
        gameObject.transform.localPosition = pos.Offset;
    }
}
