/*
 * Shows a CustomUISprite on this object through a SpriteRenderer, adding one when the object has
 * no renderer at all, and can also add a Rotate component.
 */
using System;
using UnityEngine;

public class CustomUISpriteController : CustomUIBaseController
{
    public override void SetupController(CustomUIBase obj, string bundleName = "main", string defaultResourcePath = null, Action<GameObject> completionCallback = null)
    {
        CustomUISprite sprite = obj as CustomUISprite;
        SpriteRenderer spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
        // An existing MeshRenderer without a SpriteRenderer means the object is drawn another way,
        // so the whole setting, rotation included, is skipped.
        if (spriteRenderer == null)
        {
            MeshRenderer mesh = gameObject.GetComponent<MeshRenderer>();
            if (mesh == null)
            {
                spriteRenderer = gameObject.AddComponent<SpriteRenderer>();
            }
            else
            {
                return;
            }
        }
        if (sprite.Image != null)
        {
            spriteRenderer.sprite = sprite.Image;
        }
        else if (sprite.Image == null)
        {
            // With no image the renderer is removed. Edit mode needs DestroyImmediate, because
            // Destroy is meant for play mode.
            if (!Application.isPlaying)
            {
                DestroyImmediate(spriteRenderer);
            }
            else
            {
                Destroy(spriteRenderer);
            }
            return;
        }

        // Rotation is added only when an image was set, and it keeps turning while the game is
        // paused.
        if (sprite.Rotate == true)
        {
            Rotate rotator = gameObject.AddComponent<Rotate>();
            rotator.AlwaysRotateEvenWhenPaused = true;
            rotator.rotationSpeedPerSecond = sprite.RotateSpeed;
        }
    }
}
