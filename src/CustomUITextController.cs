/*
 * Writes a CustomUIText's string into a tk2dTextMesh. A text mesh is added only when the object
 * has neither a MeshRenderer nor a SpriteRenderer; an object with one of those but no text mesh is
 * left unchanged.
 */
using System;
using UnityEngine;

public class CustomUITextController : CustomUIBaseController
{
    public override void SetupController(CustomUIBase obj, string bundleName = "main", string defaultResourcePath = null, Action<GameObject> completionCallback = null)
    {
        tk2dTextMesh mesh = gameObject.GetComponent<tk2dTextMesh>();
        if (mesh == null)
        {
            MeshRenderer meshRender = gameObject.GetComponent<MeshRenderer>();
            SpriteRenderer spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
            if (spriteRenderer == null && meshRender == null)
            {
                mesh = gameObject.AddComponent<tk2dTextMesh>();
            }
        }

        // obj must be a CustomUIText, since the result of the as cast is read straight away.
        if (mesh != null)
            tk2dTextMeshUtils.SetText(mesh, (obj as CustomUIText).Text);
    }
}
