/*
 * Copies a CustomUIScale's vector into this object's localScale; obj must be a CustomUIScale or
 * the read throws.
 */
using System;
using UnityEngine;

public class CustomUIScaleController : CustomUIBaseController
{
    public override void SetupController(CustomUIBase obj, string bundleName = "main", string defaultResourcePath = null, Action<GameObject> completionCallback = null)
    {
        CustomUIScale scale = obj as CustomUIScale;
        gameObject.transform.localScale = scale.Scale;
    }
}
